public static class GunClassHelper
{
	/// <summary>
	/// Tab ids of the character select tab bar; the class gear tab is the second one
	/// (CharacterSelectTabType.Gear).
	/// </summary>
	public enum GearTabCategory
	{
		CLASS_GEAR_INDEX = 1,
	}
}
