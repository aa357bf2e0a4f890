/*
 * Bundles what a reward view shows: the view type that picks the presentation, a list of single
 * rewards, and an untyped extraData whose runtime type depends on the factory used. The
 * strongbox-style factories parse a JSON reward list through ServerCompleteRewards. Character,
 * promotion and gear rewards carry an identifier or a rarity in extraData, and event-end rewards
 * carry a fame board tier summary. A consumer casts extraData back to the type its factory stored,
 * as CharacterRevealViewController does.
 */
using System.Collections.Generic;
using UnityEngine;

public class CompleteRewardData
{
    public RewardViewType rewardViewType;

    public List<SingleRewardData> rewards = new List<SingleRewardData>();
    /// <summary>
    /// Holds a StrongboxRevealExtraData, PlayerClassIdentifier, CardRarityIdentifier,
    /// GearIdentifier or PlayerFameBoardTierData, depending on the factory; it stays null when no
    /// factory sets it, as in CreateRewardFromDailyQuests.
    /// </summary>
    public object extraData = null;

    public CompleteRewardData(RewardViewType view)
    {
        this.rewardViewType = view;
    }

    public static CompleteRewardData CreateRewardFromJson(string json)
    {
        CompleteRewardData completeData = new CompleteRewardData(RewardViewType.Strongbox);

        completeData.rewards = ServerCompleteRewards.CreateRewardList(json);
        // No strongbox is given here, so a fixed poker box identifier supplies the reveal data.
        completeData.extraData = new StrongboxRevealExtraData(PokerboxIdentifier.WhiteUncommon);
        return completeData;
    }

    public static CompleteRewardData CreateRewardFromStrongbox(StrongboxIdentifier strongboxId, float wantedMultiplier, string json)
    {
        CompleteRewardData completeData = new CompleteRewardData(RewardViewType.Strongbox);

        // The multiplier travels with the strongbox id inside the reveal data.
        StrongboxRevealExtraData data = new StrongboxRevealExtraData(strongboxId, wantedMultiplier);
        completeData.extraData = data;

        completeData.rewards = ServerCompleteRewards.CreateRewardList(json);

        return completeData;
    }

    public static CompleteRewardData CreateFreePokerCardsReward(PokerboxIdentifier pokerboxId, string json)
    {
        CompleteRewardData completeData = new CompleteRewardData(RewardViewType.Strongbox);

        StrongboxRevealExtraData extraData = new StrongboxRevealExtraData(pokerboxId);

        completeData.rewards = ServerCompleteRewards.CreateRewardList(json);
        completeData.extraData = extraData;

        return completeData;
    }

    /// <summary>
    /// This factory leaves extraData null.
    /// </summary>
    public static CompleteRewardData CreateRewardFromDailyQuests(string json)
    {
        CompleteRewardData completeData = new CompleteRewardData(RewardViewType.Strongbox);
        completeData.rewards = ServerCompleteRewards.CreateRewardList(json);
        return completeData;
    }

    public static CompleteRewardData CreateCardRewardsFromOffer(PokerHandRewardsIdentifier rewardIdentifier, int rewardDetailIndex)
    {
        PokerHandRewardData reward = DataManager.PokerHandRewardsModel.GetReward(rewardIdentifier);

        // A gear reward skips the strongbox path and becomes a GearPurchase reward whose rewards
        // list is empty.
        if (reward.rewardType == PokerHandRewardType.Gear)
        {
            // gear reward type
            var item1 = (GearIdentifier)(short)reward.value;

            CompleteRewardData customReward = CreateGearReward(item1);

            return customReward;
        }
        else
        {
            CompleteRewardData completeData = new CompleteRewardData(RewardViewType.Strongbox);

            // Stays None for any reward type not listed below, which leaves the rewards list
            // empty.
            SingleRewardData.RewardCategory cat = SingleRewardData.RewardCategory.None;

            switch (reward.rewardType)
            {
                case PokerHandRewardType.Common:
                    cat = SingleRewardData.RewardCategory.CommonCards;
                    break;
                case PokerHandRewardType.Uncommon:
                    cat = SingleRewardData.RewardCategory.UncommonCards;
                    break;
                case PokerHandRewardType.Rare:
                    cat = SingleRewardData.RewardCategory.RareCards;
                    break;
                case PokerHandRewardType.Epic:
                    cat = SingleRewardData.RewardCategory.EpicCards;
                    break;
                case PokerHandRewardType.Legendary:
                    cat = SingleRewardData.RewardCategory.LegendaryCards;
                    break;
                case PokerHandRewardType.Gold:
                    cat = SingleRewardData.RewardCategory.Gold;
                    break;
            }

            // rewardDetailIndex becomes the identifier that CreateSingleClassRewardData parses as
            // a class number, so index 4 gives class value 4.
            string identifier = rewardDetailIndex.ToString();
            string amount = reward.value.ToString();

            SingleRewardData data = null;

            // Gold uses an empty identifier and the reward value as its amount; the card
            // categories go through the class card simulation.
            if (cat == SingleRewardData.RewardCategory.Gold)
                data = new SingleRewardData(SingleRewardData.RewardCategory.Gold, string.Empty, amount);
            else if (cat!= SingleRewardData.RewardCategory.None)
                data = CreateSingleClassRewardData(cat, identifier, amount);

            if (data != null)
                completeData.rewards.Add(data);

            StrongboxRevealExtraData extraData = new StrongboxRevealExtraData(PokerboxIdentifier.WhiteUncommon);

            completeData.extraData = extraData;

            return completeData;
        }        
    }

