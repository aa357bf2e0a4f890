/*
 * Holds one class-card reward and the fusion result that came with it. The constructor takes raw
 * server-style arguments. It parses the class from the numeric identifier and the rarity from the
 * reward category. It deserializes an optional fusion JSON into `FuseResultsRaw` and converts it
 * into typed `FuseResults`, whose queries add up the per-entry before/after card counts. A -1
 * spurs amount marks a reward that did not turn into spurs, and a null `fuseResults` marks that no
 * fusion happened.
 */
using System;
using UnityEngine;

public class SingleClassCardRewardData : SingleRewardData
{
    /// <summary>
    /// Plain int fields that `JsonUtility` can fill directly; `FuseResults` casts them to the enum
    /// types.
    /// </summary>
    [Serializable]
    public class FuseResultsRaw
    {
        [Serializable]
        public class FuseEntryRaw
        {
            public int classIdentifier;
            public int fromRarity;
            public int toRarity;
            public int fromRarityCardsBefore;
            public int fromRarityCardsAfter;
            public int toRarityCardsBefore;
            public int toRarityCardsAfter;
        }
        public FuseEntryRaw[] data;
    }

    public class FuseResults
    {
        public class FuseEntry
        {
            public PlayerClassIdentifier classIdentifier;
            public CardRarityIdentifier fromRarity;
            public CardRarityIdentifier toRarity;
            public int fromRarityCardsBefore;
            public int fromRarityCardsAfter;
            public int toRarityCardsBefore;
            public int toRarityCardsAfter;

            public FuseEntry(FuseResultsRaw.FuseEntryRaw rawEntry)
            {
                this.classIdentifier = (PlayerClassIdentifier)rawEntry.classIdentifier;
                this.fromRarity = (CardRarityIdentifier)rawEntry.fromRarity;
                this.toRarity = (CardRarityIdentifier)rawEntry.toRarity;
                this.fromRarityCardsBefore = rawEntry.fromRarityCardsBefore;
                this.fromRarityCardsAfter = rawEntry.fromRarityCardsAfter;
                this.toRarityCardsBefore = rawEntry.toRarityCardsBefore;
                this.toRarityCardsAfter = rawEntry.toRarityCardsAfter;
            }
        }

        public FuseResults.FuseEntry[] data;

        public FuseResults(FuseResultsRaw raw)
        {
            // A null `data` array throws here; the enclosing constructor's catch then leaves
            // `fuseResults` null.
            this.data = new FuseEntry[raw.data.Length];
            for (int e = 0; e < raw.data.Length; e++)
            {
                this.data[e] = new FuseEntry(raw.data[e]);
            }
        }

        /// <summary>
        /// Adds (after - before) for every entry fusing away from `rarity`, then negates the total
        /// so losses come out positive. For example, entries going 10→4 and 3→1 sum to -6 + -2 =
        /// -8, so the method returns 8.
        /// </summary>
        public int GetCardsLostOfRarity(CardRarityIdentifier rarity)
        {
            int result = 0;
            FuseResults.FuseEntry[] entries = this.data;
            for (int i = 0; i < entries.Length; i++)
            {
                FuseResults.FuseEntry fuseEntry = entries[i];
                if (fuseEntry.fromRarity == rarity)
                {
                    result += fuseEntry.fromRarityCardsAfter - fuseEntry.fromRarityCardsBefore;
                }
            }
            return result * -1;
        }

        /// <summary>
        /// Same sum over entries fusing into `rarity`, left unnegated. For example, 0→2 and 1→2
        /// give 3.
        /// </summary>
        public int GetCardsGainedOfRarity(CardRarityIdentifier rarity)
        {
            int result = 0;
            FuseResults.FuseEntry[] entries = this.data;
            for (int i = 0; i < entries.Length; i++)
            {
                FuseResults.FuseEntry fuseEntry = entries[i];
                if (fuseEntry.toRarity == rarity)
                {
                    result += fuseEntry.toRarityCardsAfter - fuseEntry.toRarityCardsBefore;
                }
            }
            return result;
        }

        /// <summary>
        /// Starts from the enum's default value and keeps the largest target rarity, so empty data
        /// returns that default.
        /// </summary>
        public CardRarityIdentifier GetHighestRarity()
        {
            CardRarityIdentifier result = default(CardRarityIdentifier);
            FuseResults.FuseEntry[] entries = this.data;
            for (int i = 0; i < entries.Length; i++)
            {
                FuseResults.FuseEntry fuseEntry = entries[i];
                if (fuseEntry.toRarity > result)
                {
                    result = fuseEntry.toRarity;
                }
            }
            return result;
        }

