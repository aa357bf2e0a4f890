/*
 * Loads strongbox reward rows through the shared DataSheetModel base and turns one row into the
 * rewards a chest is sure to give. GetGuarenteedRewards fetches the row and maps its identifier to
 * a strongbox with GetStrongboxIdentifierFromId. It asks the strongbox model how many cards that
 * chest holds, then walks gold, stars, spurs and the card rarities from Common to Legendary, using
 * up that card count as it goes. Each kind with a positive guaranteed minimum becomes a
 * GuarenteedRewardObject, and the caller can ask to keep only the highest card rarity beside the
 * currencies.
 */
using System.Collections.Generic;
using UnityEngine;
using IdentifierExtensions;

public class StrongboxRewardsModel : DataSheetModel<StrongboxRewardsRecord, StrongboxRewardsRecordRaw, StrongboxRewardsIdentifier>
{

    public StrongboxRewardsModel() { }

    public override StrongboxRewardsRecord CreateDataSheetRecordInstance(StrongboxRewardsRecordRaw recordRaw)
    {
        return new StrongboxRewardsRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.StrongboxRewards;
    }

    /// <summary>
    /// Records are keyed by the identifier's numeric value, narrowed through short and then widened
    /// to int.
    /// </summary>
    protected override int IdentifierToInt(StrongboxRewardsIdentifier identifier)
    {
        return (short)identifier;
    }

    /// <summary>
    /// Returns an empty list when no row exists. Worked case: the chest holds 5 cards; gold has
    /// dropChance 1.5, min 10, max 20, so one drop gives 10..20 and 4 cards remain. Common has
    /// dropChance 3.2, min 1, max 2, giving 3 drops, so 3..6, and 1 card remains. Uncommon has 2.0
    /// with min 1 and max 1, clamped to 1 drop, so 1..1, and -1 cards remain. A later rarity then
    /// gets at most -1 drops and is left out.
    /// </summary>
    public List<GuarenteedRewardObject> GetGuarenteedRewards(StrongboxRewardsIdentifier identifier, bool onlyHighestCardRarity)
    {
        var guaranteedRewards = new List<GuarenteedRewardObject>();

        StrongboxRewardsRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return guaranteedRewards;
        }

        StrongboxIdentifier strongboxIdentifier = GetStrongboxIdentifierFromId(record.identifier);
        int cardCountRemaining = DataManager.StrongboxModel.GetCardsInChest(strongboxIdentifier);

        // RewardCount means "no card rarity found yet". No list entry ever has that type, so when
        // no rarity qualifies the filter below keeps only the currencies.
        GuarenteedRewardType highestCardType = GuarenteedRewardType.RewardCount;

