/// <summary>
/// Extension mapping a RewardCategory to its translation key; categories without a listed key fall
/// back to the enum's own name from ToString.
/// </summary>
public static class RewardCategoryUtils
{
	public static string GetTranslationKey(this RewardCategory value)
	{
		switch (value)
		{
			case RewardCategory.Stars: return "common_stars";
			case RewardCategory.Gold: return "common_gold";
			case RewardCategory.Gear: return "common_gear";
			case RewardCategory.Strongbox: return "town_store_strongbox_banner";
			case RewardCategory.Pokerbox: return "town_store_pokerbox_banner";
			case RewardCategory.Bundle: return "town_store_bundle_banner";
			default: return value.ToString();
		}
	}
}
