/*
 * Tracks one run's score, distance, near-miss combos, wheelie time, police level and traffic-jam
 * phases, then turns them into cash, leaderboard scores, achievements and analytics when the rider
 * dies. Each frame's progress arrives through OnDistanceTaken, which scores only the distance
 * gained since the last call, scaled by bonus factors. OnNearMiss builds a combo that Update adds
 * to the score once comboTime seconds pass without another near miss. Init resets the run and runs
 * from Start and from ReInit. OnDie waits for BikeController's Die coroutine and pays out only if
 * wasRevived is still false afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameLogic : MonoBehaviour {

	public const int REVIVE_CASH_COST = 500;

    float score;
    /// <summary>
    /// Last cumulative distance reported to OnDistanceTaken, kept so each call scores only the new
    /// part.
    /// </summary>
    float distance;
    /// <summary>
    /// Near-miss points not yet added to score; they are multiplied by comboMult when the combo
    /// timer runs out.
    /// </summary>
    float comboScore;
    float time;
    int comboMult;
    /// <summary>
    /// Seconds left before the pending combo is added to score; each qualifying near miss sets it
    /// back to comboTime.
    /// </summary>
    float comboTimer;
    int maxCombo;
    float reverseLineTime;
    /// <summary>
    /// Current unbroken wheelie streak; maxWheelyTime keeps the longest streak and sumWheelyTime
    /// the total, which OnDie uses for cash.
    /// </summary>
    float wheelyTime;
    float maxWheelyTime;
    float sumWheelyTime;
    int policeLevel;
    public bool isTrafficJam;
    public bool isTrafficJamBackward;
    /// <summary>
    /// Countdowns until isTrafficJam and isTrafficJamBackward flip.
    /// </summary>
    public float nextTrafficJamTime;
    public float nextTrafficJamTimeBackward;
    public static int PossibleAdCount;
    float pSpeed;
    public static bool wasRevived;

    /// <summary>
    /// Score factors used by OnDistanceTaken; reverse lane, wheelie and high speed together give 2
    /// * 2 * 5 = 20 before the bike and mode factors.
    /// </summary>
    float twoWayModeMultiplier = 1.2f;
    float reverseLineMultiplier = 2f;
    float policeModeMultiplier = 1.5f;
    float wheelyMultiplier = 2f;
    float highspeedMultiplier = 5f;
    float nearMissScore = 100f;
    float comboTime = 5f;
    float nearMissFuelAdd = 0.25f;
    float bikeScoreMultiplier = 1f;
	
	public static GameLogic Instance = null;
    public static float DeltaTime
    {
        get
        {
            // Frame time limited to the 60 to 30 fps range, so a 0.1 s hitch reports 0.0334;
            // Update in this class reads Time.deltaTime directly.
            return Mathf.Clamp(Time.deltaTime, 0.0167f, 0.0334f);
        }
    }

    // these class represents result of lastly played game, which is used by GUI for drawing results
    public class Result
    {
        public int score;
        public int distance;
        public int cash;
    }
    public Result resultData = new Result();

    void Awake ()
    {
        Instance = this;
    }

    void Start ()
    {
        Init ();
    }

    public void SetPoliceChase() {
        BikeController.Instance.GetCarPool().SetSiren(true);
    }

    void Update() {
        if(Input.GetKey(KeyCode.A))
            SetPoliceChase();

        // Example: three near misses give comboScore 300 and comboMult 3; 5 s after the last one,
        // 900 is added to score and both reset to 0.
        if (comboTimer > 0)
        {
            comboTimer -= Time.deltaTime;
            if (comboTimer <= 0)
            {
                comboTimer = 0;

                // compute combo score and add it
                float comboScoreToAdd = comboScore * comboMult;
                score += comboScoreToAdd;
                MissionSystem.OnEvent(MissionSystem.Mission.eType.score, comboScoreToAdd, true);

                comboScore = 0;
                comboMult = 0;
            }
        }

        nextTrafficJamTime -= Time.deltaTime;
        // On expiry the jam flips: a jam lasts 10–15 s, a clear spell 15–30 s.
        if (nextTrafficJamTime < 0)
        {
            isTrafficJam = !isTrafficJam;
            if (isTrafficJam) nextTrafficJamTime = UnityEngine.Random.Range(10f, 15f);
            else nextTrafficJamTime = UnityEngine.Random.Range(15f, 30f);
        }

        nextTrafficJamTimeBackward -= Time.deltaTime;
        // The backward-direction jam lasts 3–7 s and its clear spell 35–70 s.
        if (nextTrafficJamTimeBackward < 0)
        {
            isTrafficJamBackward = !isTrafficJamBackward;
            if (isTrafficJamBackward) nextTrafficJamTimeBackward = UnityEngine.Random.Range(3f, 7f);
            else nextTrafficJamTimeBackward = UnityEngine.Random.Range(35f, 70f);
        }

		/////// COUNT
		if ( !BikeController.Instance.IsPaused() )
			time += Time.deltaTime;
    }


	/// <summary>
	/// The internal level starts at 0, so missions and the leaderboard get one more than
	/// policeLevel. The helicopter is enabled only when the threshold is reached and it is not
	/// already active.
	/// </summary>
	public void IncreasePoliceLevel() {
		++policeLevel;

		if (policeLevel >= BalanceTheGame.PoliceLevelHelicopter && !BikeController.Instance.Helicopter.gameObject.activeSelf)
			BikeController.Instance.EnableHelicopter();

		MissionSystem.OnEvent (MissionSystem.Mission.eType.reachPoliceLevel, policeLevel + 1f, false);
		GUI2D.Instance.GetHUD().UpdateStar (policeLevel);

		PluginManager.social.SubmitScore (eLeaderboard.PoliceLevel, policeLevel + 1);
	}
	public static int GetPoliceLevel {
		get { 
			// Returns 0 whenever no GameLogic instance exists.
			if ( Instance == null )
				return 0;
			return Instance.policeLevel;
		}
	}

    /// <summary>
    /// Resets the run's counters and adds to PlayCount on every call, including calls through
    /// ReInit; isTrafficJamBackward is not reset here.
    /// </summary>
    public void Init()
    {
        score = 0;
        distance = 0;
        comboMult = 0;
        comboScore = 0;
        comboTimer = 0;
		policeLevel = 0;
		maxWheelyTime = 0;
		sumWheelyTime = 0;
		maxCombo = 0;
		time = 0;
        isTrafficJam = false;
        User.PlayCount++;
        MissionSystem.OnResetLastMatchData ();
		// TropicalStorm levels get storm ambience; every other level type gets WildWest.
		SoundManager.Instance.PlayAmbient (RoadGenerator.Instance.levelData.LevelType == eLevel.TropicalStorm ? SoundManager.eAmbientType.TropicalStorm : SoundManager.eAmbientType.WildWest);

        BikeData bikeData = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);

        bikeScoreMultiplier = bikeData.ScoreMultiplier;

        // The first clear spells use their own ranges, not those of the Update cycle.
        nextTrafficJamTime = UnityEngine.Random.Range(15f, 30f);
        nextTrafficJamTimeBackward = UnityEngine.Random.Range(25f, 50f);

		MissionSystem.OnEvent (MissionSystem.Mission.eType.reachPoliceLevel, policeLevel + 1f, false);

		var analData = new Dictionary<string, string>();
		analData.Add("Bike", bikeData.Name);
		analData.Add("GameMode", User.GameMode.ToString());
		PluginManager.analytics.TrackEvent(eEvent.Play, analData);
    }

	public IEnumerator ReInit() {
        // Saves bests from the finished run before Init zeroes score and distance.
        User.SetBestScore((int)score);
        User.SetBestDistance((int)distance);

		Init ();
		GUI2D.Instance.OpenGUI(GUI2D.eID.hud, GUI2D.eID.none, GUI2D.eID.none);
		yield break;
	}

    public void Revive()
    {
    }

    /// <summary>
    /// c_distance is the total distance so far. Example: bike factor 1, TwoWay mode, high speed
    /// only: 5 * 1.2 = 6, so a 10-unit gain adds 60 points. In PoliceChase at policeLevel 2 the
    /// mode factor is 1.5 + 0.5 = 2.
    /// </summary>
    public void OnDistanceTaken(float c_distance, bool reverseLine, bool wheely, bool highspeed)
    {
        // A wheelie at low speed counts as no wheelie for score, streaks and missions.
        wheely &= highspeed;            // wheely is "allowed" only when bike is at high speed

        float bonusMultiplier = (reverseLine ? reverseLineMultiplier : 1f) * (wheely ? wheelyMultiplier : 1f) * (highspeed ? highspeedMultiplier : 1f);
        bonusMultiplier *= bikeScoreMultiplier;

        if (User.GameMode == eGameMode.TwoWay)
            bonusMultiplier *= twoWayModeMultiplier;
        if (User.GameMode == eGameMode.PoliceChase)
            bonusMultiplier *= policeModeMultiplier + (policeLevel * 0.25f);

        float scoreToAdd = (c_distance - distance) * bonusMultiplier;

        score += scoreToAdd;
        MissionSystem.OnEvent(MissionSystem.Mission.eType.score, scoreToAdd, true);

        // Streak timers fall back to 0 on the first frame the condition is false.
        reverseLineTime = reverseLine ? reverseLineTime + Time.deltaTime : 0;

        wheelyTime = wheely ? wheelyTime + Time.deltaTime : 0;
        if (highspeed)
            sumWheelyTime += wheely ? Time.deltaTime : 0;

        maxWheelyTime = Mathf.Max(wheelyTime, maxWheelyTime);

        // This still holds the previous distance, because distance is only updated at the end of
        // the method.
        MissionSystem.SetIngameParams(new MissionSystem.IngameParams() { distance = distance, isWheelie = wheely, isOpposingLane = reverseLine, time = time });
        MissionSystem.OnEvent(MissionSystem.Mission.eType.driveDistance, c_distance - distance, true);
        if (reverseLine) MissionSystem.OnEvent(MissionSystem.Mission.eType.oppositeLaneTime, Time.deltaTime, true);
        if (wheely) MissionSystem.OnEvent(MissionSystem.Mission.eType.wheelieTime, Time.deltaTime, true);
        if (highspeed) MissionSystem.OnEvent(MissionSystem.Mission.eType.highSpeedTime, Time.deltaTime, true);

        MissionSystem.OnEvent(MissionSystem.Mission.eType.combo, comboMult, false);

        // update scores to GUI
        if (GUI2D.Instance.GetHUD() != null)
            GUI2D.Instance.GetHUD().UpdateScores((int)score, (int)c_distance, (int)comboScore, comboMult, bonusMultiplier, comboTimer / comboTime, wheelyTime, reverseLineTime, User.GameMode == eGameMode.PoliceChase);

        // Must come last: the score and driveDistance deltas above are computed from the old
        // value.
        distance = c_distance;
    }

    public void OnNearMiss(eCarType type, eCarColor color) {
        // Example: with maxSpeed 100 the bike must be going faster than 75 for a near miss to
        // count.
        if (BikeController.Instance.currentSpeed > BikeController.Instance.maxSpeed * 0.75f)     // bike has to be at high speed to have near miss
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.Game_Nearmiss_01);
            comboTimer = comboTime;
            comboMult++;
            comboScore += nearMissScore;
            maxCombo = Mathf.Max(maxCombo, comboMult);
			MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissCars, 1f, true);
			// Car types and colours without a case add only to the general nearMissCars count.
			switch (type) {
				case eCarType.ambulance:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissAmbulance,	1f, true);
					break;
				case eCarType.bus:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissBus, 1f, true);
					break;
				case eCarType.firetruck:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissFireTruck, 1f, true);
					break;
				case eCarType.policecar:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissPolice, 1f, true);
					break;
				case eCarType.sportcar:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissSportcar, 1f, true);
					break;
				case eCarType.taxi:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissTaxi, 1f, true);
					break;
			}
			switch (color) {
				case eCarColor.red:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissRedCars, 1f, true);
					break;
				case eCarColor.grey:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissGreyCars, 1f, true);
					break;
				case eCarColor.green:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissWhiteCars, 1f, true);
					break;
				case eCarColor.blue:
				MissionSystem.OnEvent (MissionSystem.Mission.eType.nearMissBlueCars, 1f, true);
					break;
			}
        }
    }

    // called when character dies
    public IEnumerator OnDie(string hitObjectName)	// hitObjectName = nameOfTheBikeController's triggerObject
    {
		// Cleared before Die runs so that only a revive during that coroutine can skip the payout
		// below.
		GameLogic.wasRevived = false;
        yield return StartCoroutine(BikeController.Instance.Die());
		if (!wasRevived) {
			User.SetBestScore ((int)score);
			User.SetBestDistance ((int)distance);
			BikeData currentBike = BikeDatas.GetBikeDataByID ((eBike)User.SelectedBike);
			float maxSpeed = currentBike.MaxSpeed [User.GetBikeLevel ((eBike)User.SelectedBike, eUpgrade.speed)];
			// Example: score 10000 gives c1 = 120, maxCombo 4 gives c2 = 80, 5 s of wheelie gives
			// c3 = 50; at maxSpeed 110 the multiplier is 1 + 25/25 = 2, so cash is 500, or 1000
			// with double cash. A maxSpeed of 85 or less gives multiplier 1.
			int c1 = Mathf.RoundToInt (score * 0.012f);
			int c2 = Mathf.RoundToInt (maxCombo * 20f);
			int c3 = Mathf.RoundToInt (sumWheelyTime * 10f);
			float multHighSpeed = 1 + Mathf.Max ((maxSpeed - 85f) / 25f, 0f);
			int totalCash = Mathf.RoundToInt ((c1 + c2 + c3) * multHighSpeed);
			if (User.HasDoubleCashIAP)
				totalCash *= 2;
			Debug.Log ("CASH - " + c1 + " " + c2 + " " + c3 + " mul:" + multHighSpeed);
			User.EarnCash (totalCash);

			PluginManager.social.SubmitScore (eLeaderboard.MaxCombo, maxCombo);
			// The thresholds are checked on their own, so a 20 s wheelie reports all three wheelie
			// achievements.
			if (maxWheelyTime >= 3)
				PluginManager.social.ReportAchievement (eAchievement.Wheely3Sec, 100);
			if (maxWheelyTime >= 8)
				PluginManager.social.ReportAchievement (eAchievement.Wheely5Sec, 100);
			if (maxWheelyTime >= 20)
				PluginManager.social.ReportAchievement (eAchievement.Wheely10Sec, 100);
			if (maxCombo >= 3)
				PluginManager.social.ReportAchievement (eAchievement.Combo3, 100);
			if (maxCombo >= 5)
				PluginManager.social.ReportAchievement (eAchievement.Combo5, 100);
			if (maxCombo >= 10)
				PluginManager.social.ReportAchievement (eAchievement.Combo10, 100);

			var analData = new Dictionary<string, string>();
			// Values are grouped with integer division: distance in thousands, cash rounded down
			// to hundreds (1234 gives 1200) and score to ten-thousands.
			analData.Add("Distance", ((int)distance / 1000).ToString());
			analData.Add("Cash", (totalCash / 100 * 100).ToString());
			analData.Add("Score", ((int)score / 10000 * 10000).ToString());
			PluginManager.analytics.TrackEvent(eEvent.Die, analData);

			if (User.GameMode == eGameMode.PoliceChase)
			{
				analData = new Dictionary<string, string>();
				analData.Add("Distance", ((int)distance / 1000).ToString());
				analData.Add("Cash", (totalCash / 100 * 100).ToString());
				analData.Add("Score", ((int)score / 10000 * 10000).ToString());
				analData.Add("HitObject", hitObjectName);
				PluginManager.analytics.TrackEvent(eEvent.DiePoliceChase, analData);
			}

            MissionSystem.OnMatchFinished();

            // Results are stored before the results screen opens, because that screen's GUI reads
            // resultData.
            resultData.score = (int)score;
            resultData.distance = (int)distance;
            resultData.cash = totalCash;
            ResultsGUI.isCashDoubled = false;

            // Gameplay objects and spawned cars are turned off so nothing keeps running behind the
            // results screen.
            BikeController.Instance.BikeFollow.gameObject.SetActive(false);
			BikeController.Instance.PoliceRadio.gameObject.SetActive (false);
            BikeController.Instance.GetCarPool().DeSpawnAll();
            BikeController.Instance.Lightning.gameObject.SetActive(false);
            GUI2D.Instance.CloseGUI(GUI2D.Instance.Hud);
            GUI2D.Instance.OpenGUI(GUI2D.eID.mission_results, GUI2D.eID.none, GUI2D.eID.none);
        }
    }
}