        /// <summary>
        /// The default value acts as "not yet set": the first entry always seeds the result, and
        /// after that smaller source rarities replace it. Empty data returns the default.
        /// </summary>
        public CardRarityIdentifier GetLowestRarity()
        {
            CardRarityIdentifier result = default(CardRarityIdentifier);
            FuseResults.FuseEntry[] entries = this.data;
            for (int i = 0; i < entries.Length; i++)
            {
                FuseResults.FuseEntry fuseEntry = entries[i];
                if (result == default(CardRarityIdentifier) || fuseEntry.fromRarity < result)
                {
                    result = fuseEntry.fromRarity;
                }
            }
            return result;
        }
    }

    public SingleClassCardRewardData.FuseResults fuseResults;
    public int turnedtoSpursAmount;
    public int cardsOfRarityBefore;
    public int cardsOfRarityAfter;

    public PlayerClassIdentifier PlayerClassIdentifier
    {
        get { return this.parsedClassIdentifier; }
    }
    public CardRarityIdentifier CardRarity
    {
        get { return this.parsedRarityIdentifier; }
    }
    /// <summary>
    /// -1 is the "not converted" marker; any other value, 0 included, counts as converted.
    /// </summary>
    public bool DidTurnIntoSpurs
    {
        get
        {
            return turnedtoSpursAmount != -1;
        }
    }
    public bool DidFusionOccur
    {
        get
        {
            return fuseResults != null;
        }
    }

    private PlayerClassIdentifier parsedClassIdentifier;
    private CardRarityIdentifier parsedRarityIdentifier;

    public SingleClassCardRewardData(RewardCategory category, string identifier, string value, string fuseResultsJson, int turnedtoSpursAmount, int cardsOfRarityBefore, int cardsOfRarityAfter)
        : base(category, identifier, value)
    {
        this.turnedtoSpursAmount = turnedtoSpursAmount;
        this.cardsOfRarityBefore = cardsOfRarityBefore;
        this.cardsOfRarityAfter = cardsOfRarityAfter;
        int classValue;
        // A non-numeric identifier leaves the class at its enum default.
        if (int.TryParse(identifier, out classValue))
        {
            parsedClassIdentifier = (PlayerClassIdentifier)classValue;
        }
        // Categories that are not card rarities leave `parsedRarityIdentifier` at its default.
        switch (category)
        {
            case RewardCategory.CommonCards:
                parsedRarityIdentifier = CardRarityIdentifier.Common;
                break;
            case RewardCategory.UncommonCards:
                parsedRarityIdentifier = CardRarityIdentifier.Uncommon;
                break;
            case RewardCategory.RareCards:
                parsedRarityIdentifier = CardRarityIdentifier.Rare;
                break;
            case RewardCategory.EpicCards:
                parsedRarityIdentifier = CardRarityIdentifier.Epic;
                break;
            case RewardCategory.LegendaryCards:
                parsedRarityIdentifier = CardRarityIdentifier.Legendary;
                break;
        }

        // Malformed JSON or a failed conversion does not throw out of the constructor. It leaves
        // `fuseResults` null, so `DidFusionOccur` reports false.
        try
        {
            if (!string.IsNullOrEmpty(fuseResultsJson))
            {
                FuseResultsRaw raw = JsonUtility.FromJson<FuseResultsRaw>(fuseResultsJson);
                fuseResults = new FuseResults(raw);
            }
            else
            {
                fuseResults = null;
            }
        }
        catch
        {
            fuseResults = null;
        }
    }

    /// <summary>
    /// Same mapping as the constructor's switch, usable without an instance. For example,
    /// `EpicCards` gives `Epic`, and `Gold` falls through to the default rarity.
    /// </summary>
    public static CardRarityIdentifier CategoryToCardRarity(SingleRewardData.RewardCategory category)
    {
        switch (category)
        {
            case RewardCategory.CommonCards:
                return CardRarityIdentifier.Common;
            case RewardCategory.UncommonCards:
                return CardRarityIdentifier.Uncommon;
            case RewardCategory.RareCards:
                return CardRarityIdentifier.Rare;
            case RewardCategory.EpicCards:
                return CardRarityIdentifier.Epic;
            case RewardCategory.LegendaryCards:
                return CardRarityIdentifier.Legendary;
        }
        return default(CardRarityIdentifier);
    }
}
