/*
 * Renders one bank offer inside a row (background colour, banner, icon, localized title, reward,
 * bonus and price) and handles the buy press and the reward celebration. UpdateVisuals must run
 * first, because it stores the owning row and the record that OnPressBuy and ShowRewardForId read
 * later. A buy press goes to the owning BankRowCell with the record's identifier. ShowRewardForId
 * then flies particles from the bank image to the player stats bar and shows text flyoffs. Both
 * handlers check scene state before acting.
 */
using System;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class BankCell : MonoBehaviour, ITownPurchaseSource
{
    [Header("Project")]
    [SerializeField] private ParticleToTargetEmitter goldParticlePrefab = null;
    [SerializeField] private ParticleToTargetEmitter starsParticlePrefab = null;
    [SerializeField] private UIReceivedCurrencyFlyoff uiTextFlyoffPrefab = null;

    [Header("Internal")]
    [SerializeField] private GameObject mainContainer = null;
    [SerializeField] private TownCellInsideBanner banner = null;
    [SerializeField] private Image backgroundGradient = null;
    [SerializeField] private RawImage bankImage = null;
    [SerializeField] private Text bankTitleText = null;
    [SerializeField] private Image rewardImage = null;
    [SerializeField] private Text rewardText = null;
    [SerializeField] private Text bonusText = null;
    [SerializeField] private Transform uiTextFlyoffParent = null;

    [Header("Buttons")]
    [SerializeField] private TownCellBuyButton buyNormalButton = null;
    [SerializeField] private TownCellBuyButton buyOnSaleButton = null;

    private BankRowCell owner;
    private TownRecord cachedRecord;

    public void UpdateVisuals(BankRowCell owner, BankRowCellData.BankEntryData data)
    {
        // The record is read before the active check below, so data must be non-null when this
        // method is called.
        TownRecord record = data.townRecord;
        this.owner = owner;
        this.cachedRecord = record;

        //--- Enabled / Disabled?
        bool betterIsActive = data == null || data.townRecord.isActive;
        mainContainer.SetActive(betterIsActive);
        if (!betterIsActive)
        {
            return;
        }

        //--- Ribbon
        bool hasBestValueBar = false;
        Color backgroundColor = TownCellInsideBanner.GetBackgroundColor(record.extraLabel, hasBestValueBar);
        GUIUtil.SetImageColor(this.backgroundGradient, backgroundColor);

        banner.Set(record.extraLabel, backgroundColor);

        //--- Bank Image
        string bankImageString = record.identifier.ToString().ToLowerInvariant();
        IconBundle.LoadIconToImage(bankImage, IconFolderTypes.Bank, IconSizeTypes.X512, bankImageString);
        
        string localizedName = DataManager.TownModel.GetTitleName(record.identifier);
        GUIUtil.SetTextLocalization(this.bankTitleText, localizedName);

        // Reward
        BPCurrencyType rewardCurrencyType = BPCurrencyType.Gold;
        if (record.rewardCategory == RewardCategory.Gold)
        {
            rewardCurrencyType = BPCurrencyType.Gold;
        }
        else if (record.rewardCategory == RewardCategory.Stars)
        {
            rewardCurrencyType = BPCurrencyType.Stars;
        }

        var rewardIconSprite = CurrencyIcons.GetOutlineSprite(rewardCurrencyType, CurrencyIcon.Size.x60);
        GUIUtil.SetImageSprite(rewardImage, rewardIconSprite);

        // Check if the reward value is actually a number
        int rewardValue;
        // A numeric value such as "250" is shown as a formatted number. Text such as "2x Faster",
        // and also "0", falls through and is shown as the raw string.
        if (Int32.TryParse(record.rewardValue, out rewardValue) && rewardValue != 0)
        {
            // Is a number
            GUIUtil.SetTextNumber(rewardText, rewardValue);
        }
        else
        {
            // Eg, '2x Faster', string
            GUIUtil.SetText(rewardText, record.rewardValue);
        }

        // The bonus label is shown only for a non-zero bonusValue; its text comes from
        // record.BonusText, not from bonusValue.
        bool hasBonus = record.bonusValue != 0;
        GUIUtil.SetActive(this.bonusText, hasBonus);
        if (hasBonus)
        {
            GUIUtil.SetText(bonusText, record.BonusText);
        }

        // Extra Data
        string iapCostString = string.Empty;
        string iapOldCostString = string.Empty;
        BPCurrencyType townCurrencyCost = BPCurrencyType.None;

        // IAP offers take localized store price strings looked up by the current and old SKU ids
        // and leave the cost currency as None. In-game offers format the numeric costs and pass
        // their cost currency to the buttons.
        if (record.IsIAP)
        {
            iapCostString = SingleSceneSingleton<ObverenIAP>.Instance.GetPriceStringForIAP(record.SKUId);
            iapOldCostString = SingleSceneSingleton<ObverenIAP>.Instance.GetPriceStringForIAP(record.OldSKUId);
        }
        else
        {
            iapCostString = GUIUtil.CalculateNumberString(record.ingameCost);
            iapOldCostString = GUIUtil.CalculateNumberString(record.oldIngameCost);
            townCurrencyCost = record.ingameCostCurrency;
        }

        buyNormalButton.Set(!hasBestValueBar, townCurrencyCost, iapCostString, iapOldCostString);
        buyOnSaleButton.Set(hasBestValueBar, townCurrencyCost, iapCostString, iapOldCostString);
    }

    #region View Events
    public void OnPressBuy()
    {
        // Presses are ignored while no RewardManager exists or while it is already showing
        // rewards.
        if (!SingleSceneSingleton<RewardManager>.Exists ||
            SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
        {
            return;
        }

        this.owner.OnPressBuy(this, cachedRecord.identifier);
    }

    public void ShowRewardForId(TownIdentifier identifier, object extraData)
    {
        // Several cells may receive this call, so a cell ignores (with a warning) any identifier
        // that is not the one it cached in UpdateVisuals.
        if (cachedRecord.identifier != identifier)
        {
            Debug.LogWarning(
                "BankCell::ShowRewardForId raised, but identifier is not of this cell! " +
                "param = " + identifier + ", cached = " + cachedRecord.identifier);
            return;
        }

        Color flyoffColor = Color.white;
        // The particle prefab and the stats-bar target depend on the reward category. Any other
        // category plays no particles and keeps the white flyoff colour.
        if (cachedRecord.rewardCategory == RewardCategory.Gold)
        {
            flyoffColor = new Color(0.9764706f, 0.77254903f, 0.22352941f, 1f);
            ParticleToTarget goldTarget = SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.GetGoldParticleTarget();
            PlayParticles(goldParticlePrefab, goldTarget);
        }
        else if (cachedRecord.rewardCategory == RewardCategory.Stars)
        {
            flyoffColor = new Color(0.9764706f, 0.77254903f, 0.22352941f, 1f);
            ParticleToTarget starsTarget = SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.GetStarsParticleTarget();
            PlayParticles(starsParticlePrefab, starsTarget);
        }

        int rewardAmount;
        // TryParse leaves rewardAmount at 0 for non-numeric rewards, so a value like "2x Faster"
        // produces "+0" and "YOU RECEIVED 0 ...".
        Int32.TryParse(cachedRecord.rewardValue, out rewardAmount);

        UIReceivedCurrencyFlyoff flyoff = Instantiate(uiTextFlyoffPrefab, uiTextFlyoffParent);
        flyoff.PlayInstance(flyoffColor, rewardAmount, "+{0}");

        string receivedFormat = "YOU RECEIVED {0} {1}";
        // The category is printed by its enum name, e.g. 250 gold gives "YOU RECEIVED 250 Gold".
        string txtLikeMainMenu = string.Format(receivedFormat, rewardAmount.ToString(), cachedRecord.rewardCategory.ToString());
        UICommonFlyoff.Play(txtLikeMainMenu);
    }
    #endregion

    private void PlayParticles(ParticleToTargetEmitter particlePrefab, ParticleToTarget toTarget)
    {
        // Particles start at the bank image and are driven by the UIParticleMoveToPlayer found for
        // this cell's own scene.
        Transform fromTransform = bankImage.transform;
        UIParticleMoveToPlayer particleMover = UIParticleMoveToPlayer.Get(gameObject.scene);
        particleMover.PlayParticleFromTo(particlePrefab, fromTransform, toTarget);
    }
}
