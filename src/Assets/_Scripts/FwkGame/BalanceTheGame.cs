/// <summary>
/// Two tuning constants; being const, their values are compiled into each place that reads them.
/// </summary>
public static class BalanceTheGame
{
	public const int PoliceLevelHelicopter = 3;
	public const float RoadblockDistance = 1500;
}
