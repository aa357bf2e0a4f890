/*
 * Exposes per-rarity values from the data sheet (cards to promote, promote cost, cards to fuse and
 * a colour) through getters that each look up one record. LoadRawData also caches every
 * CardRarityIdentifier value except None, taken from the enum itself, and GetRarityList returns
 * that cache. The list exists only after LoadRawData has run.
 */
using System;
using UnityEngine;

public class CardRarityModel: DataSheetModel<CardRarityRecord, CardRarityRecordRaw, CardRarityIdentifier>
{
    /// <summary>
    /// Null until LoadRawData runs.
    /// </summary>
    private CardRarityIdentifier[] allRarityEntries;

    public CardRarityModel() : base()
    {
    }

    public override CardRarityRecord CreateDataSheetRecordInstance(CardRarityRecordRaw recordRaw)
    {
        return new CardRarityRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.CardRarity;
    }

    protected override int IdentifierToInt(CardRarityIdentifier identifier)
    {
        return (short)identifier;
    }

    public override void LoadRawData()
    {
        base.LoadRawData();

        // Cache all the different values from the enum, leaving out the None sentinel
        allRarityEntries = Array.FindAll((CardRarityIdentifier[])Enum.GetValues(typeof(CardRarityIdentifier)), rarity => rarity != CardRarityIdentifier.None);
    }

    public int GetPromoteCost(CardRarityIdentifier fromIdentifier)
    {
        CardRarityRecord record = GetDataSheetRecord(fromIdentifier);
        return record.promoteCost;
    }

    /// <summary>
    /// Compares the looked-up record's identifier with Legendary. Every other rarity returns true,
    /// whatever its promote values are.
    /// </summary>
    public bool CanPromoteFromRarity(CardRarityIdentifier fromIdentifier)
    {
        CardRarityRecord record = GetDataSheetRecord(fromIdentifier);
        if (record.identifier == CardRarityIdentifier.Legendary)
        {
            return false;
        }

        return true;
    }

    public int GetCardsToFuse(CardRarityIdentifier fromIdentifier)
    {
        CardRarityRecord record = GetDataSheetRecord(fromIdentifier);
        return record.cardsToFuse;
    }

    public int GetCardsRequiredForPromote(CardRarityIdentifier fromIdentifier)
    {
        CardRarityRecord record = GetDataSheetRecord(fromIdentifier);
        return record.cardsToPromote;
    }

    public Color GetRarityColor(CardRarityIdentifier identifier)
    {
        CardRarityRecord record = GetDataSheetRecord(identifier);
        return record.rarityColor;
    }

    /// <summary>
    /// Counts loaded records. This can differ from the length of GetRarityList, because that list
    /// comes from the enum, not the sheet.
    /// </summary>
    public int RarityCount
    {
        get
        {
            return dataSheetRecords.Count;
        }
    }

    /// <summary>
    /// Returns the cached array itself, so a caller that writes into it changes what later callers
    /// see.
    /// </summary>
    public CardRarityIdentifier[] GetRarityList()
    {
        return allRarityEntries;
    }

    /// <summary>
    /// Builds a key from the enum name alone, with no record lookup; for example, Legendary gives
    /// "rarity_legendary".
    /// </summary>
    public string GetRarityName(CardRarityIdentifier identifier)
    {
        return string.Format("rarity_{0}", identifier.ToString().ToLowerInvariant());
    }
}

public class CardRarityRecord : DataSheetRecord<CardRarityRecordRaw, CardRarityIdentifier>
{
    public int cardsToPromote;
    public int promoteCost;
    public int cardsToFuse;
    public Color rarityColor;

    public CardRarityRecord(CardRarityRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    public override void ParseDataRaw(CardRarityRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        cardsToPromote = recordRaw.cardstopromote;
        promoteCost = recordRaw.promotecost;
        cardsToFuse = recordRaw.cardstofuse;

        // The bool result is ignored, so a colour string that fails to parse does not stop the
        // record from parsing, and the field keeps whatever TryParseHtmlString writes. A string
        // such as "#FF8800" parses to the matching colour.
        ColorUtility.TryParseHtmlString(recordRaw.raritycolor, out rarityColor);
    }
}

[Serializable]
public class CardRarityRecordRaw: DataSheetRecordRaw
{
    public int cardstopromote;
    public int promotecost;
    public int cardstofuse;
    public string raritycolor;
}
