/// <summary>
/// Five battle types numbered 1 to 5, so default value 0 names none.
/// </summary>
public enum BattleType
{
	Ranked = 1, 
	Weekly, 
	Date1, 
	Date2, 
	Date3
}
