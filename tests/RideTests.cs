/*
 * Tests the ride itself: menu routing, speed and gears, steering, braking, nitro, the world reset
 * past 1000 m, traffic, collisions, score multipliers and combos, pausing, tutorials and police
 * levels. Most tests load the ride through Ride, which makes a veteran with one play, then step
 * frames with Play or Hold. A few call GameLogic directly to isolate one rule. In the level-1
 * tests, MissionSystem.missionParams[0] is read as the running score.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RideTests
{
	static GUI_Base Screen(string id)
	{
		// Matches screens by name prefix; returns null when no screen of that kind is live.
		return Object.FindObjectsOfType(typeof(GUI_Base)).Cast<GUI_Base>().FirstOrDefault(g => g.name.StartsWith(id));
	}

	static Car[] Cars()
	{
		return Object.FindObjectsOfType(typeof(Car)).Cast<Car>().ToArray();
	}

	static void Hold(float s, Action each)
	{
		// Runs the action before each of s × 60 frames, so an input such as brake or nitro is set
		// again every frame.
		for (int i = 0; i < (int)(s * 60); i++)
		{
			each();
			Scenes.Frame();
		}
	}

	static void Ride(eGameMode mode, int level = 3)
	{
		Play.Veteran(level, 1);
		User.GameMode = mode;
		Play.LoadLevel();
	}

	[Theory]
	[InlineData(true, true, "newversioninfo")]
	[InlineData(false, false, "startBikeSelect")]
	[InlineData(false, true, "garage")]
	public void MenuOpensVersionInfoOrStartBikeOrGarage(bool fromVersion1, bool ownsBike, string screen)
	{
		Play.NewPlayer();
		User.IsPlayerFromVersion1 = fromVersion1;
		if (ownsBike)
			User.PurchaseBike(eBike.Speedster);
		Application.LoadLevel(1);
		Scenes.Frame();

		// Exactly one of the three menu screens must exist; the version-1 flag wins over owning a
		// bike and is cleared once the menu opens.
		foreach (string id in new[] { "newversioninfo", "startBikeSelect", "garage" })
			Assert.Equal(id == screen, Screen(id) != null);
		Assert.False(User.IsPlayerFromVersion1);
	}

	[Fact]
	public void TopSpeedAfterCountdownWithGearPitchCockpitAndCamera()
	{
		Ride(eGameMode.OneWay);
		Bike bike = Play.Bike.GetComponentInChildren<Bike>();
		Play.Seconds(2);
		// Two seconds in, the bike runs at exactly 30% of top speed in second gear.
		Assert.Equal(Play.Bike.maxSpeed * 0.3f, Play.Bike.currentSpeed);
		Assert.Equal("2", bike.cockpit.txt_gear.text);
		Assert.True(bike.engineSound.pitch < 1.5f);

		Play.Seconds(13);
		Assert.Equal(67, Play.Bike.maxSpeed);
		Assert.Equal(67, Play.Bike.currentSpeed);
		Assert.Equal("5", bike.cockpit.txt_gear.text);
		Assert.Equal("67", bike.cockpit.txt_speed.text);
		// At top speed the engine pitch matches the fifth gear entry (index 4) to three decimals.
		Assert.Equal(bike.Pitches[4].y, bike.engineSound.pitch, 3);
		Assert.True(bike.engineSound.isPlaying);
		Assert.InRange(Camera.main.transform.position.z - Play.Bike.transform.position.z, -1, 1);
		Assert.Equal(70.05f, Camera.main.fieldOfView, 2);
	}

	[Theory]
	[InlineData(eControlType.Tilt, 0.05f, 1)]
	[InlineData(eControlType.Tilt, -0.05f, -1)]
	[InlineData(eControlType.TouchOneSide, 0.05f, 0)]
	public void TiltSteersAfterCountdownOnlyWithTiltControl(eControlType control, float tilt, int side)
	{
		Play.Veteran(3, 1);
		User.ControlType = control;
		Play.LoadLevel();
		Input.acceleration = new Vector3(tilt, 0, 0);
		// No sideways move during the first 210 frames; by frame 300 the side follows the tilt's
		// sign, and touch control ignores tilt.
		Play.Seconds(3.5f);
		Assert.Equal(0, Play.Bike.transform.position.x);

		Play.Seconds(1.5f);
		Assert.Equal(side, Math.Sign(Play.Bike.transform.position.x));
	}

	[Fact]
	public void BrakeSlowsDownToTwentyThenSpeedComesBack()
	{
		Ride(eGameMode.OneWay);
		Play.Seconds(15);
		Hold(1, () => Play.Bike.brake = true);
		// After one second of braking from top speed the bike is still above 21. Three more
		// seconds bring it to the floor of 20, and releasing lets it climb again.
		Assert.InRange(Play.Bike.currentSpeed, 21, 60);
		Assert.True(Play.Bike.IsBrakingBike);

		Hold(3, () => Play.Bike.brake = true);
		Assert.Equal(20, Play.Bike.currentSpeed);

		Play.Seconds(2);
		Assert.True(Play.Bike.currentSpeed > 25);
	}

	[Fact]
	public void NitroWheelieLiftsBikeAndRaisesTopSpeed()
	{
		Ride(eGameMode.OneWay);
		Play.Seconds(15);
		Hold(5, () => Play.Bike.nitro = true);
		Assert.True(Play.Bike.currentSpeed > 67);
		// Local x angles above 300 are small negative tilts wrapped into 0 to 360, with the front
		// lifted.
		Assert.True(Play.Bike.GetComponentInChildren<Bike>().transform.localEulerAngles.x > 300);
		Assert.Contains("WHEELIE", Play.Hud.txt_scoreParams.text);

		Play.Seconds(1);
		Assert.Equal(67, Play.Bike.currentSpeed);
	}

	[Fact]
	public void PastThousandMetresAllIsPutBackAndDistanceKeepsCounting()
	{
		Ride(eGameMode.OneWay);
		Play.Seconds(24);
		float z = Play.Bike.transform.position.z;

		Assert.InRange(z, 100, 1000);
		// z stays within 100 to 1000 while distance equals 1000 + z, so the world was moved back
		// 1000 and the distance kept that offset; for example, z = 400 reads 1400 m.
		Assert.Equal(1000 + z, Play.Bike.GetDistance());
		Assert.Equal(Util.FormatFloat((int)Play.Bike.GetDistance() / 1000f) + " km", Play.Hud.txt_distance.text);
		// Road pieces are taken as 200 long; one must cover the bike, and some car must lie within
		// 300 ahead.
		Assert.Contains(RoadGenerator.Instance.pieces, p => p.position.z <= z && p.position.z + 200 >= z);
		Assert.Contains(Cars(), c => c.transform.position.z > z && c.transform.position.z < z + 300);
	}

	[Theory]
	[InlineData(eGameMode.OneWay, false)]
	[InlineData(eGameMode.TwoWay, true)]
	[InlineData(eGameMode.PoliceChase, true)]
	public void CarsInLanesAheadGoneBehindOncomingOnlyInTwoWayModes(eGameMode mode, bool oncoming)
	{
		Ride(mode);
		Play.Seconds(8);
		float z = Play.Bike.transform.position.z;
		Car[] cars = Cars();
		var before = cars.ToDictionary(c => c, c => c.transform.position.z);
		Scenes.Frame();
		// Cars whose z fell in one frame are oncoming; they must exist only in the two-way modes,
		// and only at negative x.
		Car[] back = cars.Where(c => c.transform.position.z < before[c]).ToArray();

		Assert.All(cars, c => Assert.Contains(c.transform.position.x, RoadGenerator.Instance.lanes));
		Assert.All(cars, c => Assert.True(c.transform.position.z > z - 21));
		Assert.Contains(cars, c => c.transform.position.z > z + 100);
		Assert.Equal(oncoming, back.Length > 0);
		Assert.All(back, c => Assert.True(c.transform.position.x < 0));
	}

	[Fact]
	public void TrafficJamMakesNewTrafficDenserAndSlower()
	{
		Ride(eGameMode.OneWay);
		GameLogic.Instance.isTrafficJam = true;
		GameLogic.Instance.nextTrafficJamTime = 100;
		Play.Seconds(8);
		Car car = Cars().OrderBy(c => c.transform.position.z).Last();
		float z = car.transform.position.z;
		Scenes.Frame();

		// In the jam the farthest car moves 8/60 per frame, 8 units a second.
		Assert.Equal(8f / 60, car.transform.position.z - z, 3);
		foreach (var lane in Cars().GroupBy(c => c.transform.position.x))
		{
			float[] far = lane.Select(c => c.transform.position.z).OrderByDescending(v => v).Take(3).ToArray();
			// In each lane the three farthest cars span 28 to 50 units.
			Assert.InRange(far[0] - far[2], 28, 50);
		}
	}

	/// <summary>
	/// Rows: a fast hit on a car 3 ahead ends the run. After 4 s of braking the same hit does not
	/// end it, and the bike keeps between 10 and 30. A car placed 1 behind the braked bike ends it.
	/// </summary>
	[Theory]
	[InlineData(false, 3, true)]
	[InlineData(true, 3, false)]
	[InlineData(true, -1, true)]
	public void HittingACarEndsTheRunUnlessASlowHitFromBehind(bool slow, float carAhead, bool ends)
	{
		Ride(eGameMode.OneWay);
		Play.Seconds(10);
		if (slow)
			Hold(4, () => Play.Bike.brake = true);
		Car car = Cars().First();
		car.transform.position = Play.Bike.transform.position + new Vector3(0, 0, carAhead);
		Scenes.Frame();
		Play.Seconds(2);

		Assert.Equal(ends, Play.Results != null && Play.Results.isShown);
		Assert.Equal(ends, Play.Hud == null);
		if (!ends)
			Assert.InRange(Play.Bike.currentSpeed, 10, 30);
	}

	[Theory]
	[InlineData(0, false)]
	[InlineData(3, true)]
	public void LeavingTheRoadEndsTheRunButMissionLevelZeroGoesOn(int level, bool ends)
	{
		Ride(eGameMode.OneWay, level);
		Play.Seconds(5);
		Play.LeaveRoad();
		Play.Seconds(2);

		Assert.Equal(ends, Play.Results != null && Play.Results.isShown);
		// At mission level 0, leaving the road revives at once: the bike is back at x = 0, playing
		// and unpaused.
		Assert.Equal(!ends, GameLogic.wasRevived);
		if (!ends)
		{
			Assert.Equal(HUD.eState.play, Play.Hud.hudState);
			Assert.Equal(0, Play.Bike.transform.position.x);
			Assert.False(Play.Bike.IsPaused());
		}
	}

	/// <summary>
	/// Multipliers for 10 m: base 1, oncoming 2, wheelie alone 1, fast 5, fast with wheelie 10,
	/// two-way fast 6, police oncoming 3, Crusier fast 6. The HUD shows WHEELIE only when the bike
	/// is fast as well.
	/// </summary>
	[Theory]
	[InlineData(eGameMode.OneWay, eBike.Scooter, false, false, false, 1)]
	[InlineData(eGameMode.OneWay, eBike.Scooter, false, false, true, 5)]
	[InlineData(eGameMode.OneWay, eBike.Scooter, false, true, false, 1)]
	[InlineData(eGameMode.OneWay, eBike.Scooter, false, true, true, 10)]
	[InlineData(eGameMode.OneWay, eBike.Scooter, true, false, false, 2)]
	[InlineData(eGameMode.TwoWay, eBike.Scooter, false, false, true, 6)]
	[InlineData(eGameMode.PoliceChase, eBike.Scooter, true, false, false, 3)]
	[InlineData(eGameMode.OneWay, eBike.Crusier, false, false, true, 6)]
	public void DistanceScoreMultipliersAndHudLabels(eGameMode mode, eBike bike, bool opposite, bool wheelie, bool fast, float mult)
	{
		Play.Veteran(1, 1);
		User.GameMode = mode;
		User.SelectedBike = (int)bike;
		Play.LoadLevel();
		float d = Play.Bike.GetDistance(), score = MissionSystem.missionParams[0];
		GameLogic.Instance.OnDistanceTaken(d + 10, opposite, wheelie, fast);

		Assert.Equal(10 * mult, MissionSystem.missionParams[0] - score, 2);
		Assert.Equal("x" + Mathf.RoundToInt(mult), Play.Hud.txt_scoreMul.text);
		Assert.Equal((wheelie && fast ? "WHEELIE\n" : "") + (opposite ? "ONCOMING\n" : ""), Play.Hud.txt_scoreParams.text);
		Assert.Equal(Util.FormatFloat((int)(d + 10) / 1000f) + " km", Play.Hud.txt_distance.text);
	}

	[Theory]
	[InlineData(12, 2)]
	[InlineData(0, 0)]
	public void NearMissesAtHighSpeedBuildComboPaidWhenTimerEnds(float ride, int combo)
	{
		Ride(eGameMode.OneWay, 1);
		foreach (CarGenerator gen in Object.FindObjectsOfType(typeof(CarGenerator)))
		{
			// Moves each generator's first distance out to 100000 and restarts it before the ride.
			gen.firstDistance = 100000;
			gen.Restart();
		}
		Scenes.Frame();
		Play.Seconds(ride);
		Car[] cars = Cars();
		// Fakes passing two cars' near-miss triggers; each used trigger is switched off.
		Play.Bike.SendMessage("OnTriggerExit", cars[0].nearMiss);
		Play.Bike.SendMessage("OnTriggerExit", cars[1].nearMiss);
		Scenes.Frame();

		Assert.False(cars[0].nearMiss.gameObject.activeSelf);
		Assert.Equal("x" + combo, Play.Hud.txt_comboMul.text);
		Assert.Equal(combo > 0, Play.Hud.goCombo.activeSelf);
		Play.Bike.Pause(true);
		float score = MissionSystem.missionParams[0];
		Play.Seconds(5.5f);
		// With the bike paused the rise is the combo payout alone: 100 × 2 × 2 = 400 for the 12 s
		// row, and none when standing still.
		Assert.Equal(100 * combo * combo, MissionSystem.missionParams[0] - score);
		Play.Bike.Pause(false);
		Play.LeaveRoad();
		Play.Seconds(2);
		// The results score is the running score truncated to int.
		Assert.Equal((int)MissionSystem.missionParams[0], GameLogic.Instance.resultData.score);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void PauseButtonBackKeyAndFocusLossOpenPauseScreen(int way)
	{
		Ride(eGameMode.OneWay);
		Play.Seconds(5);
		if (way == 0)
			Play.Tap(Play.Hud.btnPause);
		if (way == 1)
			Input.keysDown.Add(KeyCode.Escape);
		if (way == 2)
			UnityHost.Broadcast("OnApplicationFocus", false);
		Scenes.Frame();

		Assert.True(Play.Bike.IsPaused());
		Assert.Null(Play.Hud);
		// All three ways open the pause screen, whose next is the HUD and whose back is the
		// garage.
		Assert.Equal(GUI2D.eID.hud, Screen("pause").nextID);
		Assert.Equal(GUI2D.eID.garage, Screen("pause").backID);
	}

	[Fact]
	public void BackKeyAndFocusLossIgnoredOnControlSelect()
	{
		Play.NewPlayer();
		Play.LoadLevel();
		Input.keysDown.Add(KeyCode.Escape);
		Scenes.Frame();
		UnityHost.Broadcast("OnApplicationFocus", false);
		Scenes.Frame();

		// During control selection, Escape and focus loss change nothing and no pause screen
		// appears.
		Assert.Equal(HUD.eState.controlSelect, Play.Hud.hudState);
		Assert.Null(Screen("pause"));
	}

	[Theory]
	[InlineData(0, HUD.eState.tutorialBrake, "TUT1")]
	[InlineData(1, HUD.eState.tutorialBrake, "TUT1")]
	[InlineData(2, HUD.eState.tutorialWheelie, "TUT2")]
	[InlineData(3, HUD.eState.play, "")]
	public void TutorialsPauseAtTheirLevelsUntilOk(int level, HUD.eState state, string saved)
	{
		Play.NewPlayer();
		User.MissionLevel = level;
		User.PlayCount = 1;
		Play.LoadLevel();
		Play.Seconds(2);
		// The level-2 wheelie tutorial is already up at 2 s; the others appear later.
		Assert.Equal(level == 2 ? state : HUD.eState.play, Play.Hud.hudState);
		Play.Seconds(10);

		Assert.Equal(state, Play.Hud.hudState);
		Assert.Equal(state != HUD.eState.play, Play.Bike.IsPaused());
		if (saved == "")
			return;
		// Each tutorial saves its key as 1; the brake OK button also closes the wheelie tutorial.
		Assert.Equal(1, PlayerPrefs.GetInt(saved));
		Play.Tap(Play.Hud.btnTutorialBrakeOk);
		Assert.Equal(HUD.eState.play, Play.Hud.hudState);
		Assert.False(Play.Bike.IsPaused());
	}

	[Theory]
	[InlineData(eGameMode.PoliceChase, true)]
	[InlineData(eGameMode.OneWay, false)]
	public void RoadblocksSirenAndRadioOnlyInPoliceChase(eGameMode mode, bool police)
	{
		Ride(mode, 8);
		// Rides up to 3600 frames until 1 m short of the roadblock distance, then watches 60
		// frames for the message.
		for (int i = 0; i < 3600 && Play.Bike.GetDistance() < BalanceTheGame.RoadblockDistance - 1; i++)
			Scenes.Frame();
		Assert.Equal(0, GameLogic.GetPoliceLevel);
		bool message = false;
		Hold(1, () => message |= Play.Hud.trPoliceRoadblockMessage.gameObject.activeSelf);
		Car[] block = BarrierGenerator.Instance.barrierpool.GetComponentsInChildren<Car>().Where(c => c.gameObject.activeSelf).ToArray();

		Assert.Equal(police, message);
		// Police chase spawns six active barrier cars with sirens more than 150 ahead, and raises
		// the level to 1, shown as star 2.
		Assert.Equal(police ? 6 : 0, block.Length);
		Assert.All(block, c => Assert.True(c.siren.activeSelf && c.transform.position.z > Play.Bike.transform.position.z + 150));
		Assert.Equal(police ? 1 : 0, GameLogic.GetPoliceLevel);
		Assert.Equal(police ? "2" : "", Play.Hud.txt_Star.text);
		Assert.Equal(police, PluginManager.social.scores.ContainsKey(eLeaderboard.PoliceLevel));
		Assert.Equal(police, SoundManager.Instance.GetComponentsInChildren<AudioSource>()[(int)SoundManager.eSoundClip2D.siren].isPlaying);
		Assert.Equal(police, Play.Bike.PoliceSiren.isPlaying && Play.Bike.PoliceRadio.isPlaying);
		Assert.Equal(police, Play.Hud.goSiren.activeSelf);
		if (!police)
			return;

		// After Restart, one more full roadblock distance reaches level 2.
		Play.Bike.Restart();
		float start = Play.Bike.GetDistance();
		for (int i = 0; i < 3600 && Play.Bike.GetDistance() < start + BalanceTheGame.RoadblockDistance; i++)
			Scenes.Frame();
		Assert.Equal(2, GameLogic.GetPoliceLevel);
	}

	[Fact]
	public void PoliceLevelsRaiseMultiplierStarAndBringHelicopter()
	{
		Ride(eGameMode.PoliceChase, 7);
		// After one increase fewer than PoliceLevelHelicopter the helicopter is still hidden; the
		// next increase brings it.
		for (int i = 1; i < BalanceTheGame.PoliceLevelHelicopter; i++)
			GameLogic.Instance.IncreasePoliceLevel();
		Assert.False(Play.Bike.Helicopter.gameObject.activeSelf);

		GameLogic.Instance.IncreasePoliceLevel();
		Assert.True(Play.Bike.Helicopter.gameObject.activeSelf);
		Assert.Equal((BalanceTheGame.PoliceLevelHelicopter + 1).ToString(), Play.Hud.txt_Star.text);
		Assert.Equal(BalanceTheGame.PoliceLevelHelicopter + 1, PluginManager.social.scores[eLeaderboard.PoliceLevel]);
		float d = Play.Bike.GetDistance(), score = MissionSystem.missionParams[2];
		GameLogic.Instance.OnDistanceTaken(d + 10, false, false, false);
		// Police score per metre is 1.5 plus 0.25 per level, so 10 m add 10 × (1.5 + 0.25 ×
		// level).
		Assert.Equal(10 * (1.5f + 0.25f * BalanceTheGame.PoliceLevelHelicopter), MissionSystem.missionParams[2] - score, 2);
	}

	[Fact]
	public void ReInitSavesBestsAndStartsANewRunWithHud()
	{
		Ride(eGameMode.OneWay);
		Play.Seconds(5);
		GameLogic.Instance.IncreasePoliceLevel();
		Play.Tap(Play.Hud.btnPause);
		int distance = (int)Play.Bike.GetDistance(), plays = User.PlayCount;
		// No frame runs before the checks, so ReInit's effects are expected as soon as the
		// coroutine starts.
		GUI2D.Instance.StartCoroutine(GameLogic.Instance.ReInit());

		// ReInit saves the truncated distance as best, counts a play, resets distance and police
		// level, and returns to the HUD.
		Assert.Equal(distance, User.BestDistance);
		Assert.True(User.BestScore > 0);
		Assert.Equal(plays + 1, User.PlayCount);
		Assert.Equal(0, MissionSystem.ingameParams.distance);
		Assert.Equal(0, GameLogic.GetPoliceLevel);
		Assert.Equal(HUD.eState.play, Play.Hud.hudState);
	}
}
