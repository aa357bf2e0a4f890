/*
 * Drives the casino screen. Offer cells are refreshed whenever offers update, and also on view
 * enable. The free-cards button asks the server to open a free pokerbox, shows the resulting
 * reward through RewardManager and sends purchase analytics whether or not the call succeeds.
 * Every frame, Update polls the free-card cooldown to switch between the available and cooldown
 * objects and to set both countdown texts. Once the offer period has ended, Update asks for an
 * invalidation check at most every 30 seconds of real time. Command handlers are registered on
 * view enable, so CASINOTEST can trigger that check by hand.
 */
using UnityEngine;
using UnityEngine.UI;
using Opencoding.CommandHandlerSystem;

public class CasinoViewController : FENRIREX.TSViewController
{
    [SerializeField]
    private CasinoOffersViewHandler viewHandler = null;
    [SerializeField]
    private GameObject[] freeCardAvailableObjects = null;
    [SerializeField]
    private GameObject[] freeCardCooldownObjects = null;
    [SerializeField]
    private Text freeCardTimeLeftText = null;
    [SerializeField]
    private Text casinoOfferTimeLeftText = null;

    /// <summary>
    /// Real time of the last invalidation request; starting at 0, the first request can go out once
    /// realtimeSinceStartup passes 30.
    /// </summary>
    private float timestampCheckedOffersInvalidated = 0f;

    public override void OnViewEnabled()
    {
        MetaGame.CasinoOffers.OnCasinoOffersUpdated += OnCasinoOffersUpdated;
        // Because offers might have been updated while we were away.
        OnCasinoOffersUpdated();

        CommandHandlers.RegisterCommandHandlers(this);
    }

    public override void OnViewDisabled()
    {
        MetaGame.CasinoOffers.OnCasinoOffersUpdated -= OnCasinoOffersUpdated;
    }

    /// <summary>
    /// Also unsubscribes on destroy; when MetaGame is already gone there is nothing to detach from.
    /// </summary>
    private void OnDestroy()
    {
        if (!SingleSceneSingleton<MetaGame>.Exists)
        {
            return;
        }

        MetaGame.CasinoOffers.OnCasinoOffersUpdated -= OnCasinoOffersUpdated;
    }

    private void OnCasinoOffersUpdated()
    {
        viewHandler.RefreshCellData();
    }

    public void OnPressFreeCards()
    {
        // We are already showing rewards, so we don't show new ones.
        if (!SingleSceneSingleton<RewardManager>.Exists || SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
        {
            return;
        }

        // Request pokeraBoxToOpen
        MetaGame.PokerCards.TryOpenFreePokerbox((bool successServer, string json) =>
        {
            // rewardData stays null when the server call fails, so the analytics below build their
            // product from null and report a failure.
            CompleteRewardData rewardData = null;
            if (successServer)
            {
                // Cards have been added to PokerCards, normally the model updated event will update collection.
                rewardData = CompleteRewardData.CreateFreePokerCardsReward(PokerboxIdentifier.Free, json);
                if (rewardData != null)
                {
                    SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewardData);

                    MetaAnalytics.SendCasinoGetCardsEvent(rewardData, successServer);
                }
                // Runs even when no reward data could be built from the server JSON.
                SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
            }

            // Send success/failure event.
            AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(rewardData);
            MetaAnalytics.SendPurchaseEvent(successServer, "freepokercards", null, product);
        });
    }

    public void OnPressMyCards()
    {
        SingleSceneSingleton<MenuGUIManager>.Instance.ShowPokerCardsPopup();
    }

    public override void Back()
    {
        SingleSceneSingleton<MenuGUIManager>.Instance.RequestQuitGame();
    }

    private void Update()
    {
        float secondsUntilPokerCard = MetaGame.PokerCards.GetFreeCardCooldownTimeLeftInSeconds();

        // Zero or less counts as available here, while CasinoIndicator only treats negative time
        // as available.
        GUIUtil.SetActive(freeCardAvailableObjects, secondsUntilPokerCard <= 0);
        GUIUtil.SetActive(freeCardCooldownObjects, secondsUntilPokerCard > 0);

        string timeString = TimeToStringUtil.SecondsToStringHHh_MMm(secondsUntilPokerCard);
        GUIUtil.SetText(freeCardTimeLeftText, timeString);

        // Check offers timer.
        float secondsUntilOffersReset = MetaGame.CasinoOffers.GetSecondsUntilCasinoOffersEnd();
        string offerTimeString = TimeToStringUtil.SecondsToStringHHh_MMm(secondsUntilOffersReset);
        GUIUtil.SetText(casinoOfferTimeLeftText, offerTimeString);
        // Example: offers ended and realtime is 100 with the last check at 0, so a check is sent
        // and the stamp becomes 100; no further check goes out before 130.
        if (secondsUntilOffersReset < 0f && Time.realtimeSinceStartup > (timestampCheckedOffersInvalidated + 30f))
        {
            timestampCheckedOffersInvalidated = Time.realtimeSinceStartup;
            MetaGame.CasinoOffers.CheckOffersInvalidated(OffersInvalidateCheckResponse);
        }
    }

	[CommandHandler]
    public void CASINOTEST()
    {
        MetaGame.CasinoOffers.CheckOffersInvalidated(OffersInvalidateCheckResponse);
    }

    private void OffersInvalidateCheckResponse(bool newOffers)
    {
        if (newOffers)
        {
            // The event OnCasinoOffersUpdated will be called when the offers are updated, but just to be sure we call the event here as well.
            OnCasinoOffersUpdated();
        }
    }
}
