/*
 * Holds the player's saved progress and settings as static state, persisted in PlayerPrefs as one
 * JSON string plus a few separate keys. The static constructor loads it on first use: LoadData
 * converts version-1 saves into a cash payout, then FromHashtable fills every field. Most setters
 * and purchase methods change a field and then call SaveData, which writes everything back through
 * ToHashtable. Owned bikes are packed integers that hold a bike id and three upgrade levels, and
 * the ownership, upgrade and purchase methods all decode them the same way. Lives regenerate on a
 * timer kept in rechargeEndTime, which ConsumeLives, UpdateLives and RecalculateLives advance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class User
{
    /// <summary>
    /// Save-format number that SaveData writes under the VERSION key; LoadData treats existing data
    /// with a stored value of 1, or with no key at all, as an old save to migrate.
    /// </summary>
    public const int VERSION = 3;
    /// <summary>
    /// Cap on Lives; UpdateLives clamps to it and regeneration stops once it is reached.
    /// </summary>
    public const int USER_MAX_LIVES = 6;
    /// <summary>
    /// Set by LoadData only when it finds and converts a version-1 save.
    /// </summary>
    public static bool IsPlayerFromVersion1 = false;

    public const float LIVES_RECHARGE_TIME = 300f; // 5 minutes

    public const int GM_TWOWAY_UNLOCK_LEVEL = 5;
    public const int GM_POLICE_UNLOCK_LEVEL = 7;

    private static eGameMode gameMode = eGameMode.OneWay;
    /// <summary>
    /// Selects which best-score and best-distance slot BestScore, BestDistance, SetBestScore and
    /// SetBestDistance use; OneWay and TwoWay have their own slots and any other value uses the
    /// police-chase slot. The setter does not save; the mode is written with the next SaveData.
    /// </summary>
    public static eGameMode GameMode { get { return gameMode; } set { gameMode = value; } }

    /// <summary>
    /// Initial value only; LoadData runs from the static constructor after the field initializers
    /// and replaces it, falling back to 1000 when the save has no cash entry.
    /// </summary>
    public const int DEFAULT_CASH = 9999999;

    // Private members
    private static int cash = DEFAULT_CASH;
    private static int bestScoreOneWay = 0;
    private static int bestScoreTwoWay = 0;
    private static int bestScorePoliceChase = 0;
    private static int bestDistanceOneWay = 0;
    private static int bestDistanceTwoWay = 0;
    private static int bestDistancePoliceChase = 0;
    private static int selectedBike = 0;

    /// <summary>
    /// Each entry packs one bike as id * 1000 + brake * 100 + speed * 10 + handling, so upgrade
    /// levels must stay within 0–9 or they carry into the neighboring digit; for example 3251 is
    /// bike 3 with brake 2, speed 5, handling 1.
    /// </summary>
    private static List<int> ownedBikes = new List<int>();
    private static List<eLevel> ownedLevels = new List<eLevel>();

    private static int missionLevel = 0; /// User's mission level
    private static eControlType controlType = eControlType.TouchOneSide;
    private static bool shadows = false;
    private static bool postfx = false;
    private static bool helmet = false;
    private static bool soundEnabled = true;
    private static bool musicEnabled = true;
    private static bool hasNoAdsIAP = false;
    private static bool hasDoubleCashIAP = false;
    private static bool hasPremiumIAP = false;
    private static bool isFacebookLiked = false;
    private static bool isRated = false;
    private static float tiltSensitivity = 0f;
    private static int cameraMode = 0;
    private static int playCount = 0;
    /// <summary>
    /// Public field, so direct writes skip SaveData; ConsumeLives, AddLives and the recharge
    /// methods save after changing it.
    /// </summary>
    public static int Lives = USER_MAX_LIVES;
    private static bool isIpodMusicPlaying = false;
    public static bool IsFacebookShared = false;
    /// <summary>
    /// Moment the next life is regenerated; persisted as ticks under the RET key, separately from
    /// the JSON data.
    /// </summary>
    private static DateTime rechargeEndTime;

    /// <summary>
    /// Runs once, before the first access to any User member and after the field initializers, so
    /// loaded values replace the defaults above.
    /// </summary>
    static User()
    {
        LoadData ();
    }

    // Public properties
    /*
     * CONTROLS
     */
    public static int CameraMode {
        get { return cameraMode;}
        // Setters in this block store the value and immediately rewrite the whole save through
        // SaveData.
        set { cameraMode = value; SaveData (); }
    }

    public static bool Shadows {
        get { return shadows; }
        set { shadows = value; SaveData(); }
    }

    public static bool Helmet {
        get { return helmet; }
        set { helmet = value; SaveData(); }
    }
    public static bool PostFX {
        get { return postfx; }
        set { postfx = value; SaveData(); }
    }
    public static bool SoundEnabled {
        get { return soundEnabled; }
        set { soundEnabled = value; SaveData(); }
    }

    public static bool MusicEnabled {
        get { return musicEnabled; }
        set { musicEnabled = value; SaveData(); }
    }

    public static bool IsIpodMusicPlaying {
        get { return isIpodMusicPlaying; }
        // Does not save; it only starts or stops music through SoundManager, stopping it whenever
        // outside music is playing or music is disabled.
        set { isIpodMusicPlaying = value;
            if (isIpodMusicPlaying) {
                SoundManager.Instance.StopMusic();
            } else if (MusicEnabled) {
                // Passes whether scene index 1 is the loaded scene.
                SoundManager.Instance.PlayMusic(Application.loadedLevel == 1);
            } else {
                SoundManager.Instance.StopMusic();
            }
        }
    }
    public static bool IsFacebookLiked {
        get { return isFacebookLiked; }
        set { isFacebookLiked = value; SaveData (); }
    }
    public static bool IsRated {
        get { return isRated; }
        set { isRated = value; SaveData (); }
    }

    public static int PlayCount {
        get { return playCount; }
        set { playCount = value; SaveData (); }
    }

    public static eControlType ControlType {
        get { return controlType; }
        set { controlType = value; SaveData (); }
    }

    public static bool HasNoAdsIAP {
        get { return hasNoAdsIAP; }
        set { hasNoAdsIAP = value; SaveData (); }
    }
    public static bool HasDoubleCashIAP {
        get { return hasDoubleCashIAP; }
        set { hasDoubleCashIAP = value; SaveData (); }
    }
    public static bool HasPremiumIAP {
        get { return hasPremiumIAP; }
        set { hasPremiumIAP = value; SaveData (); }
    }

    public static int Cash {
        get { return cash; }
    }

    public static int BestScore {
        get
        {
            if (GameMode == eGameMode.OneWay) {
                return bestScoreOneWay;
            } else if (GameMode == eGameMode.TwoWay) {
                return bestScoreTwoWay;
            }
            return bestScorePoliceChase;
        }
    }
    public static int BestScoreOneWay {
        get { return bestScoreOneWay; }
    }
    public static int BestScoreTwoWay {
        get { return bestScoreTwoWay; }
    }
    public static int BestScorePoliceChase {
        get { return bestScorePoliceChase; }
    }
    public static int BestDistance {
        get
        {
            if (GameMode == eGameMode.OneWay) {
                return bestDistanceOneWay;
            } else if (GameMode == eGameMode.TwoWay) {
                return bestDistanceTwoWay;
            }
            return bestDistancePoliceChase;
        }
    }

    public static int MissionLevel {
        get { return missionLevel; }
        set { missionLevel = value; SaveData (); }
    }

    public static int SelectedBike {
        get { return selectedBike; }
        // Unlike the neighboring setters this does not call SaveData; the selection reaches
        // storage with the next save made elsewhere.
        set { selectedBike = value; }
    }

    public static float TiltSensitivity {
        // Clamped on read too, because FromHashtable writes the field straight from saved data
        // without clamping.
        get { return Mathf.Clamp01 (tiltSensitivity); }
        set { tiltSensitivity = Mathf.Clamp01 (value); SaveData (); }
    }

    /// <summary>
    /// Stored as a tick-count string under its own key, outside the JSON data; a missing key yields
    /// tick 0, DateTime.MinValue. The setter does not call PlayerPrefs.Save, so the value is
    /// flushed by the next SaveData.
    /// </summary>
    public static DateTime LastFacebookShareTime {
        get {
            long l = long.Parse(PlayerPrefs.GetString("LFST", "0"));
            return new DateTime(l);
        }
        set {
            PlayerPrefs.SetString("LFST", value.Ticks.ToString());
        }
    }
    /// <summary>
    /// Kept as 0/1 ints under separate keys, so it is not part of ToHashtable, and the migration in
    /// LoadData clears it along with all other keys.
    /// </summary>
    public static bool IsITCRewarded {
        get { return PlayerPrefs.GetInt("ITC_reward", 0) == 1; }
        set {
            PlayerPrefs.SetInt("ITC_reward", value ? 1 : 0);
        }
    }
    public static bool IsSequenceRewarded {
        get { return PlayerPrefs.GetInt("Seq_Reward", 0) == 1; }
        set {
            PlayerPrefs.SetInt("Seq_Reward", value ? 1 : 0);
        }
    }

    // Public methods for user management
    public static bool IsBikeOwned(eBike bike)
    {
        // Only the id part (value / 1000) is compared; upgrade digits are ignored.
        foreach (int item in ownedBikes) {
            if (item / 1000 == (int) bike) {
                return true;
            }
        }

        return false;
    }

    public static bool IsBikeUnlocked(eBike bike)
    {
        BikeData bd = BikeDatas.GetBikeDataByID(bike);
        // Unknown ids count as locked; otherwise a bike unlocks once MissionLevel reaches its
        // UnlockLevel.
        return bd != null && bd.UnlockLevel <= MissionLevel;
    }

    public static BikeData GetBikeUnlockedOnLevel(int lvl) {
        // Returns the first bike in BikeDatas.datas order whose UnlockLevel equals lvl, or null
        // when none does.
        foreach (BikeData bd in BikeDatas.datas) {
            if (bd.UnlockLevel == lvl) {
                return bd;
            }
        }

        return null;
    }

    public static int GetBikesOwned()
    {
        return ownedBikes.Count;
    }

    public static int GetBikesMax()
    {
        return BikeDatas.datas.Count;
    }

    public static int GetBikeLevel(eBike bike, eUpgrade upgrade)
    {
        foreach (int item in ownedBikes) {
            if (item / 1000 == (int) bike) {
                // Digits of the packed value: hundreds is brake, tens speed, ones handling. A bike
                // that is not owned reports level 0 for every upgrade.
                int brakeUpgrade = (item % 1000) / 100;
                int speedUpgrade = (item % 100) / 10;
                int handlingUpgrade = (item % 10);

                switch (upgrade) {
                    case eUpgrade.brake:
                        return brakeUpgrade;
                    case eUpgrade.speed:
                        return speedUpgrade;
                    case eUpgrade.handling:
                        return handlingUpgrade;
                }
            }
        }

        return 0;
    }

	public static int GetUpgradePrice(eBike bike, int level) {
		BikeData bd = BikeDatas.GetBikeDataByID (bike);
		// Price grows with level^1.7 and is rounded to 1000 above 1000, otherwise to 50; for Price
		// 10000, level 1 gives 300 and level 3 gives 300 * 6.47 ≈ 1942, rounded to 2000.
		int price = Mathf.RoundToInt (bd.Price * 0.03f * Mathf.Pow (level, 1.7f));
		if (price > 1000) {
			price = Mathf.RoundToInt (price / 1000f) * 1000;
		} else {
			price = Mathf.RoundToInt (price / 50f) * 50;
		}
		return price;
	}

	public static int GetUpgradePrice(int bikePrice, int level) {
		Debug.Log (level);
		// Same curve with a 0.025 factor and rounding to 100 below 1000, used for version-1
		// compensation; bikePrice 10000 at level 3 gives 250 * 6.47 ≈ 1618, rounded to 2000.
		int price = Mathf.RoundToInt (bikePrice * 0.025f * Mathf.Pow (level, 1.7f));
		if (price > 1000) {
			price = Mathf.RoundToInt (price / 1000f) * 1000;
		} else {
			price = Mathf.RoundToInt (price / 100f) * 100;
		}
		return price;
	}

    public static bool PurchaseUpgrade(eBike bike, int level, eUpgrade upgrade)
    {
        if (!IsBikeOwned (bike)) {
            return false;
        }

        // Only a strictly higher level can be bought, and the target level is set directly, so
        // levels may be skipped while paying only the target level's price.
        if (GetBikeLevel (bike, upgrade) >= level) {
            return false;
        }

        if (cash < GetUpgradePrice (bike, level)) {
            return false;
        }

        cash -= GetUpgradePrice (bike, level);

        for (int i = 0; i < ownedBikes.Count; i++) {
            if (ownedBikes [i] / 1000 == (int)bike) {
                int brakeUpgrade = (ownedBikes [i] % 1000) / 100;
                int speedUpgrade = (ownedBikes [i] % 100) / 10;
                int handlingUpgrade = (ownedBikes [i] % 10);

                switch (upgrade) {
                case eUpgrade.brake:
                    brakeUpgrade = level;
                    break;
                case eUpgrade.speed:
                    speedUpgrade = level;
                    break;
                case eUpgrade.handling:
                    handlingUpgrade = level;
                    break;
                }

                // Reassembles the packed value with the changed digit; for example bike 3 stored
                // as 3251 that buys speed 6 becomes 3261.
                ownedBikes [i] = (int)bike * 1000 + brakeUpgrade * 100 + speedUpgrade * 10 + handlingUpgrade;
            }
        }

        SaveData ();
        return true;
    }

    public static bool IsLevelOwned(eLevel level)
    {
        return ownedLevels.Contains (level);
    }

    public static bool PurchaseBike(eBike bike, bool early = false)
    {
        if (IsBikeOwned (bike)) {
            return false;
        }

        BikeData bd = null;
        foreach (BikeData item in BikeDatas.datas) {
            if (item.BikeType == bike) {
                bd = item;
                break;
            }
        }

        // Buying early costs double the listed price.
        if (cash < (early ? bd.Price * 2 : bd.Price)) {
            return false;
        }

        cash -= (early ? bd.Price * 2 : bd.Price);
        // New bikes start with every upgrade at 0.
        ownedBikes.Add ((int)bike * 1000);

        SaveData ();
        return true;
    }

    public static bool PurchaseLevel(eLevel level)
    {
        // Same flow as PurchaseBike: reject if already owned, look up the price in LevelDatas,
        // check and deduct cash, record the level, then save.
        if (ownedLevels.Contains (level)) {
            return false;
        }

        LevelData ld = null;
        foreach (LevelData item in LevelDatas.datas) {
            if (item.LevelType == level) {
                ld = item;
                break;
            }
        }

        if (cash < ld.Price) {
            return false;
        }

        cash -= ld.Price;
        ownedLevels.Add (level);

        SaveData ();
        return true;
    }

    public static void EarnCash(int _cash)
    {
        // Adds the amount as given and saves; LoadData calls this even with 0, which also writes
        // the current VERSION so the migration does not run again.
        cash += _cash;
        SaveData ();
    }

    public static bool SkipMission(int price) {
        if (cash < price) {
            return false;
        }
        cash -= price;
        SaveData ();
        return true;
    }

    public static void SetBestScore(int _score)
    {
        // Only a strictly higher value replaces the stored best for the current mode, and only
        // then is the save written.
        if (User.GameMode == eGameMode.OneWay) {
            if (bestScoreOneWay < _score) {
                bestScoreOneWay = _score;
                SaveData ();
            }
        } else if (User.GameMode == eGameMode.TwoWay) {
            if (bestScoreTwoWay < _score) {
                bestScoreTwoWay = _score;
                SaveData ();
            }
        } else {
            if (bestScorePoliceChase < _score) {
                bestScorePoliceChase = _score;
                SaveData ();
            }
        }
    }

    public static void SetBestDistance(int _distance) {
        // Same per-mode rule as SetBestScore, applied to distances.
        if (User.GameMode == eGameMode.OneWay) {
            if (bestDistanceOneWay < _distance) {
                bestDistanceOneWay = _distance;
                SaveData ();
            }
        } else if (User.GameMode == eGameMode.TwoWay) {
            if (bestDistanceTwoWay < _distance) {
                bestDistanceTwoWay = _distance;
                SaveData ();
            }
        } else {
            if (bestDistancePoliceChase < _distance) {
                bestDistancePoliceChase = _distance;
                SaveData ();
            }
        }
    }

    public static bool ReviveForCash()
    {
        if (cash < GameLogic.REVIVE_CASH_COST) {
            return false;
        }

        cash -= GameLogic.REVIVE_CASH_COST;
        SaveData ();
        return true;
    }

    public static int GetRewardedVideoReward()
    {
        // 200 per mission level counted from 1, capped at 2000: level 0 gives 200, and level 9 and
        // above give 2000.
        return Mathf.Min (200 * (missionLevel + 1), 2000);
    }

    /*
     * These methods are responsible for data management & saving
     */
    public static Hashtable ToHashtable()
    {
        // Every scalar is stored as a string and every list as an ArrayList of strings; the keys
        // must match the ones FromHashtable reads.
        Hashtable hash = new Hashtable ();
        hash.Add ("cash", cash.ToString ());
        hash.Add ("bestScore", bestScoreOneWay.ToString ());
        hash.Add ("bestScore2", bestScoreTwoWay.ToString ());
        hash.Add ("bestScore3", bestScorePoliceChase.ToString ());
        hash.Add ("bestDistance", bestDistanceOneWay.ToString ());
        hash.Add ("bestDistance2", bestDistanceTwoWay.ToString ());
        hash.Add ("bestDistance3", bestDistancePoliceChase.ToString ());
        hash.Add ("selectedBike", selectedBike.ToString ());
        hash.Add ("gameMode", ((int)GameMode).ToString());

        ArrayList tmpOwnedBikes = new ArrayList ();
        foreach (int bike in ownedBikes) {
            tmpOwnedBikes.Add (bike.ToString ());
        }
        hash.Add ("ownedBikes", tmpOwnedBikes);

        ArrayList tmpOwnedLevels = new ArrayList ();
        foreach (eLevel level in ownedLevels) {
            tmpOwnedLevels.Add (((int)level).ToString ());
        }
        hash.Add ("ownedLevels", tmpOwnedLevels);

        hash.Add ("controlType", ((int)controlType).ToString ());

        hash.Add ("sound", soundEnabled.ToString ());
        hash.Add ("shadows", shadows.ToString ());
        hash.Add("helmet", helmet.ToString());
        hash.Add ("postfx", postfx.ToString());
        hash.Add ("music", musicEnabled.ToString ());

        hash.Add ("noAds", hasNoAdsIAP.ToString ());
        hash.Add ("2xCash", hasDoubleCashIAP.ToString ());
        hash.Add ("premium", hasPremiumIAP.ToString ());

        hash.Add ("fbliked", isFacebookLiked.ToString ());
        hash.Add ("isRated", isRated.ToString());

        hash.Add ("playCount", playCount.ToString ());
        hash.Add ("Liv", Lives.ToString());
        hash.Add ("tSens", tiltSensitivity.ToString());

        hash.Add ("missionLevel", missionLevel.ToString ());
        // The first three mission parameters from MissionSystem are saved with the user data.
        hash.Add ("missionParam0", MissionSystem.missionParams [0].ToString ());
        hash.Add ("missionParam1", MissionSystem.missionParams [1].ToString ());
        hash.Add ("missionParam2", MissionSystem.missionParams [2].ToString ());

        return hash;
    }

    public static void FromHashtable(Hashtable data)
    {
        Lives = USER_MAX_LIVES;
        // A null table, meaning no save or JSON that did not decode to an object, is replaced by
        // an empty one so every field below takes its default.
        if (data == null) {
            Debug.Log ("Data is null");
            data = new Hashtable ();
        }

        // Each key falls back to a default when missing; a value that is present but malformed
        // makes Parse throw.
        Lives = data ["Liv"] != null ? int.Parse (data ["Liv"].ToString ()) : USER_MAX_LIVES;

        // A missing cash entry defaults to 1000, not DEFAULT_CASH.
        cash = data ["cash"] != null ? int.Parse (data ["cash"].ToString ()) : 1000;
        bestScoreOneWay = data ["bestScore"] != null ? int.Parse (data ["bestScore"].ToString ()) : 0;
        bestScoreTwoWay = data ["bestScore2"] != null ? int.Parse (data ["bestScore2"].ToString ()) : 0;
        bestScorePoliceChase = data ["bestScore3"] != null ? int.Parse (data ["bestScore3"].ToString ()) : 0;
        bestDistanceOneWay = data ["bestDistance"] != null ? int.Parse (data ["bestDistance"].ToString ()) : 0;
        bestDistanceTwoWay = data ["bestDistance2"] != null ? int.Parse (data ["bestDistance2"].ToString ()) : 0;
        bestDistancePoliceChase = data ["bestDistance3"] != null ? int.Parse (data ["bestDistance3"].ToString ()) : 0;
        selectedBike = data ["selectedBike"] != null ? int.Parse (data ["selectedBike"].ToString ()) : 0;
        GameMode = (eGameMode) (data["gameMode"] != null ? int.Parse (data ["gameMode"].ToString ()) : 0);
        tiltSensitivity = data ["tSens"] != null ? float.Parse (data ["tSens"].ToString ()) : 0.5f;

        ArrayList tmpOwnedBikes = data ["ownedBikes"] as ArrayList;
        // Lists are rebuilt rather than appended to, so reloading does not duplicate entries.
        ownedBikes = new List<int> ();
        if (tmpOwnedBikes != null) {
            foreach (object o in  tmpOwnedBikes) {
                ownedBikes.Add (int.Parse (o.ToString ()));
            }
        }

        ArrayList tmpOwnedLevels = data ["ownedLevels"] as ArrayList;
        ownedLevels = new List<eLevel> ();
        if (tmpOwnedLevels != null) {
            foreach (object o in  tmpOwnedLevels) {
                ownedLevels.Add ((eLevel)int.Parse (o.ToString ()));
            }
        }

        // A missing control type defaults to value 1 and a missing helmet entry to true, unlike
        // the field initializers.
        controlType = (eControlType)(data ["controlType"] != null ? int.Parse (data ["controlType"].ToString ()) : 1);

        soundEnabled = data ["sound"] != null ? bool.Parse (data ["sound"].ToString ()) : true;
        shadows = data ["shadows"] != null ? bool.Parse (data ["shadows"].ToString ()) : false;
        helmet = data ["helmet"] != null ? bool.Parse(data["helmet"].ToString()) : true;
        postfx = data ["postfx"] != null ? bool.Parse (data ["postfx"].ToString ()) : false;
        musicEnabled = data ["music"] != null ? bool.Parse (data ["music"].ToString ()) : true;

        hasNoAdsIAP = data ["noAds"] != null ? bool.Parse (data ["noAds"].ToString ()) : false;
        hasDoubleCashIAP = data ["2xCash"] != null ? bool.Parse (data ["2xCash"].ToString ()) : false;
        hasPremiumIAP = data ["premium"] != null ? bool.Parse (data ["premium"].ToString ()) : false;

        isFacebookLiked = data ["fbliked"] != null ? bool.Parse (data ["fbliked"].ToString ()) : false;
        isRated = data ["isRated"] != null ? bool.Parse (data ["isRated"].ToString ()) : false;
        playCount = data ["playCount"] != null ? int.Parse (data ["playCount"].ToString ()) : 0;

        missionLevel = data ["missionLevel"] != null ? int.Parse (data ["missionLevel"].ToString ()) : 0;
        MissionSystem.missionParams [0] = data ["missionParam0"] != null ? float.Parse (data ["missionParam0"].ToString ()) : 0;
        MissionSystem.missionParams [1] = data ["missionParam1"] != null ? float.Parse (data ["missionParam1"].ToString ()) : 0;
        MissionSystem.missionParams [2] = data ["missionParam2"] != null ? float.Parse (data ["missionParam2"].ToString ()) : 0;

        // Applies the no-ads purchase to the ad plugin when the plugin exists at load time.
        if (hasNoAdsIAP && PluginManager.ads != null) {
            PluginManager.ads.AdsEnabled = false;
        }
    }

    /// <summary>
    /// Version-1 saves packed each bike as id * 10 + level and priced bikes from a fixed table
    /// keyed by id; ids not listed add no cost.
    /// </summary>
    private static int SumMoneyFromVersion1(string sdata) {
        int scoreMoney = 0;
        Hashtable data = MiniJSON.JsonDecode (sdata) as Hashtable;

        scoreMoney += data ["cash"] != null ? int.Parse (data ["cash"].ToString ()) : 0;

        ArrayList tmpOwnedBikes = data ["ownedBikes"] as ArrayList;
        List<int> ownedBikes = new List<int> ();
        if (tmpOwnedBikes != null) {
            foreach (object o in  tmpOwnedBikes) {
                ownedBikes.Add (int.Parse (o.ToString ()));
            }
        }

        foreach (int item in ownedBikes) {
            int id = 0; 
            int lvl = 0;

            // Example: entry 23 is id 2 at level 3, worth 35000 plus upgrades 900, 3000 and 6000
            // from GetUpgradePrice(int, int), 44900 in total.
            id = item / 10;
            lvl = item % 10;

            int cost = 0;
            switch (id)
            {
                case 0:
                    cost = 10000;
                    break;
                case 1:
                    cost = 25000;
                    break;
                case 2:
                    cost = 35000;
                    break;
                case 3:
                    cost = 40000;
                    break;
                case 4:
                    cost = 60000;
                    break;
                case 5:
                    cost = 90000;
                    break;
                case 6:
                    cost = 125000;
                    break;
            }

            scoreMoney += cost;
            // Adds the price of every upgrade level from 1 up to the owned level.
            for (int i = 1; i <= lvl; i++) {
                scoreMoney += GetUpgradePrice (cost, i);
            }
        }

        return scoreMoney;
    }

    public static void LoadData()
    {
        int cashToGive = 0;
        // A missing VERSION key reads as 1, so any save that has data but no key is handled as a
        // version-1 save.
        int version1Flag = PlayerPrefs.GetInt ("VERSION", 1);

        string sDataRaw = PlayerPrefs.GetString ("PlayerData", string.Empty);
        // Migration: the old data is converted to cash plus a flat 50000, all prefs are cleared
        // and the data string is emptied so the load below starts from defaults.
        if (sDataRaw != string.Empty && version1Flag == 1) {
            IsPlayerFromVersion1 = true;
            cashToGive = SumMoneyFromVersion1 (sDataRaw) + 50000;
            sDataRaw = string.Empty;
            PlayerPrefs.DeleteAll ();
            PlayerPrefs.SetInt ("VERSION", VERSION);

            Debug.Log ("RESET SAVEDATA VERSION");
        }

        FromHashtable (MiniJSON.JsonDecode (sDataRaw) as Hashtable);
        // A missing RET key means the timer ends now, so no countdown is pending.
        rechargeEndTime = new DateTime(long.Parse(PlayerPrefs.GetString("RET", DateTime.Now.Ticks.ToString())));
        // Called last so the payout is added after FromHashtable has set cash; it also saves,
        // which stores the new VERSION.
        EarnCash (cashToGive);
    }

    public static void SaveData()
    {
        // Every call rewrites the full JSON data, the recharge time and the version, then flushes
        // PlayerPrefs to storage.
        PlayerPrefs.SetString ("PlayerData",MiniJSON.JsonEncode(ToHashtable()));
        PlayerPrefs.SetString ("RET", rechargeEndTime.Ticks + string.Empty);
        Debug.Log ("SET TIME - " + rechargeEndTime.Ticks);
        PlayerPrefs.SetInt ("VERSION", VERSION);
        PlayerPrefs.Save ();
    }

    // TIME & LIVES
    public static double GetRechargeCountdown() {
        // Seconds until the next life; zero or negative once rechargeEndTime has passed.
        return (rechargeEndTime - System.DateTime.Now).TotalSeconds;
    }

    public static bool ConsumeLives(int amount) {
        // Premium users never spend lives.
        if (HasPremiumIAP) {
            return true;
        }
        if (Lives <= 0) {
            return false;
        }
        // The timer only starts when lives drop from full; below full, the running timer keeps its
        // end time.
        if (Lives == USER_MAX_LIVES) {
            rechargeEndTime = System.DateTime.Now.AddSeconds (LIVES_RECHARGE_TIME);
        }
        Lives -= amount;
        SaveData ();
        return true;
    }

    public static void UpdateLives() {
        if (HasPremiumIAP) {
            return;
        }

        Lives = Math.Min (Lives, USER_MAX_LIVES);
        // Clamps lives that were added above the cap, then credits any lives earned since the
        // timer ended.
        if (Lives < USER_MAX_LIVES && GetRechargeCountdown () <= 0) {
            RecalculateLives ();
        }
    }

    public static int GetRechargeLivesPrice(int level) {
        List<int> PRICE_TABLE = new List<int> (new int[] {
            100, 200, 350, 500, 750, 1000, 1250, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000,
            5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000, 5000
        }) ;
        // Price depends on mission level, and any level past the end of the table uses the last
        // entry; level must not be negative.
        return PRICE_TABLE [Mathf.Min (level, PRICE_TABLE.Count - 1)];
    }

    public static void FullRechargeLives() {
        Lives = USER_MAX_LIVES;
        // Setting the end time to now leaves no pending countdown; ConsumeLives starts a fresh one
        // on the next use.
        rechargeEndTime = System.DateTime.Now;
        SaveData ();
    }

    public static bool PurchaseRechargeLives() {
        // Like FullRechargeLives, but paid with cash at the price for the current mission level.
        int price = GetRechargeLivesPrice (MissionLevel);
        if (cash < price) {
            return false;
        }
        cash -= price;
        Lives = USER_MAX_LIVES;
        rechargeEndTime = System.DateTime.Now;
        SaveData ();
        return true;
    }

    public static void AddLives(int count) {
        // No cap is applied here; UpdateLives later clamps Lives to USER_MAX_LIVES.
        Lives += count;
        SaveData ();
    }

    public static void RecalculateLives() {
        // Each pass adds one life and moves the end time forward one recharge period from its old
        // value, so time spent away counts. Example: 3 lives with the end time 700 s past gives 4
        // lives at -400 s, 5 at -100 s, then 6 at +200 s, where the loop stops at the cap.
        while (GetRechargeCountdown() <= 0 && Lives < USER_MAX_LIVES) {
            Lives++;
            rechargeEndTime = rechargeEndTime.AddSeconds (LIVES_RECHARGE_TIME);
            SaveData ();
        }
    }
}
