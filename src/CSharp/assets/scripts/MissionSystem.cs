/*
 * Tracks mission progress for the player's current mission level, which supplies up to three
 * missions, with one progress value per slot in missionParams. OnEvent credits each unfinished
 * mission of the reported type whose time, distance, lane and mode conditions hold.
 * OnResetLastMatchData opens a match and OnMatchFinished closes it: the level advances once every
 * mission is done, and otherwise one-run missions are cleared. The run's distance, time and lane
 * state in ingameParams feed those conditions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class MissionSystem
{
	/// <summary>
	/// Indexed by mission slot, not by type, so a level may hold at most three missions.
	/// </summary>
	public static float[] missionParams = new float[3];

	public class IngameParams
	{
		public float distance;
		public float time;
		public bool isWheelie;
		public bool isOpposingLane;
	}
	/// <summary>
	/// The whole object is replaced by SetIngameParams and by OnResetLastMatchData.
	/// </summary>
	public static IngameParams ingameParams = new IngameParams();
	/// <summary>
	/// Stays false until OnResetLastMatchData, and OnEvent ignores every event while it is false.
	/// </summary>
	static bool isMatchRunning;

	public class Level
	{
		public List<Mission> missions;

		public Level(params Mission[] _missions)
		{
			missions = new List<Mission>(_missions);
		}
	}

	public class Mission
	{
		public enum eType
		{
			score,
			driveDistance,
			oppositeLaneTime,
			wheelieTime,
			highSpeedTime,
			combo,
			nearMissCars,
			nearMissAmbulance,
			nearMissBus,
			nearMissFireTruck,
			nearMissPolice,
			nearMissSportcar,
			nearMissTaxi,
			nearMissRedCars,
			nearMissGreyCars,
			nearMissWhiteCars,
			nearMissBlueCars,
			reachPoliceLevel
		}

		public eType type;
		public float value;
		/// <summary>
		/// A timeLimit or maxDistance of 0 or less, as with the -1 and 0 in the table, means no
		/// such condition. minDistance applies only when maxDistance is positive.
		/// </summary>
		public float timeLimit;
		public float minDistance;
		public float maxDistance;
		public bool isOneMatch;
		public bool isOnlyOpposingLane;
		public bool isPoliceChase;

		public Mission(eType _type, float _value, float _timeLimit, float _minDistance, float _maxDistance, bool _isOneMatch, bool _isOnlyOpposingLane, bool _isPoliceChase)
		{
			type = _type;
			value = _value;
			timeLimit = _timeLimit;
			minDistance = _minDistance;
			maxDistance = _maxDistance;
			isOneMatch = _isOneMatch;
			isOnlyOpposingLane = _isOnlyOpposingLane;
			isPoliceChase = _isPoliceChase;
		}

		/// <summary>
		/// driveDistance metres show as km with one decimal (2000 gives 2.0) and score gets
		/// separators (20000 gives 20,000). Every other type truncates to an int.
		/// </summary>
		public string FormatValue(float v)
		{
			switch (type)
			{
				case eType.driveDistance:
					return Util.FormatFloat(v / 1000);
				case eType.score:
					return Util.FormatCash((int)v);
			}
			return ((int)v).ToString();
		}

		public override string ToString()
		{
			// nearMissBus with 3 reads "Near miss 3 buses", and each condition then appends its
			// own phrase.
			string text = string.Format(Localization.Localize("MISSION_" + type), FormatValue(value));
			if (isOnlyOpposingLane)
				text += " " + Localization.Localize("MISSION_cond_oncoming");
			if (maxDistance > 0)
				text += " " + string.Format(Localization.Localize("MISSION_cond_distance"), Util.FormatFloat(minDistance / 1000), Util.FormatFloat(maxDistance / 1000));
			if (timeLimit > 0)
				text += " " + string.Format(Localization.Localize("MISSION_cond_time"), (int)timeLimit);
			if (isPoliceChase)
				text += " " + Localization.Localize("MISSION_cond_police");
			if (isOneMatch)
				text += " " + Localization.Localize("MISSION_cond_onematch");
			return text;
		}

		public string ToStringShortName()
		{
			return Localization.Localize("MISSION_short_" + type);
		}
	}

	static List<Level> levels;

	static MissionSystem()
	{
		List<Level> l = new List<Level>();
		//					type								value	time	minDist	maxDist	1match	oncom.	police
		l.Add(new Level(
			new Mission(Mission.eType.driveDistance,		1000,	-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.score,				2000,	-1,		0,		0,		false,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.score,				5000,	-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.nearMissCars,			3,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.highSpeedTime,		20,		-1,		0,		0,		false,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.wheelieTime,			5,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.driveDistance,		3000,	-1,		0,		0,		true,	false,	false),
			new Mission(Mission.eType.nearMissTaxi,			3,		-1,		0,		0,		false,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.score,				10000,	90,		0,		0,		true,	false,	false),
			new Mission(Mission.eType.nearMissRedCars,		5,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.nearMissBus,			3,		-1,		0,		0,		false,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.combo,				3,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.nearMissGreyCars,		5,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.highSpeedTime,		30,		-1,		1000,	2000,	false,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.nearMissWhiteCars,	5,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.nearMissAmbulance,	3,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.wheelieTime,			10,		-1,		0,		0,		true,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.nearMissBlueCars,		5,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.nearMissFireTruck,	3,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.driveDistance,		5000,	-1,		0,		0,		true,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.reachPoliceLevel,		3,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.oppositeLaneTime,		20,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.score,				20000,	-1,		0,		0,		false,	false,	true)));
		l.Add(new Level(
			new Mission(Mission.eType.driveDistance,		2000,	-1,		0,		0,		false,	true,	false),
			new Mission(Mission.eType.nearMissPolice,		5,		-1,		0,		0,		false,	false,	true),
			new Mission(Mission.eType.nearMissSportcar,		5,		-1,		0,		0,		false,	false,	false)));
		l.Add(new Level(
			new Mission(Mission.eType.combo,				6,		120,	0,		0,		true,	false,	false),
			new Mission(Mission.eType.reachPoliceLevel,		5,		-1,		0,		0,		false,	false,	false),
			new Mission(Mission.eType.nearMissCars,			30,		-1,		2000,	4000,	true,	false,	false)));
		levels = l;
	}

	public static void SetIngameParams(IngameParams _params)
	{
		ingameParams = _params;
	}

	public static Level GetActualLevel()
	{
		// A level past the 10 entries uses the last one, so the final level repeats; a negative
		// level throws.
		return levels[Mathf.Min(User.MissionLevel, levels.Count - 1)];
	}

	public static bool IsMissionFinished(int i)
	{
		return missionParams[i] >= GetActualLevel().missions[i].value;
	}

	public static string ToStringParamProgress(int i)
	{
		Mission mission = GetActualLevel().missions[i];
		// A 3000 m drive at 1200 m shows 1.2/3.0.
		return mission.FormatValue(missionParams[i]) + "/" + mission.FormatValue(mission.value);
	}

	public static float GetActualLevelProgress()
	{
		List<Mission> missions = GetActualLevel().missions;
		int finished = 0;
		for (int i = 0; i < missions.Count; i++)
		{
			if (IsMissionFinished(i))
				finished++;
		}
		// Two of three done gives about 0.667; only 1 means the level is complete.
		return (float)finished / missions.Count;
	}

	/// <summary>
	/// With add true the value is summed; otherwise the largest report is kept, so 5 then 3 leaves
	/// 5.
	/// </summary>
	public static void OnEvent(Mission.eType type, float value, bool add)
	{
		if (!isMatchRunning)
			return;
		List<Mission> missions = GetActualLevel().missions;
		for (int i = 0; i < missions.Count; i++)
		{
			Mission m = missions[i];
			// A finished mission takes no more progress, so its completion is shown only once.
			if (m.type != type || IsMissionFinished(i))
				continue;
			if (m.timeLimit > 0 && ingameParams.time > m.timeLimit)
				continue;
			// Both bounds are inclusive: with a 1000-2000 m window, events at 999 m or 2001 m are
			// ignored.
			if (m.maxDistance > 0 && (ingameParams.distance < m.minDistance || ingameParams.distance > m.maxDistance))
				continue;
			if (m.isOnlyOpposingLane && !ingameParams.isOpposingLane)
				continue;
			if (m.isPoliceChase && User.GameMode != eGameMode.PoliceChase)
				continue;

			if (add)
				missionParams[i] += value;
			else
				missionParams[i] = Mathf.Max(missionParams[i], value);

			// Shown only when a GUI2D with a HUD exists.
			if (IsMissionFinished(i) && GUI2D.Instance != null && GUI2D.Instance.GetHUD() != null)
				GUI2D.Instance.StartCoroutine(GUI2D.Instance.GetHUD().ShowMissionCompleted(m));
		}
	}

	/// <summary>
	/// Missions without isOneMatch keep adding up across runs, and finished one-run missions keep
	/// their value.
	/// </summary>
	public static void OnResetLastMatchData()
	{
		ingameParams = new IngameParams();
		isMatchRunning = true;
		List<Mission> missions = GetActualLevel().missions;
		for (int i = 0; i < missions.Count; i++)
		{
			if (missions[i].isOneMatch && !IsMissionFinished(i))
				missionParams[i] = 0;
		}
	}

	public static void OnMatchFinished()
	{
		if (GetActualLevelProgress() >= 1)
		{
			missionParams = new float[3];
			// The level keeps rising past the table, and GetActualLevel clamps it.
			User.MissionLevel++;
		}
		else
		{
			OnResetLastMatchData();
		}
		User.SaveData();
		// Must stay last, because OnResetLastMatchData above reopens the match.
		isMatchRunning = false;
	}
}
