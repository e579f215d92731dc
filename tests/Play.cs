/*
 * Resets the static game state to a known player and steps the simulated scenes frame by frame
 * through Scenes.Frame. NewPlayer or Veteran runs first, then LoadLevel, Frames, Seconds and Tap
 * drive the game. Hud, Results and Bike look the live objects up on every read, so each may be
 * null. Because this state is static, the assembly attribute turns off parallel test runs.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	static Play()
	{
		Scenes.Register();
	}

	public static void NewPlayer()
	{
		UnityHost.Reset();
		PluginManager.ads = new AdsManager();
		PluginManager.iap = new IAPManager();
		PluginManager.social = new SocialManager();
		PluginManager.analytics = new AnalyticsManager();
		PluginManager.core = new CoreManager();
		Application.openedURLs.Clear();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.platform = RuntimePlatform.Android;
		AndroidJavaObject.installedPackages.Clear();
		User.IsPlayerFromVersion1 = false;
		User.LoadData();
		// Assigned after User.LoadData, so this value replaces whatever was loaded.
		User.CameraMode = 0;
		Game.LastVideoAction = null;
		Game.LastShareAction = null;
		Game.LastShareFailedAction = null;
		GameLogic.wasRevived = false;
		GameLogic.PossibleAdCount = 0;
		ResultsGUI.adcount = 0;
		ResultsGUI.isCashDoubled = false;
		HUD.needCounter = true;
	}

	public static void Veteran(int missionLevel = 3, int playCount = 10)
	{
		NewPlayer();
		User.MissionLevel = missionLevel;
		User.PlayCount = playCount;
		// Marks both tutorial keys as saved; the RideTests tutorial test checks the same keys.
		PlayerPrefs.SetInt("TUT1", 1);
		PlayerPrefs.SetInt("TUT2", 1);
	}

	public static void LoadLevel()
	{
		Application.LoadLevel(2);
		Scenes.Frame();
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Scenes.Frame();
	}

	public static void Seconds(float s)
	{
		// Sixty frames per second of game time, truncated: 1.5 gives 90 frames, 5.5 gives 330.
		Frames((int)(s * 60));
	}

	public static void Tap(Transform button)
	{
		GUI2D.Instance.tappedObject = button;
		Scenes.Frame();
	}

	public static HUD Hud
	{
		get { return GUI2D.Instance.GetHUD(); }
	}

	public static ResultsGUI Results
	{
		get { return Object.FindObjectOfType<ResultsGUI>(); }
	}

	public static BikeController Bike
	{
		get { return BikeController.Instance; }
	}

	public static void NearMisses(int n)
	{
		// Waits up to 900 frames for the bike to pass 80% of its top speed before reporting the
		// near misses.
		for (int i = 0; i < 900 && Bike.currentSpeed <= Bike.maxSpeed * 0.8f; i++)
			Scenes.Frame();
		for (int i = 0; i < n; i++)
			GameLogic.Instance.OnNearMiss(eCarType.taxi, eCarColor.red);
	}

	public static void LeaveRoad()
	{
		// Moving the bike to x = 10 at its current z takes it off the road; the tests crash this
		// way.
		Bike.transform.position = new Vector3(10, 0, Bike.transform.position.z);
		Scenes.Frame();
	}
}
