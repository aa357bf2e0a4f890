/*
 * Drives one strongbox slot in the menu. UpdateData turns a StrongboxSlotData into visible state:
 * the idle, countdown, ready or empty containers, a chest image tinted with the colours from
 * SetColors, and a wanted multiplier badge. OnPressChestButton acts on the cached slot. An idle
 * slot starts its countdown, applied locally first and reverted if the request fails. A counting
 * or ready slot is opened once the player has enough stars for any skip cost, and the rewards are
 * handed to the RewardManager. PlayChestReveal waits for data, then plays a reveal effect before
 * applying it.
 */
using System;
using System.Collections;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class StrongboxCell : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds between placing the reveal effect at its start and playing it.
    /// </summary>
    private const float waitTimeToShow = 0.8f;

    [SerializeField] private Transform buttonLocation;
    [SerializeField] private GameObject emptyContainer;
    [SerializeField] private ChestContainer chestContainer;
    [SerializeField] private IdleContainer idleContainer;
    [SerializeField] private CountdownContainer countdownContainer;
    [SerializeField] private GameObject readyContainer;
    [SerializeField] private GameObject wantedMultiplierContainer;
    [SerializeField] private Text wantedMultiplierValue;

    [Header("Chest Reveal")]
    [SerializeField] private TSEffectsGroup chestRevealEffect;

    private StrongboxSlotData cachedData;
    private int skipCountdownCost;
    private Color idleColor;
    private Color countdownColor;
    private Color readyColor;
    private Coroutine activeChestReveal;
    /// <summary>
    /// Tutorial anchor object, created once under buttonLocation and renamed on later updates.
    /// </summary>
    private GameObject lookUpInstance;

    /// <summary>
    /// Remembers which identifier cachedStrongboxTexture belongs to, so the texture is reloaded
    /// only when the slot's strongbox type differs.
    /// </summary>
    private StrongboxIdentifier cachedStrongboxIdentifier;
    private Texture2D cachedStrongboxTexture;

    public Coroutine PlayChestReveal()
    {
        activeChestReveal = StartCoroutine(PlayChestRevealRoutine());
        return activeChestReveal;
    }

    private IEnumerator PlayChestRevealRoutine()
    {
        // Waits frame by frame until UpdateData has cached a slot, because the reveal ends by
        // reapplying that data.
        while(cachedData == null)
        {
            yield return null;
        }

        // Puts the reveal effect at time 0 for the 0.8 second wait before it plays.
        chestRevealEffect.SampleTweens(0, false);

        yield return CoroutineUtil.WaitForSecondsRealtime(waitTimeToShow);

        chestRevealEffect.Play(true);

        yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);

        // The cached state now matches itself, so shouldAnimateInCache evaluates false on this
        // pass; the empty container is hidden and idle details can show.
        UpdateData(cachedData);
    }

    private void OnDisable()
    {
        //hack: Fix to not stop this coroutine when we change states (since our coroutine is routing through the MetaGame)
        if (SingleSceneSingleton<MetaGame>.Exists)
        {
            return;
        }
        // Without MetaGame, a reveal interrupted by disabling is completed at once: the effect
        // jumps to its end and the cached data is applied.
        if (activeChestReveal != null)
        {
            StopCoroutine(activeChestReveal);
            chestRevealEffect.SkipToEnd();
            UpdateData(cachedData);
        }
    }

    public void SetColors(Color idleColor, Color countdownColor, Color readyColor)
    {
        this.idleColor = idleColor;
        this.countdownColor = countdownColor;
        this.readyColor = readyColor;
    }

    public void UpdateData(StrongboxSlotData data, bool forced = false)
    {
        // Compares with the previous data before replacing it; the very first call always counts
        // as a state change.
        bool isSameState = (cachedData != null) && cachedData.state == data.state;
        cachedData = data;

        SlotState state = cachedData.state;
        // Animate-in applies only on a state change. While it applies, the idle details stay
        // hidden and the empty container stays on.
        bool shouldAnimateInCache = !isSameState && cachedData.shouldAnimateInCache;
        if (shouldAnimateInCache == false && state == SlotState.Idle)
        {
            string openTimeString = DataManager.StrongboxModel.GetOpenTimeString(cachedData.strongboxIdentifier);
            int townTierIndex = cachedData.townTierIdentifier;
            idleContainer.SetValues(true, openTimeString, townTierIndex);
        } else {
            idleContainer.SetValues(false, string.Empty, 0);
        }

        //hack: We need to check if the status is countdown but our time is already done. This usually happens on reload. We need to just set the state to ready
        float timeToPass = MetaGame.StrongBox.GetTimeLeftInSecondsToOpenStrongbox(cachedData);
        if (state == SlotState.Countdown && timeToPass < 0)
        {
            // Only the local variable changes; cachedData.state stays Countdown.
            state = SlotState.Ready;
        }

        if (state == SlotState.Countdown)
        {
            float countdownSpeedMultiplier;
            if (DataManager.SettingsModel.TryGetValue(SettingsIdentifier.StrongboxCountdownSpeedMultiplier, out countdownSpeedMultiplier) == false)
            {
                // Used when settings hold no multiplier.
                countdownSpeedMultiplier = 0.5f;
            }

            // The cost is minutes left times the multiplier, rounded up. For example, 300 s at 0.5
            // gives 300 / 60 * 0.5 = 2.5, so the cost is 3 stars.
            skipCountdownCost = Mathf.CeilToInt(timeToPass / 60 * countdownSpeedMultiplier);
            string timeToString = TimeToStringUtil.SecondsToStringDynamic(timeToPass, true);
            countdownContainer.SetValues(true, timeToString, skipCountdownCost);
        }
        else
        {
            skipCountdownCost = 0;
            countdownContainer.SetValues(false, string.Empty, 0);
        }

        // The empty container stays visible while animating in, even though the chest is shown as
        // well.
        emptyContainer.SetActive((shouldAnimateInCache) || state == SlotState.Empty);
        readyContainer.SetActive(state == SlotState.Ready);

        Color gradientColor = GetColorForGradient(state);
        if (shouldAnimateInCache || state != SlotState.Empty)
        {
            if (cachedStrongboxIdentifier != data.strongboxIdentifier)
            {
                cachedStrongboxTexture = DataManager.StrongboxModel.GetStrongboxTexture(data.strongboxIdentifier);
                cachedStrongboxIdentifier = data.strongboxIdentifier;
            }
            chestContainer.SetValues(true, gradientColor, cachedStrongboxTexture);
        }
        else
        {
            chestContainer.SetValues(false, gradientColor, null);
        }

        // The badge shows only for multipliers above 1, though its text is set every time.
        GUIUtil.SetActive(wantedMultiplierContainer, data.wantedMultiplier > 1);
        GUIUtil.SetText(wantedMultiplierValue, data.wantedMultiplier.ToString());

        if (TutorialStepMessenger.IsInTutorial)
        {
            // The name carries the slot index, so slot 2 gives "Tutorial_LockTo_StrongboxSlot2".
            // On creation it is also set as the reference name.
            string refName = "Tutorial_LockTo_StrongboxSlot" + data.slotIndex;
            if (lookUpInstance == null)
            {
                lookUpInstance = new GameObject(refName, typeof(RectTransform), typeof(GalraTix.SceneObjectReference));
                lookUpInstance.GetComponent<GalraTix.SceneObjectReference>().SetReferenceName(refName);
                lookUpInstance.transform.SetParent(buttonLocation, false);
                TutorialButtonStep.CheckForGameObjectInUpdate = true;
            }
            else
            {
                lookUpInstance.name = refName;
            }
        }
    }

    private Color GetColorForGradient(SlotState state)
    {
        switch (state)
        {
            case SlotState.Idle:
                return idleColor;
            case SlotState.Countdown:
                return countdownColor;
            case SlotState.Ready:
                return readyColor;
            case SlotState.Empty:
            // Empty and any unlisted state use white.
            default:
                return Color.white;
        }
    }

    public void OnPressChestButton()
    {
        if (cachedData == null)
        {
            return;
        }

        // Presses are ignored while rewards are on screen or when no RewardManager exists, since a
        // successful open ends by showing rewards through it.
        if (SingleSceneSingleton<RewardManager>.Exists == false || SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards == true)
        {
            return;
        }

        if (cachedData.state == SlotState.Idle)
        {
            //If there's already a strongbox running, don't allow them to open another one
            if (MetaGame.StrongBox.IsOpeningAnyStrongbox())
            {
                TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_strongbox_otheropening_title", "popup_strongbox_otheropening_message", null);
                return;
            }

            //update locally first
            cachedData.state = SlotState.Countdown;
            cachedData.countdownStartedTimestamp = Brameren.TimeHelper.nowDT;
            MetaGame.StrongBox.StrongboxLocalUpdateSlotData(cachedData);

            // If the request fails, the local change is undone: the state returns to Idle and the
            // timestamp to default(DateTime).
            MetaGame.StrongBox.StrongboxStartCountdown(cachedData.slotIndex, delegate (bool success)
            {
                if (!success)
                {
                    cachedData.state = SlotState.Idle;
                    cachedData.countdownStartedTimestamp = default(DateTime);
                    MetaGame.StrongBox.StrongboxLocalUpdateSlotData(cachedData);
                }
            });
        }
        else if (cachedData.state == SlotState.Countdown || cachedData.state == SlotState.Ready)
        {
            // Despite its name, this holds the player's current star balance, which is compared
            // with the skip cost.
            long starsCost = SingleSceneSingleton<PlayerProfile>.Instance.Stars.value;
            // A ready slot opens for free: UpdateData sets skipCountdownCost to 0 outside a
            // countdown.
            if (skipCountdownCost > starsCost)
            {
                // diff is how many stars are missing; for example, a cost of 3 with 1 owned gives
                // 2.
                long diff = skipCountdownCost - starsCost;
                Action<int> onButtonPress = (int result) => { return; };
                BPPopup.PushNotEnoughCurrencyMessage(BPCurrencyType.Stars, diff, onButtonPress);
                return;
            }

            // The overlay count is raised before the request and lowered first in the callback,
            // whether or not the open succeeded.
            MasterOverlay.Inc();
            MetaGame.StrongBox.StrongboxOpen(cachedData.slotIndex, delegate (bool success, CompleteRewardData reward)
            {
                MasterOverlay.Desc();
                if (!success) return;
                // A tutorial step waiting on a button press advances after a successful open.
                if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsButton())
                {
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                }

                //update the data locally to empty
                cachedData.state = SlotState.Empty;
                MetaGame.StrongBox.StrongboxLocalUpdateSlotData(cachedData);

                if (reward != null)
                {
                    SingleSceneSingleton<RewardManager>.Instance.PrepareReward(reward);
                }
                // Called even when no reward came back.
                SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();

                //create analytics events
                AnalyticsProduct starsProduct = new AnalyticsProduct();
                // Stars are reported only when a skip cost applied; opening a ready slot sends an
                // empty stars product.
                if (skipCountdownCost > 0)
                {
                    starsProduct.AddVirtualCurrency(BPCurrencyType.Stars, skipCountdownCost);
                }
                AnalyticsProduct rewardsProduct = MetaAnalytics.CreateProductFromRewards(reward);

                MetaAnalytics.SendPurchaseEvent(success, "strongboxopen", starsProduct, rewardsProduct);
            });
        }
    }

    #region Structs
    [System.Serializable]
    public class ChestContainer
    {
        public GameObject container;
        public Image gradientImage;
        public RawImage strongboxImage;

        public void SetValues(bool active, Color gradientColor, Texture2D strongboxTexture)
        {
            container.SetActive(active);
            gradientImage.color = gradientColor;
            strongboxImage.texture = strongboxTexture;
        }
    }

    [System.Serializable]
    public class IdleContainer
    {
        public GameObject container;
        public Text countdownTimeText;
        public Text townTierText;

        public void SetValues(bool active, string timeString, int townTierIndex)
        {
            GUIUtil.SetActive(container, active);
            GUIUtil.SetText(countdownTimeText, timeString);
            // The label is the upper-cased translation plus the tier number. For example, a
            // translation of "Town" with tier 2 gives "TOWN 2".
            string townString = TSLocalization.GetTranslation("common_town").ToUpper();
            string townTierString = string.Format("{0} {1}", townString, townTierIndex);
            GUIUtil.SetText(townTierText, townTierString);
        }
    }

    [System.Serializable]
    public class CountdownContainer
    {
        public GameObject container;
        public Text timeLeftText;
        public Text starsCostText;


        public void SetValues(bool active, string timeString, int skipCountdownCost)
        {
            GUIUtil.SetActive(container, active);
            GUIUtil.SetText(timeLeftText, timeString);
            GUIUtil.SetTextNumber(starsCostText, skipCountdownCost);
        }
    }
    #endregion
}
