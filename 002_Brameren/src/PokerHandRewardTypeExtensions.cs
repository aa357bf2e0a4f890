/*
 * Maps each PokerHandRewardType to the other forms callers need: a coarse reward category, a card
 * rarity, a localization key and a transaction name. The five rarity values, Common through
 * Legendary, all count as card rewards, while Gold and Gear each stand on their own. The two
 * conversion methods throw for values they do not map, whereas the two string methods fall back to
 * the enum's name.
 */
using System;

public static class PokerHandRewardTypeExtensions
{
	public static CroppedPokerHandRewardType GetCroppedType(this PokerHandRewardType value)
	{
		switch (value)
		{
		case PokerHandRewardType.Common:
		case PokerHandRewardType.Uncommon:
		case PokerHandRewardType.Rare:
		case PokerHandRewardType.Epic:
		case PokerHandRewardType.Legendary:
			return CroppedPokerHandRewardType.Cards;
		case PokerHandRewardType.Gold:
			return CroppedPokerHandRewardType.Gold;
		case PokerHandRewardType.Gear:
			return CroppedPokerHandRewardType.Gear;
		default:
			// Any value outside the seven listed cases, such as a newly added member, raises
			// MissingMemberException instead of being put into a category.
			throw new MissingMemberException(string.Format("PokerHandRewardType of value {0} could not be converted to CroppedPokerHandRewardType", value));
		}
	}

	public static CardRarityIdentifier ToCardRarity(this PokerHandRewardType value)
	{
		switch (value)
		{
		case PokerHandRewardType.Common:
			return CardRarityIdentifier.Common;
		case PokerHandRewardType.Uncommon:
			return CardRarityIdentifier.Uncommon;
		case PokerHandRewardType.Rare:
			return CardRarityIdentifier.Rare;
		case PokerHandRewardType.Epic:
			return CardRarityIdentifier.Epic;
		case PokerHandRewardType.Legendary:
			return CardRarityIdentifier.Legendary;
		default:
			// Gold and Gear have no card rarity, so they land here and throw; check that
			// GetCroppedType returns Cards before converting.
			throw new MissingMemberException(string.Format("PokerHandRewardType of value {0} could not be converted to CardRarityIdentifier", value));
		}
	}

	public static string GetTranslationKey(this PokerHandRewardType value)
	{
		switch (value)
		{
		case PokerHandRewardType.Common:
			return "rarity_common";
		case PokerHandRewardType.Uncommon:
			return "rarity_uncommon";
		case PokerHandRewardType.Rare:
			return "rarity_rare";
		case PokerHandRewardType.Epic:
			return "rarity_epic";
		case PokerHandRewardType.Legendary:
			return "rarity_legendary";
		case PokerHandRewardType.Gold:
			return "casino_gold_pack";
		case PokerHandRewardType.Gear:
			return "common_gear";
		default:
			// Unlisted values return their enum name, so a member named Foo yields "Foo".
			return value.ToString();
		}
	}

	public static string ToTransactionName(this PokerHandRewardType value)
	{
		switch (value)
		{
		case PokerHandRewardType.Common:
			return "classcards";
		case PokerHandRewardType.Uncommon:
			return "classcards";
		case PokerHandRewardType.Rare:
			return "classcards";
		case PokerHandRewardType.Epic:
			return "classcards";
		case PokerHandRewardType.Legendary:
			return "classcards";
		case PokerHandRewardType.Gold:
			return "gold";
		case PokerHandRewardType.Gear:
			return "gear";
		default:
			// Same fallback as GetTranslationKey: an unlisted member's name is returned as
			// written.
			return value.ToString();
		}
	}
}
