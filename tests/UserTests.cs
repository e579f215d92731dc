/*
 * Exercises the static User profile through the Play test helpers. Most tests start from
 * Play.NewPlayer or Play.Veteran and then change settings, cash, bikes, lives or best scores. Many
 * then call User.LoadData to check that the change survives a reload. PlayerPrefs is written
 * directly where a test needs a stored state, such as an old-format save or a past RET time.
 * Prices and rewards are asserted as fixed numbers, so any change to them fails here.
 */
using System;
using UnityEngine;
using Xunit;

public class UserTests
{
	[Fact]
	public void SettingsSurviveSaveAndLoad()
	{
		Play.NewPlayer();
		User.SoundEnabled = false;
		User.MusicEnabled = false;
		User.ControlType = eControlType.TouchTwoSides;
		User.TiltSensitivity = 1.5f;
		User.Helmet = false;
		// LoadData reads the values back from storage, so the assertions below check what was
		// persisted rather than what was just assigned.
		User.LoadData();
		Assert.False(User.SoundEnabled || User.MusicEnabled || User.Helmet);
		Assert.Equal(eControlType.TouchTwoSides, User.ControlType);
		Assert.Equal(1f, User.TiltSensitivity);
		Assert.False(User.IsPlayerFromVersion1);
	}

	[Fact]
	public void Version1SaveIsPaidOutOnceWithBonus()
	{
		Play.NewPlayer();
		// DeleteAll clears everything NewPlayer stored, so only the hand-written old-format save
		// below exists.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString("PlayerData", "{\"cash\":\"700\",\"ownedBikes\":[\"0\",\"12\"]}");
		PlayerPrefs.SetInt("TUT1", 1);
		User.LoadData();
		Assert.True(User.IsPlayerFromVersion1);
		// The total is the 700 cash from the saved JSON plus fixed amounts, 89300 in all. The
		// bikes listed in the save are not carried over, and the TUT1 key is removed.
		Assert.Equal(1000 + 700 + 10000 + 25000 + 600 + 2000 + 50000, User.Cash);
		Assert.Equal(0, User.GetBikesOwned());
		Assert.False(PlayerPrefs.HasKey("TUT1"));
		// Clearing the flag and reloading must leave cash at 89300, so the old save is paid out
		// only once.
		User.IsPlayerFromVersion1 = false;
		User.LoadData();
		Assert.False(User.IsPlayerFromVersion1);
		Assert.Equal(89300, User.Cash);
	}

	[Fact]
	public void BikeCostsItsPriceOrTwiceEarly()
	{
		Play.NewPlayer();
		Assert.True(User.PurchaseBike(eBike.Scooter));
		Assert.True(User.IsBikeOwned(eBike.Scooter));
		User.EarnCash(4999);
		Assert.False(User.PurchaseBike(eBike.Crusier, true));
		User.EarnCash(1);
		Assert.True(User.PurchaseBike(eBike.Crusier, true));
		User.EarnCash(9000);
		Assert.False(User.PurchaseBike(eBike.Crusier));
		Assert.Equal(9000, User.Cash);
		Assert.Equal(2, User.GetBikesOwned());
	}

	[Fact]
	public void UpgradesArePricedAndKeptPerBike()
	{
		Play.NewPlayer();
		User.EarnCash(100000);
		// An upgrade on a bike that is not yet owned is refused even with ample cash.
		Assert.False(User.PurchaseUpgrade(eBike.Scooter, 1, eUpgrade.speed));
		User.PurchaseBike(eBike.Scooter);
		User.PurchaseBike(eBike.Speedster);
		int cash = User.Cash;
		Assert.True(User.PurchaseUpgrade(eBike.Scooter, 1, eUpgrade.speed));
		Assert.True(User.PurchaseUpgrade(eBike.Scooter, 3, eUpgrade.brake));
		Assert.True(User.PurchaseUpgrade(eBike.Speedster, 2, eUpgrade.handling));
		// Buying a level that is already held is refused. The cash check below totals the three
		// paid levels: 50 + 200 + 100.
		Assert.False(User.PurchaseUpgrade(eBike.Scooter, 1, eUpgrade.speed));
		Assert.Equal(cash - 50 - 200 - 100, User.Cash);
		// Upgrade prices depend on the bike as well as the level.
		Assert.Equal(25000, User.GetUpgradePrice(eBike.KiwiNinja, 4));
		// After the reload, levels are kept per bike and per upgrade kind, and untouched kinds
		// read 0.
		User.LoadData();
		Assert.Equal(1, User.GetBikeLevel(eBike.Scooter, eUpgrade.speed));
		Assert.Equal(3, User.GetBikeLevel(eBike.Scooter, eUpgrade.brake));
		Assert.Equal(0, User.GetBikeLevel(eBike.Scooter, eUpgrade.handling));
		Assert.Equal(2, User.GetBikeLevel(eBike.Speedster, eUpgrade.handling));
	}

	[Fact]
	public void PaymentsNeedEnoughCash()
	{
		Play.NewPlayer();
		// The revive fails at a balance that the skip later shows; with 499 extra it still fails,
		// and with 1 more it succeeds. Because the balance ends at 0 after the final 300, the
		// revive spent everything held at that moment.
		Assert.False(User.PurchaseLevel(eLevel.TropicalStorm));
		User.EarnCash(19000);
		Assert.True(User.PurchaseLevel(eLevel.TropicalStorm));
		Assert.True(User.IsLevelOwned(eLevel.TropicalStorm));
		Assert.False(User.PurchaseLevel(eLevel.TropicalStorm));
		User.EarnCash(499);
		// With ||, SkipMission runs only if the revive fails, so both must refuse this balance.
		Assert.False(User.ReviveForCash() || User.SkipMission(500));
		User.EarnCash(1);
		Assert.True(User.ReviveForCash());
		User.EarnCash(300);
		Assert.True(User.SkipMission(300));
		Assert.Equal(0, User.Cash);
	}