        // Gold
        int guarenteedDropMinValue = record.gold.GetMinGuarenteedDropValue(cardCountRemaining);
        int guarenteedDropMaxValue = record.gold.GetMaxGuarenteedDropValue(cardCountRemaining);
        // The full guaranteed count is subtracted, not the clamped one, so the remaining count can
        // drop below zero. After that each later kind gets a drop count of zero or less and, with
        // a positive per-drop min, is not added.
        cardCountRemaining -= record.gold.MinDropCount;
        if (guarenteedDropMinValue > 0)
        {
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Gold, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Stars
        guarenteedDropMinValue = record.stars.GetMinGuarenteedDropValue(cardCountRemaining);
        guarenteedDropMaxValue = record.stars.GetMaxGuarenteedDropValue(cardCountRemaining);
        cardCountRemaining -= record.stars.MinDropCount;
        if (guarenteedDropMinValue > 0)
        {
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Stars, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Spurs
        guarenteedDropMinValue = record.spurs.GetMinGuarenteedDropValue(cardCountRemaining);
        guarenteedDropMaxValue = record.spurs.GetMaxGuarenteedDropValue(cardCountRemaining);
        cardCountRemaining -= record.spurs.MinDropCount;
        if (guarenteedDropMinValue > 0)
        {
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Spurs, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Common
        guarenteedDropMinValue = record.common.GetMinGuarenteedDropValue(cardCountRemaining);
        guarenteedDropMaxValue = record.common.GetMaxGuarenteedDropValue(cardCountRemaining);
        cardCountRemaining -= record.common.MinDropCount;
        // Rarities are checked from lowest to highest, so each one that qualifies overwrites
        // highestCardType and the last to qualify wins.
        if (guarenteedDropMinValue > 0)
        {
            highestCardType = GuarenteedRewardType.Common;
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Common, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Uncommon
        guarenteedDropMinValue = record.uncommon.GetMinGuarenteedDropValue(cardCountRemaining);
        guarenteedDropMaxValue = record.uncommon.GetMaxGuarenteedDropValue(cardCountRemaining);
        cardCountRemaining -= record.uncommon.MinDropCount;
        if (guarenteedDropMinValue > 0)
        {
            highestCardType = GuarenteedRewardType.Uncommon;
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Uncommon, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Rare
        guarenteedDropMinValue = record.rare.GetMinGuarenteedDropValue(cardCountRemaining);
        guarenteedDropMaxValue = record.rare.GetMaxGuarenteedDropValue(cardCountRemaining);
        cardCountRemaining -= record.rare.MinDropCount;
        if (guarenteedDropMinValue > 0)
        {
            highestCardType = GuarenteedRewardType.Rare;
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Rare, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Epic
        guarenteedDropMinValue = record.epic.GetMinGuarenteedDropValue(cardCountRemaining);
        guarenteedDropMaxValue = record.epic.GetMaxGuarenteedDropValue(cardCountRemaining);
        cardCountRemaining -= record.epic.MinDropCount;
        if (guarenteedDropMinValue > 0)
        {
            highestCardType = GuarenteedRewardType.Epic;
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Epic, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Legendary
        guarenteedDropMinValue = record.legendary.GetMinGuarenteedDropValue(cardCountRemaining);
        guarenteedDropMaxValue = record.legendary.GetMaxGuarenteedDropValue(cardCountRemaining);
        cardCountRemaining -= record.legendary.MinDropCount;
        if (guarenteedDropMinValue > 0)
        {
            highestCardType = GuarenteedRewardType.Legendary;
            guaranteedRewards.Add(new GuarenteedRewardObject(GuarenteedRewardType.Legendary, guarenteedDropMinValue, guarenteedDropMaxValue));
        }

        // Currencies are always kept; of the card entries, only the one whose type equals
        // highestCardType survives.
        if (onlyHighestCardRarity)
        {
            guaranteedRewards.RemoveAll(r => (
                r.type != highestCardType && 
                r.type != GuarenteedRewardType.Gold &&
                r.type != GuarenteedRewardType.Stars &&
                r.type != GuarenteedRewardType.Spurs));
        }

        return guaranteedRewards;
    }

    /// <summary>
    /// Takes the identifier's text form and parses only the part before the first '-' as a
    /// StrongboxIdentifier. For text shaped like prefix-suffix, only the prefix counts. An empty
    /// text or a failed parse yields the enum's default value.
    /// </summary>
    public StrongboxIdentifier GetStrongboxIdentifierFromId(StrongboxRewardsIdentifier identifier)
    {
        string fullIdentifier = identifier.GetIdentifier();
        if (string.IsNullOrEmpty(fullIdentifier))
        {
            return default(StrongboxIdentifier);
        }

        string[] splitStrings = fullIdentifier.Split(new char[] { '-' });
        if (splitStrings == null || splitStrings.Length == 0)
        {
            return default(StrongboxIdentifier);
        }

        StrongboxIdentifier strongboxIdentifier;
        if (!splitStrings[0].TryParseIdentifierEnum(out strongboxIdentifier))
        {
            return default(StrongboxIdentifier);
        }

        return strongboxIdentifier;
    }

    /// <summary>
    /// One guaranteed reward: min and max are totals, the number of guaranteed drops multiplied by
    /// the per-drop min and max.
    /// </summary>
    public struct GuarenteedRewardObject
    {
        public GuarenteedRewardType type;
        public int min;
        public int max;

        public GuarenteedRewardObject(GuarenteedRewardType type, int min, int max)
        {
            this.type = type;
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>
    /// Common through Legendary are declared in the order GetGuarenteedRewards checks them; Poker
    /// has a value here but that method never produces it.
    /// </summary>
    public enum GuarenteedRewardType
    {
        RewardCount = 0,
        Gold,
        Stars,
        Spurs,
        Poker,
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary,
    }

}