    private static SingleClassCardRewardData CreateSingleClassRewardData(SingleRewardData.RewardCategory category, string classIdString, string rewardAmount)
    {
        // Both strings must parse as integers, because int.Parse throws FormatException otherwise.
        PlayerClassIdentifier playerClass = (PlayerClassIdentifier) (short) int.Parse(classIdString);
        CardRarityIdentifier rarity = SingleClassCardRewardData.CategoryToCardRarity(category);

        int amount = int.Parse(rewardAmount);

        PlayerCardsData currentCardsData = MetaGame.CharacterCards.GetCardData(playerClass);
        PlayerCardsData localCardsData = new PlayerCardsData(currentCardsData);

        // The count for the current rarity is read before the increment and again after the
        // auto-fuse, which gives the view both ends of the change.
        var currentAmountOfCards = localCardsData.GetCardsAvailableForCurrentRarity();

        localCardsData.LocalIncCardsForRarity(rarity, amount);

        string fuseResult = string.Empty;

        var fuseResults = localCardsData.LocalAutoFuse();
        // The fuse results are serialised to JSON only when at least one fuse entry exists;
        // otherwise fuseResult stays empty.
        if (fuseResults != null && fuseResults.data.Length > 0)
        {
            fuseResult = JsonUtility.ToJson(fuseResults);
        }

        var rarityToSpurs = localCardsData.MaxRarityToSpurs();
        var cardsAvailableForCurrentRarity = localCardsData.GetCardsAvailableForCurrentRarity();

        var singleData = new SingleClassCardRewardData(category, classIdString, rewardAmount, fuseResult, rarityToSpurs, currentAmountOfCards, cardsAvailableForCurrentRarity);
        
        return singleData;
    }

    public static CompleteRewardData CreateCharacterReward(PlayerClassIdentifier identifier)
    {
        CompleteRewardData completeData = new CompleteRewardData(RewardViewType.CharacterReveal);
        completeData.extraData = identifier;
        return completeData;
    }

    public static CompleteRewardData CreatePromotionReward(PlayerClassIdentifier identifier, CardRarityIdentifier fromRarity)
    {
        CompleteRewardData completeData = new CompleteRewardData(RewardViewType.ClassPromotion);
        // The class is stored by its enum name rather than its number, with an amount of "1".
        completeData.rewards.Add(new SingleRewardData(SingleRewardData.RewardCategory.ClassPromote, identifier.ToString(), "1"));
        completeData.extraData = fromRarity;
        return completeData;
    }

    public static CompleteRewardData CreateGearReward(GearIdentifier identifier)
    {
        var rewardSequenceData = new CompleteRewardData(RewardViewType.GearPurchase);

        rewardSequenceData.extraData = identifier;

        return rewardSequenceData;
    }

    /// <summary>
    /// -1 means no override. Any other value replaces the computed spurs, so passing 0 suppresses
    /// the reward.
    /// </summary>
    public static CompleteRewardData CreateGameEventEndedReward(GameEventIdentifier identifier, int overrideSpursVisual = -1)
    {
        PlayerFameBoardTierData totalFameBoardTierData = MetaGame.GameEvents.CreateBoardDataFromEvent(identifier);

        // override the amount of spurs to show
        if (overrideSpursVisual != -1)
        {
            totalFameBoardTierData.totalSpurs = overrideSpursVisual;
        }

        // if we don't have any spurs to show, then just disable the dialog
        if (totalFameBoardTierData.totalSpurs == 0)
        {
            // Callers get null when there are no spurs to show, and they must handle that.
            return null;
        }

        CompleteRewardData completeData = new CompleteRewardData(RewardViewType.GameEventEnded);
        completeData.extraData = totalFameBoardTierData;
        return completeData;
    }
}
