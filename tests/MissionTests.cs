/*
 * Drives MissionSystem and the HUD through the Play helpers and checks mission progress:
 * completion and level advance after a run, which ingame conditions let an event count, how values
 * are kept or stop once a mission is finished, what an unfinished match resets, and the failed and
 * not-yet-started markers on the HUD.
 */
using UnityEngine;
using Xunit;
using T = MissionSystem.Mission.eType;

public class MissionTests
{
	[Fact]
	public void RidingCompletesLevelZeroAndCrashMovesToNextLevel()
	{
		Play.Veteran(0, 10);
		Play.LoadLevel();
		// After 6 seconds the first mission shows partial progress such as 0.4/1.0; after 20 in
		// all, both missions show completed.
		Play.Seconds(6);
		Assert.Matches(@"^0\.\d/1\.0$", Play.Hud.txt_missionValues[0].text);
		Assert.False(Play.Hud.goMissionCompleted[0].activeSelf);

		Play.Seconds(14);
		Assert.True(Play.Hud.goMissionCompleted[0].activeSelf);
		Assert.True(Play.Hud.goMissionCompleted[1].activeSelf);
		Assert.False(Play.Hud.txt_missionValues[0].gameObject.activeSelf);
		Assert.Equal("Drive 1.0 km", Play.Hud.txtMissionCompletedTitle.text);

		Play.LeaveRoad();
		Play.Seconds(2);
		Assert.NotNull(Play.Results);
		Assert.Equal(new float[3], MissionSystem.missionParams);
		User.LoadData();
		Assert.Equal(1, User.MissionLevel);
	}

	[Fact]
	public void ComboPaidAfterTheRunLeavesNextLevelUntouched()
	{
		Play.Veteran(0, 10);
		Play.LoadLevel();
		// Progress is written directly and two near misses follow; after the crash the test
		// expects level 1 with all params zero, so nothing from this run reaches the next level.
		MissionSystem.missionParams = new float[] { 1000, 2000, 0 };
		Play.NearMisses(2);

		Play.LeaveRoad();
		Play.Seconds(6);
		Assert.NotNull(Play.Results);
		Assert.Equal(1, User.MissionLevel);
		Assert.Equal(new float[3], MissionSystem.missionParams);
	}

	/// <summary>
	/// Two events of 1 must add up to 2 or stay 0. Level 3's score counts at time 89 but not 91;
	/// level 4's highSpeedTime counts at distance 1500, not at 999 or 2001; level 8's driveDistance
	/// needs the oncoming lane; level 7's third mission counts only in PoliceChase.
	/// </summary>
	[Theory]
	[InlineData(3, eGameMode.OneWay, 89, 0, false, T.score, 0, true)]
	[InlineData(3, eGameMode.OneWay, 91, 0, false, T.score, 0, false)]
	[InlineData(4, eGameMode.OneWay, 0, 999, false, T.highSpeedTime, 2, false)]
	[InlineData(4, eGameMode.OneWay, 0, 1500, false, T.highSpeedTime, 2, true)]
	[InlineData(4, eGameMode.OneWay, 0, 2001, false, T.highSpeedTime, 2, false)]
	[InlineData(8, eGameMode.TwoWay, 0, 0, false, T.driveDistance, 0, false)]
	[InlineData(8, eGameMode.TwoWay, 0, 0, true, T.driveDistance, 0, true)]
	[InlineData(7, eGameMode.TwoWay, 0, 0, false, T.score, 2, false)]
	[InlineData(7, eGameMode.PoliceChase, 0, 0, false, T.score, 2, true)]
	public void EventCountsOnlyWhenConditionsHold(int level, eGameMode mode, float time, float distance, bool oncoming, T type, int index, bool counts)
	{
		Play.Veteran(level);
		User.GameMode = mode;
		MissionSystem.OnResetLastMatchData();
		MissionSystem.SetIngameParams(new MissionSystem.IngameParams { time = time, distance = distance, isOpposingLane = oncoming });
		MissionSystem.OnEvent(type, 1, true);
		MissionSystem.OnEvent(type, 1, true);
		Assert.Equal(counts ? 2 : 0, MissionSystem.missionParams[index]);
	}

	[Fact]
	public void HighestValueKeptAndFinishedMissionStops()
	{
		Play.Veteran(4);
		MissionSystem.OnResetLastMatchData();
		// Combo keeps the highest value, so 2 then 1 stays 2; the grey near-miss count stops at 5
		// once that mission is finished.
		MissionSystem.OnEvent(T.combo, 2, false);
		MissionSystem.OnEvent(T.combo, 1, false);
		Assert.Equal(2, MissionSystem.missionParams[0]);
		MissionSystem.OnEvent(T.nearMissGreyCars, 5, true);
		MissionSystem.OnEvent(T.nearMissGreyCars, 1, true);
		Assert.Equal(5, MissionSystem.missionParams[1]);
		Assert.True(MissionSystem.IsMissionFinished(1));
	}

	[Fact]
	public void UnfinishedMatchResetsOnlyOpenOneMatchMissions()
	{
		Play.Veteran(5);
		// At level 5 all three values survive an unfinished match; at level 2 only the middle one
		// is reset, and the level stays 2.
		MissionSystem.missionParams = new float[] { 5, 2, 10 };
		MissionSystem.OnMatchFinished();
		Assert.Equal(new float[] { 5, 2, 10 }, MissionSystem.missionParams);
		Play.Veteran(2);
		MissionSystem.missionParams = new float[] { 4, 1500, 3 };
		MissionSystem.OnMatchFinished();
		Assert.Equal(new float[] { 4, 0, 3 }, MissionSystem.missionParams);
		Assert.Equal(2, User.MissionLevel);
	}

	/// <summary>
	/// Level 3 fails between time 89 and 91; level 9's third mission fails at distance 4001, level
	/// 4's at 2001 does not. A failed mission hides its value text and never shows completed.
	/// </summary>
	[Theory]
	[InlineData(3, 91, 0, 0, true)]
	[InlineData(3, 89, 0, 0, false)]
	[InlineData(9, 0, 4001, 2, true)]
	[InlineData(4, 0, 2001, 2, false)]
	public void HudShowsFailedMissionPastItsLimit(int level, float time, float distance, int index, bool failed)
	{
		Play.Veteran(level);
		Play.LoadLevel();
		Play.Bike.Pause(true);
		MissionSystem.SetIngameParams(new MissionSystem.IngameParams { time = time, distance = distance });
		Play.Frames(1);
		Assert.Equal(failed, Play.Hud.goMissionFailed[index].activeSelf);
		Assert.Equal(!failed, Play.Hud.txt_missionValues[index].gameObject.activeSelf);
		Assert.False(Play.Hud.goMissionCompleted[index].activeSelf);
	}

	[Fact]
	public void WindowMissionShowsDistanceUntilItStarts()
	{
		Play.Veteran(4);
		Play.LoadLevel();
		Play.Frames(1);
		// The event rows above count this mission at distance 1500 but not at 999, matching a
		// window that starts at 1.0 km.
		Assert.Equal("Starts in 1.0 km", Play.Hud.txt_missionValues[2].text);
	}
}
