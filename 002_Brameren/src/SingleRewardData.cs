/*
 * Base record for one granted reward: a category, an identifier string and a value string. Display
 * helpers map the category to a label, a class name or a rarity colour. `AddToProduct` turns the
 * reward into analytics currency or item entries, parsing `rewardValue` as the count. Subclasses
 * such as the poker-card reward add fields that `AddToProduct` reads through a type check.
 */
using UnityEngine;

public class SingleRewardData
{
    public enum RewardCategory
    {
        None,
        Gold,
        Stars,
        Spurs,
        XP,
        PokerCards,
        PokerHand,
        CommonCards,
        UncommonCards,
        RareCards,
        EpicCards,
        LegendaryCards,
        Gear,
        TownTier,
        PlayerClass,
        ClassPromote,
    }

    public RewardCategory rewardCategory;
    public string rewardIdentifier;
    public string rewardValue;

    public SingleRewardData(RewardCategory category, string identifier, string value)
    {
        this.rewardCategory = category;
        this.rewardIdentifier = identifier;
        this.rewardValue = value;
    }

    /// <summary>
    /// `PokerCards` is not listed, so it returns an empty string like every other unlisted
    /// category.
    /// </summary>
    public string GetRarityText()
    {
        switch (rewardCategory)
        {
            case RewardCategory.Gold:
                return "GOLD";
            case RewardCategory.Stars:
                return "STARS";
            case RewardCategory.Spurs:
                return "SPURS";
            case RewardCategory.PokerHand:
                return "POKER CARDS";
            case RewardCategory.CommonCards:
                return "COMMON";
            case RewardCategory.UncommonCards:
                return "UNCOMMON";
            case RewardCategory.RareCards:
                return "RARE";
            case RewardCategory.EpicCards:
                return "EPIC";
            case RewardCategory.LegendaryCards:
                return "LEGENDARY";
        }
        return string.Empty;
    }

    /// <summary>
    /// Only card-rarity categories yield a name.
    /// </summary>
    public string GetNameText()
    {
        switch (rewardCategory)
        {
            case RewardCategory.Gold:
            case RewardCategory.Stars:
            case RewardCategory.Spurs:
            case RewardCategory.PokerHand:
                return string.Empty;
            case RewardCategory.CommonCards:
            case RewardCategory.UncommonCards:
            case RewardCategory.RareCards:
            case RewardCategory.EpicCards:
            case RewardCategory.LegendaryCards:
                // For card-rarity categories, `rewardIdentifier` must be numeric: int.Parse throws
                // FormatException otherwise. The value is narrowed to short before the enum cast.
                // A value with no named enum member prints as its number.
                return ((PlayerClassIdentifier)(short)int.Parse(rewardIdentifier)).ToString();
        }
        return string.Empty;
    }

    public static Color GetColorByCategory(RewardCategory category)
    {
        switch (category)
        {
            case RewardCategory.CommonCards:
                return DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Common);
            case RewardCategory.UncommonCards:
                return DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Uncommon);
            case RewardCategory.RareCards:
                return DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Rare);
            case RewardCategory.EpicCards:
                return DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Epic);
            case RewardCategory.LegendaryCards:
                return DataManager.CardRarityModel.GetRarityColor(CardRarityIdentifier.Legendary);
            default:
                return Color.black;
        }
    }

    /// <summary>
    /// Converts 0-255 channels to Unity's 0-1 range with full alpha; for example, (255, 128, 0)
    /// becomes (1, about 0.502, 0, 1).
    /// </summary>
    public static Color RGB255ToColor(float r, float g, float b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    /// <summary>
    /// `product` is passed by ref, so if AnalyticsProduct is a value type, the additions land in
    /// the caller's variable.
    /// </summary>
    public void AddToProduct(ref AnalyticsProduct product)
    {
        int maxCount = 0;
        // A failed parse leaves `maxCount` at 0, and the `maxCount > 0` checks below then add
        // nothing. For example, "250" under Gold adds 250 gold, while "abc" adds nothing.
        int.TryParse(rewardValue, out maxCount);
        switch (rewardCategory)
        {
            case RewardCategory.None:
                break;
            case RewardCategory.Gold:
                if (maxCount > 0)
                {
                    product.AddVirtualCurrency(BPCurrencyType.Gold, maxCount);
                }
                break;
            case RewardCategory.Stars:
                if (maxCount > 0)
                {
                    product.AddVirtualCurrency(BPCurrencyType.Stars, maxCount);
                }
                break;
            case RewardCategory.Spurs:
                if (maxCount > 0)
                {
                    product.AddVirtualCurrency(BPCurrencyType.Spurs, maxCount);
                }
                break;
            case RewardCategory.XP:
                if (maxCount > 0)
                {
                    product.AddVirtualCurrency(BPCurrencyType.XP, maxCount);
                }
                break;
            case RewardCategory.PokerCards:
                // A `PokerCards` reward that is not a `SinglePokerCardRewardData` returns without
                // adding anything.
                SinglePokerCardRewardData pokerCard = this as SinglePokerCardRewardData;
                if (pokerCard == null)
                {
                    return;
                }
                // Converted cards are recorded as their gold amount instead of as items. This
                // branch does not check `maxCount`.
                if (pokerCard.DidTurnIntoGold)
                {
                    product.AddVirtualCurrency(BPCurrencyType.Gold, pokerCard.turnedtoGoldAmount);
                }
                else
                {
                    if (maxCount > 0)
                    {
                        product.AddItem(rewardIdentifier, "pokercard", maxCount);
                    }
                }
                break;
            case RewardCategory.PokerHand:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "pokerhand", maxCount);
                }
                break;
            case RewardCategory.CommonCards:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "common", maxCount);
                }
                break;
            case RewardCategory.UncommonCards:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "uncommon", maxCount);
                }
                break;
            case RewardCategory.RareCards:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "rare", maxCount);
                }
                break;
            case RewardCategory.EpicCards:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "epic", maxCount);
                }
                break;
            case RewardCategory.LegendaryCards:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "legendary", maxCount);
                }
                break;
            case RewardCategory.Gear:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "gear", maxCount);
                }
                break;
            case RewardCategory.TownTier:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "towntier", maxCount);
                }
                break;
            case RewardCategory.PlayerClass:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "class", maxCount);
                }
                break;
            case RewardCategory.ClassPromote:
                if (maxCount > 0)
                {
                    product.AddItem(rewardIdentifier, "classpromote", maxCount);
                }
                break;
        }
    }
}
