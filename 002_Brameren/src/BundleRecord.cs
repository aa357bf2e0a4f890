/*
 * Parses a raw bundle row into rewards: plain currency amounts, a list of poker cards, a class
 * unlock, a list of class-card rewards and an active flag.
 */
using System;
using System.Collections.Generic;
using IdentifierExtensions;

public class BundleRecord : DataSheetRecord<BundleRecordRaw, BundleIdentifier>
{
    public string extraValueTextKey;
    public int rewardGold;
    public int rewardStars;
    public int rewardSpurs;
    public List<Card> rewardPokerCards;
    public PlayerClassIdentifier rewardClassUnlock;
    public List<ClassCardReward> rewardClassCards;

    public bool isActive;

    public BundleRecord(BundleRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    public override void ParseDataRaw(BundleRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        extraValueTextKey = recordRaw.extravaluetext;
        rewardGold = recordRaw.rewardgold;
        rewardStars = recordRaw.rewardstars;
        rewardSpurs = recordRaw.rewardspurs;

        rewardPokerCards = new List<Card>();
        // Each comma-separated entry must read suit-value once spaces are removed; for example, "S
        // - 5" becomes "S-5", giving suit text and the number 5. Entries that do not split into
        // exactly two parts are skipped, including the single empty entry an empty column
        // produces.
        string[] rewardPokerCardsArray = recordRaw.rewardpokercards.Split(',');
        foreach (string rewardCard in rewardPokerCardsArray)
        {
            string[] suitValuePair = rewardCard.Replace(" ", string.Empty).Split('-');
            if (suitValuePair.Length != 2)
            {
                continue;
            }

            CardSuitType suit = suitValuePair[0].ParseIdentifierEnum<CardSuitType>();
            // int.Parse throws on non-numeric text, and the number is cast to CardValueType
            // without a range check.
            CardValueType value = (CardValueType)int.Parse(suitValuePair[1]);
            rewardPokerCards.Add(new Card(suit, value));
        }

        rewardClassUnlock = recordRaw.rewardclass.ParseIdentifierEnum<PlayerClassIdentifier>();

        rewardClassCards = new List<ClassCardReward>();
        // Entries take the form rarity-class-amount and need exactly three parts. For example,
        // "R-C-2" asks for 2 cards of that rarity and class; other entries are skipped.
        string[] rewardClassCardsArrays = recordRaw.rewardclasscards.Split(',');
        foreach (string rewardClassCard in rewardClassCardsArrays)
        {
            string[] rarityValuePair = rewardClassCard.Replace(" ", string.Empty).Split('-');
            if (rarityValuePair.Length != 3)
            {
                continue;
            }

            ClassCardReward reward = new ClassCardReward() {
                rarityIdentifier = rarityValuePair[0].ParseIdentifierEnum<CardRarityIdentifier>(),
                classIdentifier = rarityValuePair[1].ParseIdentifierEnum<PlayerClassIdentifier>(),
                amount = int.Parse(rarityValuePair[2])
            };

            rewardClassCards.Add(reward);
        }

        // ToUpper makes "true" match in any letter case. Any other text leaves the bundle
        // inactive, which hides it from BundleModel.GetRecord.
        isActive = recordRaw.active.ToUpper() == "TRUE";
    }

    /// <summary>
    /// One class-card reward entry: a rarity, a class and a count.
    /// </summary>
    public class ClassCardReward
    {
        public CardRarityIdentifier rarityIdentifier;
        public PlayerClassIdentifier classIdentifier;
        public int amount;
    }
}

[Serializable]
public class BundleRecordRaw: DataSheetRecordRaw
{
    public string extravaluetext;
    public int rewardgold;
    public int rewardstars;
    public int rewardspurs;
    public string rewardpokercards;
    public string rewardclass;
    public string rewardclasscards;
    public string active;
}
