/// <summary>
/// Two skill kinds; Passive is 0, so it is the default.
/// </summary>
public enum SkillType
{
	Passive,
	Active
}
