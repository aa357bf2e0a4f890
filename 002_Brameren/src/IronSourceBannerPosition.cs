/// <summary>
/// Two banner positions, TOP = 1 and BOTTOM = 2; the value 0 is unnamed.
/// </summary>
public enum IronSourceBannerPosition
{
	TOP = 1,
	BOTTOM = 2
}
