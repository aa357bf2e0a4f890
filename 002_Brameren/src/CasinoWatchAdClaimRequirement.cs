/*
 * Controls the watch-ad part of one casino offer cell. The cell data chooses between a claimed
 * marker and the watch-ad button. A press shows a Casino rewarded video. When that video closes
 * successfully, the offer is claimed through TryClaimRewardAd. The server callback unblocks input,
 * sends analytics, then either flies gold particles to the player's stats or shows the reward
 * through RewardManager. waitingServerResponse ignores further presses until the video fails or
 * the server answers.
 */
using UnityEngine;
using UnityEngine.UI;

public class CasinoWatchAdClaimRequirement : MonoBehaviour
{
    private const AdPlacementIdentifier adPlacement = AdPlacementIdentifier.Casino;

    [SerializeField]
    private CasinoWatchAdButton watchAdButton = null;

    [SerializeField]
    private GameObject claimedContainer = null;

    [SerializeField]
    private ParticleToTargetEmitter goldParticlePrefab = null;

    /// <summary>
    /// Set on press and cleared only when the video closes unsuccessfully or the claim callback
    /// runs.
    /// </summary>
    private bool waitingServerResponse = false;

    public readonly EventVariable<CasinoWatchAdClaimRequirement, CasinoOfferCellData> data;

    private CasinoWatchAdClaimRequirement()
    {
        data = new EventVariable<CasinoWatchAdClaimRequirement, CasinoOfferCellData>(this, null, false);
    }

    private void Awake()
    {
        // Attached in Awake rather than OnEnable, so presses are forwarded even across disable and
        // enable.
        watchAdButton.onButtonPress += OnPress_WatchAd;
    }

    private void OnEnable()
    {
        data.onValueChangeImmediate += OnValueChanged_Data;
        IronSourceHelper.Instance.OnRewardedVideoClosed += OnRewardedVideoClosed;
    }

    private void OnDisable()
    {
        data.onValueChangeImmediate -= OnValueChanged_Data;
        IronSourceHelper.Instance.OnRewardedVideoClosed -= OnRewardedVideoClosed;
    }

    private void OnValueChanged_Data(CasinoWatchAdClaimRequirement source, CasinoOfferCellData oldValue, CasinoOfferCellData newValue)
    {
        // Null data leaves both containers as they were.
        if (newValue == null)
        {
            return;
        }

        if (newValue.claimed)
        {
            claimedContainer.SetActive(true);
            watchAdButton.gameObject.SetActive(false);
        }
        else
        {
            claimedContainer.SetActive(false);
            watchAdButton.gameObject.SetActive(true);
        }
    }

    private void OnPress_WatchAd()
    {
        if (waitingServerResponse)
        {
            return;
        }
        waitingServerResponse = true;
        // The same unblock is repeated when the video fails or the server answers.
        SwipeController.activeController.Unblock(); // Unblock because input might be off while we are opening the popup.

        IronSourceHelper.Instance.ShowRewardedVideo(AdPlacementIdentifier.Casino);
    }

    private void OnRewardedVideoClosed(bool succes, AdPlacementIdentifier rewardedAdPlacement)
    {
        // Closes for other placements belong to other listeners and are ignored.
        if (rewardedAdPlacement != AdPlacementIdentifier.Casino)
        {
            return;
        }

        if (!succes)
        {
            waitingServerResponse = false;
            SwipeController.activeController.Unblock();
            return;
        }

        CasinoOfferData offer = MetaGame.CasinoOffers.FindOfferByIndex(data.value.offerIndex);
        CompleteRewardData rewardData = null;
        // The callback captures the rewardData variable itself, so it sees the value returned by
        // TryClaimRewardAd if it runs after that assignment.
        rewardData = MetaGame.CasinoOffers.TryClaimRewardAd(offer, (serverSuccess) =>
        {
            waitingServerResponse = false;
            SwipeController.activeController.Unblock();

            MetaAnalytics.SendCasinoRewardAdClaimEvent(rewardData, offer, serverSuccess);

            AnalyticsProduct product = new AnalyticsProduct();
            AnalyticsProduct productFromRewards = MetaAnalytics.CreateProductFromRewards(rewardData);
            MetaAnalytics.SendPurchaseEvent(serverSuccess, "casinotradeinhand", product, productFromRewards);

            PokerHandRewardsIdentifier rewardIdentifier = (PokerHandRewardsIdentifier)offer.handRewardIndex;
            PokerHandRewardData reward = DataManager.PokerHandRewardsModel.GetReward(rewardIdentifier);
            // Gold rewards are shown only by the particle flight to the player stats, never
            // through RewardManager.
            if (reward.rewardType == PokerHandRewardType.Gold)
            {
                // Play particle from here to player, and only show to player on arrival.
                Transform particleStartTransform = transform;

                ParticleToTarget particleTarget = SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.GetGoldParticleTarget();
                UIParticleMoveToPlayer particleMover = UIParticleMoveToPlayer.Get(gameObject.scene);
                particleMover.PlayParticleFromTo(goldParticlePrefab, particleStartTransform, particleTarget.transform, OnSingleParticleReachedTarget);
            }
            else
            {
                SingleSceneSingleton<RewardManager>.Instance.PrepareReward(rewardData);
                SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();
            }
        });
    }

    /// <summary>
    /// Called for each particle that arrives; the gold target is looked up again so it reacts on
    /// arrival.
    /// </summary>
    private void OnSingleParticleReachedTarget()
    {
        ParticleToTarget particleTarget = SingleSceneSingleton<MenuGUIManager>.Instance.PlayerStatsViewController.GetGoldParticleTarget();
        particleTarget.OnParticleReachedTarget();
    }
}
