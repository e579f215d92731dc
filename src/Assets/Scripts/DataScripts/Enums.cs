/// <summary>
/// Enumerates game modes, control schemes, bikes, upgrades, levels, car types and colors,
/// purchases, events, leaderboards and achievements. The last three eGameMode members are aliases
/// with the values of the first three, so Chase1Way == OneWay. Car indexes its size and color
/// tables by the integer values of eCarType and eCarColor, so the order of their members matters.
/// </summary>
public enum eGameMode
{
	OneWay,
	TwoWay,
	PoliceChase,

	Chase1Way = OneWay,
	Chase2Way = TwoWay,
	Ultimate = PoliceChase
}

public enum eControlType
{
	Tilt,
	TouchOneSide,
	TouchTwoSides
}

public enum eBike
{
	Scooter,
	Speedster,
	Crusier,
	Indian,
	Fighter,
	Adventurer,
	KiwiNinja,
	SizukuX1000,
	MondaTH11,
	CB600,
	MondaCBR,
	DemonK1
}

public enum eBikeCategory
{
	scooter,
	harley,
	superbike
}

public enum eUpgrade
{
	speed,
	handling,
	brake
}

public enum eLevel
{
	WildWest,
	TropicalStorm
}

public enum eCarType
{
	ambulance,
	bus,
	firetruck,
	policecar,
	sportcar,
	taxi
}

public enum eCarColor
{
	red,
	grey,
	green,
	blue
}

public enum eIAP
{
	DoubleCash_NC,
	NoAds_NC,
	Premium_NC,
	IapPack0_C,
	IapPack1_C,
	IapPack2_C,
	IapPack3_C
}

public enum eEvent
{
	Device,
	UnlockPoliceChase,
	IAPBought,
	Play,
	Die,
	DiePoliceChase,
	ControlModeChanged,
	Revive,
	UpgradeBike,
	VideoWatched_DoubleCash
}

public enum eLeaderboard
{
	OneWayScore,
	OneWayDistance,
	TwoWayScore,
	TwoWayDistance,
	PoliceScore,
	PoliceDistance,
	PoliceLevel,
	MaxCombo
}

public enum eAchievement
{
	Reach1000Score,
	Reach3000Score,
	Reach9000Score,
	Wheely3Sec,
	Wheely5Sec,
	Wheely10Sec,
	Combo3,
	Combo5,
	Combo10,
	UpgradeBike,
	UpgradeBikeMax
}
