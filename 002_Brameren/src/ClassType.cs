/// <summary>
/// Seven class types numbered 1 to 7, so default value 0 names none.
/// </summary>
public enum ClassType
{
	Fighter = 1,
	Sharpshooter,
	Blaster,
	Technician,
	Lurker,
	Supporter,
	Outsider
}
