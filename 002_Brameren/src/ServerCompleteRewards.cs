/*
 * Turns the server's reward JSON into SingleRewardData objects. JsonUtility fills
 * ServerCompleteRewards, whose serializable field names must match the JSON keys. Each entry's
 * rarity string picks a category, and that category picks the subclass. Poker rewards carry
 * turnedToGoldAmount, and class-card rewards carry the fuse results, spurs amount and card counts;
 * all other categories get the base class. Null or empty JSON yields a fixed list of five
 * CommonCards rewards.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ServerCompleteRewards
{
    public List<ServerReward> ServerRewards;
    
    [System.Serializable]
    public class ServerReward
    {
        public string rarity;

        public int identifier;

        public int amount;
        public int cardsOfRarityBefore;
        public int cardsOfRarityAfter;

        /// <summary>
        /// -1 is the default for the conversion amounts, which are passed unchanged to the reward
        /// objects.
        /// </summary>
        public int turnedToGoldAmount = -1;
        public string fuseResultsJson = string.Empty;

        public int turnedToSpursAmount = -1;
    }
    
    public static List<SingleRewardData> CreateRewardList(string json)
    {
        List<SingleRewardData> singleRewardList;
        if (!string.IsNullOrEmpty(json))
        {
            var cr = JsonUtility.FromJson<ServerCompleteRewards>(json);
            // Entries map one to one, in the server's order, so the capacity matches the server
            // list.
            singleRewardList = new List<SingleRewardData>(cr.ServerRewards.Count);
            foreach (var reward in cr.ServerRewards)
            {
                SingleRewardData singleReward;
                SingleRewardData.RewardCategory category = ParseRarityToRewardCategory(reward.rarity);
                // identifier and amount become strings: identifier 12 becomes "12".
                string id = reward.identifier.ToString();
                string amount = reward.amount.ToString();

                if (category == SingleRewardData.RewardCategory.PokerCards)
                {
                    singleReward = new SinglePokerCardRewardData(category, id, amount, reward.turnedToGoldAmount);
                }
                else if (IsClassCardCategory(category))
                {
                    singleReward = new SingleClassCardRewardData(category, id, amount, reward.fuseResultsJson, reward.turnedToSpursAmount, 
                        reward.cardsOfRarityBefore, reward.cardsOfRarityAfter);
                }
                else
                {
                    singleReward = new SingleRewardData(category, id, amount);
                }
                singleRewardList.Add(singleReward);
            }
        }
        else
        {
            int cardReward = 5;
            singleRewardList = new List<SingleRewardData>(cardReward);
            for (int i = 0; i < cardReward; i++)
            {
                // Each of the five entries has identifier "1", amount "100", no fuse results, a
                // spurs amount of -1, and card counts of 0 before and 100 after.
                var data = new SingleClassCardRewardData(SingleRewardData.RewardCategory.CommonCards, "1", "100", string.Empty, -1, 0, 100);
                singleRewardList.Add(data);
            }
        }
        return singleRewardList;
    }

    private static bool IsClassCardCategory(SingleRewardData.RewardCategory category)
    {
        return category == SingleRewardData.RewardCategory.CommonCards ||
               category == SingleRewardData.RewardCategory.UncommonCards ||
               category == SingleRewardData.RewardCategory.RareCards ||
               category == SingleRewardData.RewardCategory.EpicCards ||
               category == SingleRewardData.RewardCategory.LegendaryCards;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "rare" does not match "RARE". Any unlisted string,
    /// null included, returns None, which CreateRewardList then builds as a plain SingleRewardData.
    /// </summary>
    private static SingleRewardData.RewardCategory ParseRarityToRewardCategory(string rarity)
    {
        
        switch (rarity)
        {
            case "GOLD":
                return SingleRewardData.RewardCategory.Gold;
            case "STARS":
                return SingleRewardData.RewardCategory.Stars;
            case "SPURS":
                return SingleRewardData.RewardCategory.Spurs;
            case "POKER":
                return SingleRewardData.RewardCategory.PokerCards;
            case "COMMON":
                return SingleRewardData.RewardCategory.CommonCards;
            case "UNCOMMON":
                return SingleRewardData.RewardCategory.UncommonCards;
            case "RARE":
                return SingleRewardData.RewardCategory.RareCards;
            case "EPIC":
                return SingleRewardData.RewardCategory.EpicCards;
            case "LEGENDARY":
                return SingleRewardData.RewardCategory.LegendaryCards;
        }

        return SingleRewardData.RewardCategory.None;
    }
}
