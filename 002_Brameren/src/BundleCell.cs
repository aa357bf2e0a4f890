/*
 * Shows the currently active starter bundle: localized title and subtitle, store price, reward
 * amounts, class description lines and a value badge. For the promo bundle it also shows a live
 * countdown. It reloads when its row updates it or when the bundle system raises OnBundlesChanged,
 * which it listens to only while enabled. The timer refreshes every frame. Pressing buy opens the
 * bundle screen through the menu manager instead of purchasing, unless rewards are being shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IdentifierExtensions;

public class BundleCell : MonoBehaviour
{
    [SerializeField]
    private GameObject timerContainer;
    [SerializeField]
    private Text timerText;

    [SerializeField]
    private Text bundleTitleText;
    [SerializeField]
    private Text bundleSubtitleText;
    [SerializeField]
    private Text bundlePricingText;

    [SerializeField]
    private TextContainer goldReward;
    [SerializeField]
    private TextContainer starsReward;
    [SerializeField]
    private TextContainer spursReward;
    [SerializeField]
    private TextContainer classUnlockReward;
    [SerializeField]
    private TextContainer classCardsReward;
    [SerializeField]
    private TextContainer pokerCardsReward;
    [SerializeField]
    private Text[] classDescriptionTexts;
    [SerializeField]
    private TextContainer valueBadge;


    /////////////////////////////////////////////////////////////////////////////
    // Initialization:
    /////////////////////////////////////////////////////////////////////////////
    private void OnEnable()
    {
        MetaGame.Bundle.OnBundlesChanged += OnBundlesChanged;
    }

    private void OnDisable()
    {
        // Guards against the bundle system being gone by the time this cell is disabled.
        if (MetaGame.Bundle != null)
        {
            MetaGame.Bundle.OnBundlesChanged -= OnBundlesChanged;
        }
    }

    private void Update()
    {
        // Runs every frame so the promo countdown text stays current.
        UpdateTimer();
    }


    /////////////////////////////////////////////////////////////////////////////
    // Bundle:
    /////////////////////////////////////////////////////////////////////////////
    public void UpdateVisuals(BundleRowCell owner, StoreRowCellData.StoreEntryData data)
    {
        // Both arguments are ignored; the cell always shows whichever starter bundle is active.
        Reload();
    }

    private void OnBundlesChanged()
    {
        Reload();
    }

    private void Reload()
    {
        BundleIdentifier bundleIdentifier = MetaGame.Bundle.GetActiveStarterBundleIdentifier();

        // With no active bundle, nothing is updated and the previous contents stay.
        if (bundleIdentifier == BundleIdentifier.None)
        {
            return;
        }

        // The lowercased identifier is inserted into every localization key used for this bundle.
        string template = bundleIdentifier.GetIdentifier().ToLower();
        
        GUIUtil.SetTextLocalization(bundleTitleText, String.Format("bundle_{0}_title", template));
        GUIUtil.SetTextLocalization(bundleSubtitleText, String.Format("bundle_{0}_subtitle", template));

        TownIdentifier townIdentifierForBundle;
        // The price is set only when a town record is linked to the bundle; otherwise the pricing
        // text keeps its last value.
        if (DataManager.TownModel.TryGetTownIdByBundleId(bundleIdentifier, out townIdentifierForBundle))
        {
            TownRecord townRecord = DataManager.TownModel.GetRecord(townIdentifierForBundle);
            string priceString = SingleSceneSingleton<ObverenIAP>.Instance.GetPriceStringForIAP(townRecord.SKUId);
            GUIUtil.SetText(bundlePricingText, priceString);
        }

        UpdatePrizeValues();
        UpdateTimer();
    }

    private void UpdatePrizeValues()
    {
        // Reads the active bundle again without the None check, so it relies on Reload having
        // already confirmed a bundle.
        BundleIdentifier bundleIdentifier = MetaGame.Bundle.GetActiveStarterBundleIdentifier();
        string template = bundleIdentifier.GetIdentifier().ToLower();
        
        BundleRecord record = DataManager.BundleModel.GetRecord(bundleIdentifier);

        // Gold:
        string goldString = GUIUtil.CalculateNumberString(record.rewardGold);
        // Each reward row is visible only when its amount is above zero, but its text is set
        // either way.
        goldReward.Set(record.rewardGold > 0, goldString);

        // Stars:
        string starsString = GUIUtil.CalculateNumberString(record.rewardStars);
        starsReward.Set(record.rewardStars > 0, starsString);

        // Spurs:
        string spursString = GUIUtil.CalculateNumberString(record.rewardSpurs);
        spursReward.Set(record.rewardSpurs > 0, spursString);

        // Poker:
        string pokerBoxKey = String.Format("bundle_{0}_reward_pokercards_text", template);
        pokerCardsReward.Set(record.rewardPokerCards.Count > 0, TSLocalization.GetTranslation(pokerBoxKey));

        // Class Unlock:
        PlayerClassIdentifier unlockIdentifier = record.rewardClassUnlock;
        // With no class unlock, the key is empty and the row is hidden.
        string unlockKey = unlockIdentifier != PlayerClassIdentifier.None ? String.Format("class_{0}_name", unlockIdentifier.GetIdentifier().ToLower()) : string.Empty;
        classUnlockReward.Set(record.rewardClassUnlock != PlayerClassIdentifier.None, TSLocalization.GetTranslation(unlockKey));

        // Class Cards:
        int classCardValue = record.rewardClassCards.Count > 0 ? record.rewardClassCards[0].amount : 0;
        string classCardValueString = GUIUtil.CalculateNumberString(classCardValue);
        string classCardsString = string.Format("{0}", classCardValueString);
        classCardsReward.Set(record.rewardClassCards.Count > 0, classCardsString);

        // Class Cards description texts:
        string templateDescription = "bundle_{0}_reward_classdescription_text_{1}";
        // One key per description text, numbered from 0 by array position.
        for (int i = 0; i < classDescriptionTexts.Length; i++)
        {
            string key = string.Format(templateDescription, template, i.ToString());
            GUIUtil.SetTextLocalization(classDescriptionTexts[i], key);
        }

        // Value text:
        string value = bundleIdentifier == BundleIdentifier.HowdyPromo ? "20" : "10";
        valueBadge.Set(true, value);
    }

    private void UpdateTimer()
    {
        BundleIdentifier bundleIdentifier = MetaGame.Bundle.GetActiveStarterBundleIdentifier();

        // Only HowdyPromo has an end time, so the timer is hidden for every other bundle, None
        // included.
        if (bundleIdentifier == BundleIdentifier.HowdyPromo)
        {
            float secondsLeft = MetaGame.Bundle.GetSecondsUntilStarterBundlePromoEnd();
            string timerString = TimeToStringUtil.SecondsToStringDynamic(secondsLeft, true);
            GUIUtil.SetText(timerText, timerString);

            GUIUtil.SetActive(timerContainer, true);
        }
        else
        {
            GUIUtil.SetActive(timerContainer, false);
        }
    }

    public void OnPressBuy()
    {
        // Presses are ignored when no RewardManager exists or rewards are on screen.
        if (!SingleSceneSingleton<RewardManager>.Exists || SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
        {
            return;
        }

        SingleSceneSingleton<MenuGUIManager>.Instance.PushBundleOnRoot();
    }



    /// <summary>
    /// Pairs a reward row's container with its text so that visibility and value are set together.
    /// </summary>
    [Serializable]
    private class TextContainer
    {
        [SerializeField]
        public GameObject container;
        [SerializeField]
        public Text text;

        public void Set(bool active, string textString)
        {
            GUIUtil.SetActive(container, active);
            GUIUtil.SetText(text, textString);
        }
    }
}
