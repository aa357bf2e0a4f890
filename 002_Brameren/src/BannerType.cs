/// <summary>
/// Eight banner kinds numbered 1 to 8, so default value 0 names none.
/// </summary>
public enum BannerType
{
	DustStorm = 1, 
	PlayerKilledPlayer,
	BuckedFromHorse, 
	TieBreaker, 
	NonPlayerKilledPlayer,
	FirstKill,
	NewRound, 
	WinCondition
}
