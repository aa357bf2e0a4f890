/*
 * Plays a rewarded video for a random peddler reward. After a successful close for this placement,
 * the server is asked for the reward, which is shown if granted. A pending request blocks further
 * presses, and the popup closes on a failed video or on any server answer.
 */
using UnityEngine;

/// <summary>
/// This class is associated with the peddler random reward sub popup.
/// It is used to Watch the Ad reward video.
/// </summary>
public class PeddlerRandomRewardAd : PopupMenuViewController 
{
	private const AdPlacementIdentifier adPlacement = AdPlacementIdentifier.PeddlerRandomReward;

	private bool waitingServerResponse;
	
	#region Life Cycle
	private void OnEnable()
	{
		IronSourceHelper.Instance.OnRewardedVideoClosed += OnRewardedVideoClosed;
	}

	private void OnDisable()
	{
		IronSourceHelper.Instance.OnRewardedVideoClosed -= OnRewardedVideoClosed;
	}
	#endregion

	#region Actions
	public void OnPress_WatchAd()
	{
		if(waitingServerResponse)	return;

		waitingServerResponse = true;

		IronSourceHelper.Instance.ShowRewardedVideo(AdPlacementIdentifier.PeddlerRandomReward);
	}

	private void OnRewardedVideoClosed(bool succes, AdPlacementIdentifier rewardedAdPlacement)
	{
		// The closed event is shared by every ad placement, so closes from other placements are
		// ignored.
		if(rewardedAdPlacement != AdPlacementIdentifier.PeddlerRandomReward) return;

		if(!succes)
		{
			waitingServerResponse = false;

			Back();
			return;
		}

		MetaGame.StrongBox.RandomRewardAdReward(delegate(bool success, CompleteRewardData reward) 
		{
			waitingServerResponse = false;

			MasterOverlay.Desc();
			Back();

			if(!success)	return;

			SingleSceneSingleton<RewardManager>.Instance.PrepareReward(reward);
			SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();

			// Analytics
			AnalyticsProduct purchase = new AnalyticsProduct();

			AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(reward);
			MetaAnalytics.SendPurchaseEvent(success, "rewardads", purchase, product);
		} );

	}
	#endregion
}