	[Theory]
	[InlineData(0, 200)]
	[InlineData(30, 2000)]
	public void RewardedVideoPaysByMissionLevel(int level, int reward)
	{
		// The reward rises from 200 at level 0 to 2000 at level 30.
		Play.Veteran(level);
		Assert.Equal(reward, User.GetRewardedVideoReward());
	}

	[Fact]
	public void LivesRechargeOneEveryFiveMinutes()
	{
		Play.NewPlayer();
		Assert.True(User.ConsumeLives(3));
		// Spending lives starts a 300-second countdown.
		Assert.InRange(User.GetRechargeCountdown(), 299, 300);
		// Backdating RET by 350 seconds covers one full 300-second period plus 50. That leaves
		// about 300 - 50 = 250 on the countdown after the reload and scene load.
		PlayerPrefs.SetString("RET", DateTime.Now.AddSeconds(-350).Ticks.ToString());
		User.LoadData();
		User.ConsumeLives(1);
		Application.LoadLevel(1);
		Play.Frames(1);
		Assert.Equal(4, User.Lives);
		Assert.InRange(User.GetRechargeCountdown(), 240, 250);
	}

	[Fact]
	public void LivesRunOutUnlessPremium()
	{
		Play.NewPlayer();
		User.ConsumeLives(6);
		Assert.False(User.ConsumeLives(1));
		User.AddLives(2);
		Assert.Equal(2, User.Lives);
		User.FullRechargeLives();
		Assert.Equal(6, User.Lives);
		// A full recharge leaves no countdown running, so it reads 0 or -1.
		Assert.InRange(User.GetRechargeCountdown(), -1, 0);
		User.HasPremiumIAP = true;
		// With premium, consuming succeeds without lowering lives.
		Assert.True(User.ConsumeLives(6));
		Assert.Equal(6, User.Lives);
	}

	[Theory]
	[InlineData(0, 100, true)]
	[InlineData(40, 5000, true)]
	[InlineData(3, 499, false)]
	public void RechargeLivesPriceByMissionLevel(int level, int cash, bool bought)
	{
		Play.Veteran(level);
		// SkipMission is used to drain cash down to exactly this case's amount.
		User.SkipMission(User.Cash - cash);
		// Spending four lives leaves 2 of 6. A successful purchase refills to 6 and spends the
		// whole balance, so the price equals the cash given: 100 at level 0 and 5000 at level 40.
		// At level 3 the price is more than 499.
		User.ConsumeLives(4);
		Assert.Equal(bought, User.PurchaseRechargeLives());
		Assert.Equal(bought ? 6 : 2, User.Lives);
		Assert.Equal(bought ? 0 : cash, User.Cash);
	}

	[Fact]
	public void RunSetsBestOfItsModeOnly()
	{
		Play.Veteran(3, 2);
		// The mode is set before the level loads.
		User.GameMode = eGameMode.TwoWay;
		Play.LoadLevel();
		Play.Seconds(8);
		// Leaving the road ends the run, and two more seconds let the results appear.
		Play.LeaveRoad();
		Play.Seconds(2);
		Assert.NotNull(Play.Results);
		Assert.True(User.BestScoreTwoWay > 0);
		Assert.Equal(GameLogic.Instance.resultData.score, User.BestScore);
		Assert.Equal(GameLogic.Instance.resultData.distance, User.BestDistance);
		// The other modes' bests stay 0, while BestScore and BestDistance read the current mode's
		// values.
		Assert.Equal(0, User.BestScoreOneWay + User.BestScorePoliceChase);
	}

	[Theory]
	[InlineData(eGameMode.OneWay)]
	[InlineData(eGameMode.TwoWay)]
	[InlineData(eGameMode.PoliceChase)]
	public void BestOnlyRisesAndIsKeptPerMode(eGameMode mode)
	{
		Play.NewPlayer();
		User.GameMode = mode;
		// Lower later values do not replace a best, and LoadData keeps the higher one.
		User.SetBestScore(500);
		User.SetBestScore(300);
		User.SetBestDistance(700);
		User.SetBestDistance(600);
		User.LoadData();
		Assert.Equal(500, User.BestScore);
		Assert.Equal(700, User.BestDistance);
		// Exactly one mode's slot holds the 500.
		Assert.Equal(500, User.BestScoreOneWay + User.BestScoreTwoWay + User.BestScorePoliceChase);
		// The next mode, wrapping with % 3, keeps its own distance, which is still 0.
		User.GameMode = (eGameMode)(((int)mode + 1) % 3);
		Assert.Equal(0, User.BestDistance);
	}

	[Theory]
	[InlineData(0, eBike.SizukuX1000, true)]
	[InlineData(1, eBike.Crusier, false)]
	[InlineData(2, eBike.Crusier, true)]
	public void BikeUnlocksAtItsMissionLevel(int level, eBike bike, bool unlocked)
	{
		// Crusier stays locked at level 1 and unlocks at level 2.
		Play.Veteran(level);
		Assert.Equal(unlocked, User.IsBikeUnlocked(bike));
	}

	[Fact]
	public void CatalogueFindsBikesByIdAndLevel()
	{
		Assert.Equal("Dacuti Demon K1", BikeDatas.GetBikeDataByID(eBike.DemonK1).Name);
		Assert.Equal(eBike.Fighter, User.GetBikeUnlockedOnLevel(6).BikeType);
		// A level that unlocks no bike returns null.
		Assert.Null(User.GetBikeUnlockedOnLevel(4));
		Assert.Equal(12, User.GetBikesMax());
	}
}
