/*
 * Serves town shop rows: lookups by identifier, bundle or store SKU, price checks and banner
 * colors. GetRecord, GetAllRecords, GetAllRecordsFor and TryGetTownIdByBundleId scan every stored
 * record and skip those whose isActive flag is false. The IAP, price and title methods work on any
 * record found by identifier or SKU and do not look at isActive. Banner colors come from settings,
 * keyed by reward category.
 */
using UnityEngine;
using IdentifierExtensions;
using System.Collections.Generic;
using System;

public class TownModel : DataSheetModel<TownRecord, TownRecordRaw, TownIdentifier>
{
    public TownModel() { }

    public override TownRecord CreateDataSheetRecordInstance(TownRecordRaw recordRaw)
    {
        return new TownRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.Town;
    }

    protected override int IdentifierToInt(TownIdentifier identifier)
    {
        return (short)identifier;
    }

    /// <summary>
    /// A linear scan over all records rather than the base lookup, so it costs one pass per call
    /// and returns null for an inactive row.
    /// </summary>
    public TownRecord GetRecord(TownIdentifier identifier)
    {
        foreach (var record in dataSheetRecords.Values)
        {
            if (!record.isActive)
            {
                continue;
            }

            if (record.identifier == identifier)
            {
                return record;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a new list on every call, so callers may change it without affecting the stored
    /// records.
    /// </summary>
    public List<TownRecord> GetAllRecords()
    {
        List<TownRecord> records = new List<TownRecord>();
        foreach (var record in dataSheetRecords.Values)
        {
            if (!record.isActive)
            {
                continue;
            }
            records.Add(record);
        }
        return records;
    }

    public List<TownRecord> GetAllRecordsFor(TownRecord.BuyLocation buyLocation)
    {
        List<TownRecord> records = new List<TownRecord>();
        foreach (var record in dataSheetRecords.Values)
        {
            if (!record.isActive)
            {
                continue;
            }

            if (record.buyLocation != buyLocation)
            {
                continue;
            }

            records.Add(record);
        }
        return records;
    }

    /// <summary>
    /// None and any category without its own case share the default banner setting. The color is
    /// whatever TryGetValue writes, since its result is not checked.
    /// </summary>
    public Color GetBannerColorForCategory(RewardCategory category)
    {
        Color bannerColor;
        switch (category)
        {
            case RewardCategory.None:
            default:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ShopBannerDefaultColor, out bannerColor);
                break;
            case RewardCategory.Stars:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ShopBannerCurrencyColor, out bannerColor);
                break;
            case RewardCategory.Gear:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ShopBannerGearColor, out bannerColor);
                break;
            case RewardCategory.Strongbox:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ShopBannerStrongboxColor, out bannerColor);
                break;
			case RewardCategory.Pokerbox:
				DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ShopBannerPokerboxColor, out bannerColor );
			break;
            case RewardCategory.Bundle:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.ShopBannerBundleColor, out bannerColor);
                break;
        }
        return bannerColor;
    }

    /// <summary>
    /// Only active Bundle-category rows are compared, with rewardValue parsed as a
    /// BundleIdentifier. The first match in dictionary enumeration order wins; when there is none,
    /// false is returned with the default town identifier.
    /// </summary>
    public bool TryGetTownIdByBundleId(BundleIdentifier searchBundleId, out TownIdentifier townIdentifier)
    {
        foreach (var record in dataSheetRecords.Values)
        {
            if (!record.isActive)
            {
                continue;
            }

            if (record.rewardCategory != RewardCategory.Bundle)
            {
                continue;
            }

            BundleIdentifier bundleId = record.rewardValue.ParseIdentifierEnum<BundleIdentifier>();
            if (bundleId == searchBundleId)
            {
                townIdentifier = record.identifier;
                return true;
            }
        }

        townIdentifier = default(TownIdentifier);
        return false;
    }

    /// <summary>
    /// Compares against SKUId, which falls back to the identifier's name for rows without a store
    /// id, so that name also matches. Returns the default identifier when nothing matches.
    /// </summary>
    public TownIdentifier GetTownIdForIAP(string iap)
    {
        foreach (var record in dataSheetRecords.Values)
        {
            if (record.SKUId == iap)
            {
                return record.identifier;
            }
        }

        return default(TownIdentifier);
    }

    /// <summary>
    /// Null means no record; otherwise the store id, or the identifier name when the row has none.
    /// </summary>
    public string GetIAPForId(TownIdentifier identifier)
    {
        TownRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return null;
        }

        return record.SKUId;
    }

    public bool IsIAP(TownIdentifier townIdentifier)
    {
        TownRecord record = GetDataSheetRecord(townIdentifier);
        if (record == null)
        {
            return false;
        }

        return record.IsIAP;
    }

    /// <summary>
    /// Both outs are set before any return, so they hold defaults on every false result. Returns
    /// false for store-bought items and for missing rows. IsIAP looks the record up once and this
    /// method looks it up again.
    /// </summary>
    public bool TryGetIngameCurrencyToPurchase(TownIdentifier townIdentifier, out BPCurrencyType currencyTypeToPurchaseItem, out long currencyAmountToPurchaseItem)
    {
        currencyTypeToPurchaseItem = default(BPCurrencyType);
        currencyAmountToPurchaseItem = 0;

        if (IsIAP(townIdentifier))
        {
            return false;
        }

        TownRecord record = GetDataSheetRecord(townIdentifier);
        if (record == null)
        {
            return false;
        }

        currencyTypeToPurchaseItem = record.ingameCostCurrency;
        currencyAmountToPurchaseItem = record.ingameCost;
        return true;
    }

    /// <summary>
    /// Gear rewards take their title from the gear model; any other row gets a formatted text built
    /// from its identifier name in lowercase. For example, an identifier named Abc yields
    /// "town_abc_title". A missing row gives an empty string.
    /// </summary>
    public string GetTitleName(TownIdentifier identifier)
    {
        TownRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return string.Empty;
        }

        if (record.rewardCategory == RewardCategory.Gear)
        {
            GearIdentifier gearIdentifier = record.rewardValue.ParseIdentifierEnum<GearIdentifier>();
            return DataManager.GearModel.GetGearName(gearIdentifier);
        }

        string lowerCaseIdentifier = record.identifier.ToString().ToLowerInvariant();
        return string.Format("town_{0}_title", lowerCaseIdentifier);
    }
}
