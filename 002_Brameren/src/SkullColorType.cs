/// <summary>
/// Five skull colors, Black 0 through Orange 4; Black is the default.
/// </summary>
public enum SkullColorType
{
	Black,
	Green,
	Purple,
	Blue,
	Orange	
}
