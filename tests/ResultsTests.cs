/*
 * Tests what follows a run: the revive offer, the results screen and its payouts, leaderboards,
 * achievements, prompts, purchases, ads, notifications and audio. Each test starts from
 * Play.NewPlayer or Play.Veteran and drives frames through Play. It then reads the plugin managers
 * that NewPlayer recreates, such as PluginManager.social.scores or iap.purchasesRequested. Most
 * runs end in ToResults, and cash checks take 1000 as a fresh veteran's balance.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultsTests
{
	static GUI2D Gui { get { return GUI2D.Instance; } }

	static int MaxCombo { get { return PluginManager.social.scores[eLeaderboard.MaxCombo]; } }

	static string L(string key)
	{
		return Localization.Localize(key);
	}

	static void Ride()
	{
		Play.LoadLevel();
		Play.Seconds(5);
	}

	static void Crash()
	{
		Play.LeaveRoad();
		Play.Seconds(1.5f);
	}

	static ResultsGUI ToResults()
	{
		Play.LeaveRoad();
		// Polls up to 900 frames (15 s) until the results screen exists and is shown; the assert
		// fails a run that never gets there.
		for (int i = 0; i < 900 && (Play.Results == null || !Play.Results.isShown); i++)
			Scenes.Frame();
		Assert.True(Play.Results.isShown);
		return Play.Results;
	}

	static ResultsGUI Run()
	{
		Play.Veteran(3, 20);
		Ride();
		return ToResults();
	}

	static void Menu()
	{
		Play.NewPlayer();
		Application.LoadLevel(1);
		Scenes.Frame();
	}

	static bool Playing(bool music)
	{
		// With true, only playing clips whose name starts with Sounds/Music count; with false,
		// every other playing clip counts.
		return ((AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource))).Any(s => s.isPlaying && s.clip != null && s.clip.name.StartsWith("Sounds/Music") == music);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ReviveRestartsWhereItCrashedOnce(bool video)
	{
		Play.Veteran(3, 20);
		PluginManager.ads.isVideoAvailable = video;
		Ride();
		// Crash position; after the revive, the bike must be back at x = 0 and no more than 2
		// units ahead of it.
		float z = Play.Bike.transform.position.z;
		Crash();
		if (!video)
			Assert.Equal("$500", Play.Hud.txt_reviveCash.text);

		Play.Tap(video ? Play.Hud.btnReviveVideo : Play.Hud.btnReviveCash);

		Assert.Equal(HUD.eState.play, Play.Hud.hudState);
		Assert.Equal(0, Play.Bike.transform.position.x);
		Assert.InRange(Play.Bike.transform.position.z, z, z + 2);
		// A cash revive costs 500 of the starting 1000; a video revive costs nothing.
		Assert.Equal(video ? 1000 : 500, User.Cash);
		Play.Seconds(6);
		Assert.True(Play.Bike.transform.position.z > z + 20);
		Assert.Null(Play.Results);
		// A second crash in the same run skips the offer and goes straight to the results, so
		// there is one revive per run.
		Crash();
		Assert.True(Play.Results.isShown);
	}

	/// <summary>
	/// Rows: 4 plays with a video ready offer a video revive, and 20 plays without one offer a cash
	/// revive. The same after SkipMission(501) offers nothing, and 3 plays offer nothing even with
	/// a video.
	/// </summary>
	[Theory]
	[InlineData(4, true, 0, HUD.eState.reviveForVideo)]
	[InlineData(20, false, 0, HUD.eState.reviveForCash)]
	[InlineData(20, false, 501, HUD.eState.none)]
	[InlineData(3, true, 0, HUD.eState.none)]
	public void ReviveOfferCountsDownToResults(int plays, bool video, int spend, HUD.eState offer)
	{
		Play.Veteran(3, plays);
		PluginManager.ads.isVideoAvailable = video;
		User.SkipMission(spend);
		Ride();
		Crash();

		if (offer != HUD.eState.none)
		{
			HUD hud = Play.Hud;
			Assert.Equal(offer, hud.hudState);
			Play.Seconds(2);
			Assert.Null(Play.Results);
			// Tapping the background declines the offer; the results follow within 30 frames and
			// the run counts as not revived.
			Play.Tap(video ? hud.btnReviveBackgroundVideo : hud.btnReviveBackgroundCash);
			Play.Seconds(0.5f);
		}
		Assert.True(Play.Results.isShown);
		Assert.False(GameLogic.wasRevived);
	}

	[Theory]
	[InlineData(eBike.Scooter, false, 0, 1f)]
	[InlineData(eBike.KiwiNinja, true, 3, 1.2f)]
	public void ResultsShowTheRunAndPayItsCash(eBike bike, bool doubled, int nearMisses, float bonus)
	{
		Play.Veteran(3, 20);
		User.SelectedBike = (int)bike;
		User.HasDoubleCashIAP = doubled;
		Ride();
		Play.NearMisses(nearMisses);
		var r = ToResults();
		var d = GameLogic.Instance.resultData;

		Assert.Equal(Util.FormatCash(d.score), r.txt_score.text);
		Assert.Equal((d.distance / 1000f).ToString("F1") + " km", r.txt_distance.text);
		// Payout is round(score × 0.012) plus 20 per max combo, times the bike bonus, rounded,
		// then doubled with the IAP. For score 10000, combo 3 and bonus 1.2: (120 + 60) × 1.2 =
		// 216, doubled 432.
		Func<int, int> cash = score => Mathf.RoundToInt((Mathf.RoundToInt(score * 0.012f) + MaxCombo * 20) * bonus) * (doubled ? 2 : 1);
		// Either score or score + 1 is accepted, which allows one point of rounding in the score
		// the payout uses.
		Assert.Contains(d.cash, new[] { cash(d.score), cash(d.score + 1) });
		Assert.Equal("$" + Util.FormatCash(d.cash), r.txt_cash.text);
		Assert.Equal(1000 + d.cash, User.Cash);
	}

	[Theory]
	[InlineData(eGameMode.OneWay, eLeaderboard.OneWayScore, 0)]
	[InlineData(eGameMode.TwoWay, eLeaderboard.TwoWayScore, 0)]
	[InlineData(eGameMode.PoliceChase, eLeaderboard.PoliceScore, 0)]
	[InlineData(eGameMode.TwoWay, eLeaderboard.TwoWayScore, 50000)]
	public void LeaderboardsAndBestsByMode(eGameMode mode, eLeaderboard board, int best)
	{
		Play.Veteran(8, 20);
		User.GameMode = mode;
		User.SetBestScore(best);
		User.SetBestDistance(best);
		Ride();
		var r = ToResults();
		var d = GameLogic.Instance.resultData;
		var boards = PluginManager.social.scores;

		// Below PoliceLevel in enum order, only the played mode's score board and the board after
		// it are reported; the board after it gets the distance.
		Assert.Equal(new[] { board, board + 1 }, boards.Keys.Where(k => k < eLeaderboard.PoliceLevel).OrderBy(k => k));
		Assert.Equal(d.score, boards[board]);
		Assert.Equal(d.distance, boards[board + 1]);
		Assert.Equal(Math.Max(best, d.score), User.BestScore);
		// With zero bests both new-best markers show; with a 50000 best they must not both show.
		Assert.Equal(best == 0, r.go_best_score.activeSelf && r.go_best_distance.activeSelf);
	}

	[Theory]
	[InlineData(8)]
	[InlineData(16)]
	[InlineData(32)]
	public void AchievementsByScoreAndCombo(int nearMisses)
	{
		Play.Veteran(3, 20);
		Ride();
		Play.NearMisses(nearMisses);
		Play.Seconds(5.5f);
		ToResults();
		int score = GameLogic.Instance.resultData.score;

		// A combo of n near misses pays 100 × n², so 8 near misses give at least 6400.
		Assert.InRange(score, nearMisses * nearMisses * 100, int.MaxValue);
		// Thresholds ascend, so those reached form a prefix and the index maps them to consecutive
		// achievements from Reach1000Score and Combo3. For example, score 30000 with max combo 8
		// expects the first two of each.
		var expected = new[] { 5000, 25000, 100000 }.Where(t => score >= t).Select((t, i) => eAchievement.Reach1000Score + i)
			.Concat(new[] { 3, 5, 10 }.Where(t => MaxCombo >= t).Select((t, i) => eAchievement.Combo3 + i));
		Assert.Equal(expected, PluginManager.social.achievements.Keys.OrderBy(a => a));
	}

	[Theory]
	[InlineData(6, false, "POPUP_rate", null)]
	[InlineData(16, true, null, null)]
	[InlineData(10, false, "POPUP_remove_ads", eIAP.NoAds_NC)]
	[InlineData(14, false, "POPUP_double_cash", eIAP.DoubleCash_NC)]
	[InlineData(12, false, null, null)]
	public void PromptsByPlayCount(int plays, bool rated, string prompt, eIAP? iap)
	{
		Play.Veteran(3, plays);
		User.IsRated = rated;
		Ride();
		ToResults();
		// Rows: 6 unrated plays ask for a rating, 10 offer ad removal and 14 offer double cash. 12
		// plays, and a rated player at 16, get no prompt.
		Assert.Equal(prompt != null, Gui.goYesNo.activeSelf);

		// Yes is tapped even when no prompt is open, and must then request nothing and change
		// nothing.
		Play.Tap(Gui.btn_yes);

		Assert.Equal(iap.HasValue ? new[] { iap.Value } : new eIAP[0], PluginManager.iap.purchasesRequested);
		Assert.Equal(rated || prompt == "POPUP_rate", User.IsRated);
		Assert.Equal(prompt == "POPUP_rate" ? 1 : 0, PluginManager.core.reviewRequests);
	}

	[Theory]
	[InlineData(0, "MISSIONLEVEL_new_bike")]
	[InlineData(5000, "MISSIONLEVEL_new_bike_buy")]
	public void NewBikePopupOnce(int extra, string text)
	{
		Play.Veteran(3, 20);
		User.EarnCash(extra);
		Ride();
		var r = ToResults();

		Assert.True(Gui.goNewBike.activeSelf);
		Assert.Equal("Cherokee B2", Gui.txt_newBikeName.text);
		Assert.Equal(L(text), Gui.txt_newBike.text);
		Play.Tap(Gui.btn_newBikeOk);
		Play.Tap(r.btn_play);
		Play.Seconds(5);
		ToResults();
		// After the next run the same popup text must not come back.
		Assert.False(Gui.goNewBike.activeSelf && Gui.txt_newBike.text == L(text));
	}

	[Fact]
	public void FullscreenAdsFromTheFourthPlay()
	{
		Play.Veteran(3, 1);
		// Unlocks every bike by setting UnlockedBike plus each enum name, such as
		// UnlockedBikeScooter, to 1.
		foreach (eBike b in Enum.GetValues(typeof(eBike)))
			PlayerPrefs.SetInt("UnlockedBike" + b, 1);
		int[] ads = new int[4];
		Ride();
		for (int i = 0; i < 4; i++)
		{
			if (i > 0)
			{
				Play.Tap(Play.Results.btn_play);
				Play.Seconds(5);
			}
			ToResults();
			ads[i] = PluginManager.ads.fullscreenAdsShown;
		}

		// Cumulative fullscreen ads after each of four results: none for the first two, then one
		// more each time.
		Assert.Equal(new[] { 0, 0, 1, 2 }, ads);
	}

	[Fact]
	public void PlayAgainAfterFirstRunsTutorial()
	{
		Play.Veteran(3, 0);
		Play.LoadLevel();
		Play.Tap(Play.Hud.btn_selectControl);
		Play.Seconds(5);
		var r = ToResults();
		Assert.False(r.bikeUpgradeTutorial.activeSelf);

		// The first Play tap opens the bike upgrade tutorial instead of starting. Only after its
		// button is tapped does Play leave the results, and PlayCount becomes 2.
		Play.Tap(r.btn_play);
		Assert.True(r.bikeUpgradeTutorial.activeSelf);
		Play.Tap(r.btnBikeUpgradeTutorial);
		Play.Tap(r.btn_play);
		Play.Frames(1);

		Assert.Null(Play.Results);
		Assert.Equal(2, User.PlayCount);
	}

	[Fact]
	public void GarageButtonLoadsTheMenu()
	{
		Play.Tap(Run().btn_back);
		Play.Frames(2);

		Assert.Equal(1, Application.loadedLevel);
		Assert.Null(BikeController.Instance);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DoubleCashVideoPaysAgainOnce(bool video)
	{
		Play.Veteran(3, 20);
		Ride();
		Play.NearMisses(3);
		var r = ToResults();
		int cash = GameLogic.Instance.resultData.cash, before = User.Cash;
		PluginManager.ads.isVideoAvailable = video;

		Play.Tap(r.btn_doubleCash);
		// Without a video the tap opens the no-video popup and pays nothing; either way the OK tap
		// below runs, and the button is hidden afterwards.
		Assert.Equal(!video, Gui.goPopup.activeSelf && Gui.txt_popup.text == L("POPUP_novideoad"));
		Play.Tap(Gui.btn_popupOk);

		Assert.Equal(before + (video ? cash : 0), User.Cash);
		// A watched video adds the run's cash once more, and the label shows twice the first
		// amount.
		Assert.Equal("$" + Util.FormatCash(video ? cash * 2 : cash), r.txt_cash.text);
		Assert.False(r.btn_doubleCash.gameObject.activeSelf);
	}

	[Fact]
	public void DoubleCashPurchaseUnpaid()
	{
		Play.Tap(Run().btn_doubleCashIAP);

		// Tapping only requests the purchase; double cash stays off because no purchase success
		// arrives.
		Assert.Equal(new[] { eIAP.DoubleCash_NC }, PluginManager.iap.purchasesRequested);
		Assert.False(User.HasDoubleCashIAP);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FacebookLikePaysOnceOnline(bool online)
	{
		var r = Run();
		int before = User.Cash;
		if (!online)
			Application.internetReachability = NetworkReachability.NotReachable;

		// Tapped twice: online, the like pays 3000 and opens one link only once; offline it opens
		// a popup and pays nothing.
		Play.Tap(r.btn_facebook);
		Play.Tap(r.btn_facebook);

		Assert.Equal(online ? before + 3000 : before, User.Cash);
		Assert.Equal(online ? 1 : 0, Application.openedURLs.Count);
		Assert.Equal(!online, Gui.goPopup.activeSelf);
	}

	[Theory]
	[InlineData(eUpgrade.speed, 100, 0)]
	[InlineData(eUpgrade.handling, 100, 0)]
	[InlineData(eUpgrade.brake, 100, 0)]
	[InlineData(eUpgrade.speed, 0, 0)]
	[InlineData(eUpgrade.brake, 0, 0)]
	[InlineData(eUpgrade.speed, 100000, 3)]
	public void UpgradeLevelsUpOrOffersShop(eUpgrade u, int extra, int owned)
	{
		Play.Veteran(3, 20);
		User.PurchaseBike(eBike.Scooter);
		User.EarnCash(extra);
		for (int i = 1; i <= owned; i++)
			User.PurchaseUpgrade(eBike.Scooter, i, u);
		Ride();
		var g = ToResults().bikeUpgradeGUI;
		// Picks the button, and below it the label, by the upgrade's enum value used as an index
		// into Speed, Handling, Fuel.
		var button = new[] { g.btn_upgradeBike_Speed, g.btn_upgradeBike_Handling, g.btn_upgradeBike_Fuel }[(int)u];
		// Rows with extra cash expect one level bought; rows without it expect the
		// not-enough-money popup and no change.
		int before = User.Cash, level = extra > 0 ? owned + 1 : owned;

		Play.Tap(button);

		Assert.Equal(level, User.GetBikeLevel(eBike.Scooter, u));
		Assert.Equal(before - (level - owned) * User.GetUpgradePrice(eBike.Scooter, owned + 1), User.Cash);
		// Level 4 is the cap: the label shows MAX and the button hides; below the cap the label
		// shows the next level's price. The 100000 row starts with 3 owned and reaches the cap.
		Assert.Equal(level < 4 ? "$" + Util.FormatCash(User.GetUpgradePrice(eBike.Scooter, level + 1)) : "MAX", new[] { g.txt_upgradeBike_Speed, g.txt_upgradeBike_Handling, g.txt_upgradeBike_Fuel }[(int)u].text);
		Assert.Equal(level < 4, button.gameObject.activeSelf);
		Assert.Equal(level == 0, Gui.goYesNo.activeSelf && Gui.txt_yesNo.text == L("POPUP_not_enough_money"));
		Play.LoadLevel();
		Play.Seconds(1);
		Assert.NotNull(Play.Hud);
	}

	[Theory]
	[InlineData(eIAP.DoubleCash_NC, "SHOP_double_cash_earned")]
	[InlineData(eIAP.NoAds_NC, "SHOP_no_ads_earned")]
	[InlineData(eIAP.Premium_NC, "SHOP_premium_earned")]
	public void PurchaseGrantsWithPopupOnce(eIAP iap, string text)
	{
		Menu();

		PluginManager.iap.OnPurchaseSuccess(iap);
		Assert.Equal(L(text), Gui.txt_popup.text);
		Play.Tap(Gui.btn_popupOk);
		PluginManager.iap.OnPurchaseSuccess(iap);
		Assert.False(Gui.goPopup.activeSelf);

		// Premium grants both double cash and no ads; after using 3 lives a premium player has 6
		// left, the others 3.
		Assert.Equal(iap != eIAP.NoAds_NC, User.HasDoubleCashIAP);
		Assert.Equal(iap != eIAP.DoubleCash_NC, User.HasNoAdsIAP && !PluginManager.ads.AdsEnabled);
		User.ConsumeLives(3);
		Assert.Equal(iap == eIAP.Premium_NC ? 6 : 3, User.Lives);
		Assert.Empty(PluginManager.iap.consumedProducts);
	}

	[Theory]
	[InlineData(eIAP.IapPack0_C, 10000)]
	[InlineData(eIAP.IapPack1_C, 30000)]
	[InlineData(eIAP.IapPack2_C, 75000)]
	[InlineData(eIAP.IapPack3_C, 200000)]
	public void CashPackPaidOnceAfterSceneChanges(eIAP pack, int value)
	{
		Menu();
		// The purchase arrives after the scene changed from menu to ride, and must still pay once
		// and consume the product.
		Play.LoadLevel();

		PluginManager.iap.OnPurchaseSuccess(pack);

		Assert.Equal(1000 + value, User.Cash);
		Assert.Equal(new[] { pack }, PluginManager.iap.consumedProducts);
		Assert.Equal(string.Format(L("SHOP_money_earned"), Util.FormatCash(value)), Gui.txt_popup.text);
	}

	[Fact]
	public void VideoAndShareCallbacksRunOnce()
	{
		Menu();
		int video = 0, shared = 0, failed = 0;

		Game.LastVideoAction = () => video++;
		// The video action runs on the first show and is then dropped, so the second show calls
		// nothing; a cancel drops the newly set action as well.
		PluginManager.ads.ShowVideoAd();
		PluginManager.ads.ShowVideoAd();
		Game.LastVideoAction = () => video++;
		PluginManager.ads.OnVideoCancelled();
		PluginManager.ads.ShowVideoAd();
		Assert.Equal(1, video);

		Game.LastShareAction = a => shared++;
		Game.LastShareFailedAction = (a, m) => failed++;
		PluginManager.social.OnShared(eSocialAdapter.Facebook);
		PluginManager.social.OnShareFailed(eSocialAdapter.Facebook, "");
		Game.LastShareFailedAction = (a, m) => failed++;
		PluginManager.social.OnShareFailed(eSocialAdapter.Facebook, "");
		PluginManager.social.OnShareFailed(eSocialAdapter.Facebook, "");
		// For these counts, only one of the three failure reports may reach a callback.
		Assert.Equal(1, shared);
		Assert.Equal(1, failed);
	}

	[Theory]
	[InlineData(3, false, 900)]
	[InlineData(0, false, 0)]
	[InlineData(3, true, 0)]
	public void PauseSavesAndSchedulesNotifications(int livesUsed, bool premium, int recharge)
	{
		Menu();
		User.ConsumeLives(livesUsed);
		User.HasPremiumIAP = premium;
		User.SelectedBike = 2;

		UnityHost.Broadcast("OnApplicationPause", true);

		var n = PluginManager.core.notifications;
		// Expected delays in seconds: a 900 lives recharge only when lives were used without
		// premium, then one day and three days. The last one falls within the hour before seven
		// days.
		Assert.Equal(new[] { recharge, 86400, 259200 }.Where(t => t > 0), n.Take(n.Count - 1).Select(p => (int)Math.Round(p.Key)));
		Assert.InRange(n.Last().Key, 7 * 86400 - 3600, 7 * 86400);
		User.SelectedBike = 0;
		// Reloading after the pause must restore bike 2, so pausing saved the data.
		User.LoadData();
		Assert.Equal(2, User.SelectedBike);
		UnityHost.Broadcast("OnApplicationPause", false);
		Assert.Empty(n);
	}

	[Theory]
	[InlineData(null, "http:")]
	[InlineData("com.other.app", "http:")]
	[InlineData("com.facebook.katana", "fb:")]
	[InlineData("com.facebook.katana", "http:", RuntimePlatform.IPhonePlayer)]
	public void FacebookPageOpensAppWhenInstalled(string installed, string url, RuntimePlatform platform = RuntimePlatform.Android)
	{
		Menu();
		Application.platform = platform;
		if (installed != null)
			AndroidJavaObject.installedPackages.Add(installed);

		// Only an installed Facebook app package on Android gives the fb: scheme; another package,
		// or the iPhone platform, gives an http link.
		Game.Instance.OpenFacebookPage();

		Assert.StartsWith(url, Application.openedURLs.Single());
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void SoundAndMusicSettings(bool sound, bool music)
	{
		Play.Veteran(3, 20);
		Application.LoadLevel(1);
		User.IsIpodMusicPlaying = false;
		User.SoundEnabled = sound;
		User.MusicEnabled = music;
		Ride();
		Play.LeaveRoad();

		Assert.Equal(music, Playing(true));
		Assert.Equal(sound, Playing(false));
	}

	[Fact]
	public void OtherAppsMusicStopsOursLowersVolume()
	{
		Menu();
		Assert.True(Playing(true));

		Game.Instance.gameObject.SendMessage("OnIpodMusicChecked", true);
		Assert.False(Playing(true));
		// Music from another app stops ours and halves the listener volume; when it ends, both
		// come back.
		Assert.Equal(0.5f, AudioListener.volume);

		Game.Instance.gameObject.SendMessage("OnIpodMusicChecked", false);
		Assert.True(Playing(true));
		Assert.Equal(1f, AudioListener.volume);
	}
}
