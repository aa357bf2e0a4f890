/*
 * Holds one parsed town shop row: placement, reward, in-game price, store ids with older
 * counterparts, fallback prices and an active flag. ParseDataRaw runs the base parser first, then
 * maps text columns to enums with fallbacks. SKUId and OldSKUId give the store id or, when it is
 * empty, the identifier name.
 */
using UnityEngine;
using IdentifierExtensions;

public class TownRecord : DataSheetRecord<TownRecordRaw, TownIdentifier>
{
    public string title;
    public BuyLocation buyLocation;
    public int bonusValue;
    public InsideBannerType extraLabel;
    public RewardCategory rewardCategory;
    public string rewardValue;
    public BPCurrencyType ingameCostCurrency;
    public int ingameCost;
    public int oldIngameCost;
    public string googlePlayStoreId;
    public string iOSStoreId;
    public string oldGooglePlayStoreId;
    public string oldiOSStoreId;
    public float fallbackPrice;
    public float oldFallbackPrice;
    public bool isActive;

    /// <summary>
    /// Each value carries an uppercase text in its Identifier attribute; the buylocation column is
    /// parsed into this enum with TryParseIdentifierEnum.
    /// </summary>
    public enum BuyLocation
    {
        [Identifier("NONE")]
        None = 0,
        [Identifier("BANK")]
        Bank,
        [Identifier("STORE")]
        Store,
        [Identifier("PEDDLER")]
        Peddler
    }

    public TownRecord(TownRecordRaw recordRaw) : base(recordRaw)
    {
    }

    /// <summary>
    /// Gives an empty string when the "town_bank_bonustext" translation is empty. Otherwise
    /// bonusValue, formatted by GUIUtil.CalculateNumberString, is placed into the pattern's {0}.
    /// </summary>
    public string BonusText
    {
        get
        {
            string bonusPattern = TSLocalization.GetTranslation("town_bank_bonustext", false, true);
            if (string.IsNullOrEmpty(bonusPattern))
            {
                return string.Empty;
            }

            
            string bonusFormatted = GUIUtil.CalculateNumberString(bonusValue);
            return string.Format(bonusPattern, bonusFormatted);
        }
    }

    /// <summary>
    /// Depends only on the Google Play store id; the iOS id fields take no part in this test or in
    /// SKUId.
    /// </summary>
    public bool IsIAP
    {
        get { return !string.IsNullOrEmpty(IAPId); }
    }

    private string IAPId
    {
        get
        {
            return googlePlayStoreId;
        }
    }

    private string OldIAPId
    {
        get
        {
            return oldGooglePlayStoreId;
        }
    }

    /// <summary>
    /// A non-IAP row uses its identifier name as the SKU, so this is never empty.
    /// </summary>
    public string SKUId
    {
        get
        {
            string sku = IAPId;
            if (string.IsNullOrEmpty(sku))
            {
                sku = this.identifier.ToString();
            }
            return sku;
        }
    }

    public string OldSKUId
    {
        get
        {
            string sku = OldIAPId;
            if (string.IsNullOrEmpty(sku))
            {
                sku = this.identifier.ToString();
            }
            return sku;
        }
    }

    public override void ParseDataRaw(TownRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
        title = recordRaw.title;
        // The parse result is not checked here, unlike extralabel and rewardcategory below, which
        // fall back to None on failure.
        recordRaw.buylocation.TryParseIdentifierEnum(out buyLocation);
        bonusValue = recordRaw.bonusvalue;
        if (!recordRaw.extralabel.TryParseIdentifierEnum(out extraLabel))
        {
            extraLabel = InsideBannerType.None;
        }
        if (!recordRaw.rewardcategory.TryParseIdentifierEnum(out rewardCategory))
        {
            rewardCategory = RewardCategory.None;
        }
        rewardValue = recordRaw.rewardvalue;
        ingameCostCurrency = CurrencyIcons.StringToCurrencyType(recordRaw.ingamecostcurrency);
        ingameCost = recordRaw.ingamecost;
        oldIngameCost = recordRaw.oldingamecost;
        googlePlayStoreId = recordRaw.googleplaystoreid;
        iOSStoreId = recordRaw.iosstoreid;
        oldGooglePlayStoreId = recordRaw.oldgoogleplaystoreid;
        oldiOSStoreId = recordRaw.oldiosstoreid;
        fallbackPrice = recordRaw.fallbackprice;
        oldFallbackPrice = recordRaw.oldfallbackprice;
        // The flag is true only when the active column, uppercased, equals "TRUE"; every other
        // text means inactive.
        isActive = (recordRaw.active.ToUpper() == "TRUE");
    }
}
