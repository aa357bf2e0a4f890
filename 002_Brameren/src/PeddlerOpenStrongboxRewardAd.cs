/*
 * Shows the ad-watch sub popup for one strongbox slot. Assigning data lights one of four slot
 * indicators, and pressing watch plays a rewarded video; a successful video then asks the server
 * to open that slot. While the video or the server call is pending, further presses and back
 * navigation are refused. The popup closes when the video fails or the server answers, and a
 * successful answer empties the slot locally and shows the rewards.
 */
using UnityEngine;

/// <summary>
/// This class is associated with the sub popup available from the strongbox special prize.
/// It is used to Watch the Ad reward video.
/// </summary>
public class PeddlerOpenStrongboxRewardAd : PopupMenuViewController 
{
	private const AdPlacementIdentifier adPlacement = AdPlacementIdentifier.PeddlerStrongbox;

	[SerializeField] GameObject strongboxIndicatorSlot1;
	[SerializeField] GameObject strongboxIndicatorSlot2;
	[SerializeField] GameObject strongboxIndicatorSlot3;
	[SerializeField] GameObject strongboxIndicatorSlot4;

	private bool waitingServerResponse;

	/// <summary>
	/// The slot being offered. It must still be set when the server answers, because the callback
	/// reads data.value again.
	/// </summary>
	public readonly EventVariable<PeddlerOpenStrongboxRewardAd, StrongboxSlotData> data;
	private PeddlerOpenStrongboxRewardAd()
	{
		// Starts null; the change handler ignores null values.
		data = new EventVariable<PeddlerOpenStrongboxRewardAd, StrongboxSlotData>(this, null);
	}

	#region Life Cycle
	private void OnEnable()
	{
		// Both subscriptions exist only while the popup is enabled, so a disabled popup reacts
		// neither to data changes nor to videos closing.
		data.onValueChangeImmediate += OnValueChanged_Data;
		IronSourceHelper.Instance.OnRewardedVideoClosed += OnRewardedVideoClosed;
	}

	private void OnDisable()
	{
		data.onValueChangeImmediate -= OnValueChanged_Data;
		IronSourceHelper.Instance.OnRewardedVideoClosed -= OnRewardedVideoClosed;
	}
	#endregion

	#region Strongbox Reward Ad
	private void OnValueChanged_Data(PeddlerOpenStrongboxRewardAd source, StrongboxSlotData oldValue, StrongboxSlotData newValue)
	{
		if(newValue == null)	return;
		// A slotIndex from 0 to 3 lights exactly one indicator; any other value leaves the
		// indicators as they were.
		switch((newValue.slotIndex))
		{
		case 0: 
			SetSlotIndex1();
			break;
		case 1: 
			SetSlotIndex2();
			break;
		case 2: 
			SetSlotIndex3();
			break;
		case 3: 
			SetSlotIndex4();
			break;
		}
	}

	private void SetSlotIndex1()
	{
		strongboxIndicatorSlot1.SetActive(true);
		strongboxIndicatorSlot2.SetActive(false);
		strongboxIndicatorSlot3.SetActive(false);
		strongboxIndicatorSlot4.SetActive(false);
	}
	private void SetSlotIndex2()
	{
		strongboxIndicatorSlot1.SetActive(false);
		strongboxIndicatorSlot2.SetActive(true);
		strongboxIndicatorSlot3.SetActive(false);
		strongboxIndicatorSlot4.SetActive(false);
	}
	private void SetSlotIndex3()
	{
		strongboxIndicatorSlot1.SetActive(false);
		strongboxIndicatorSlot2.SetActive(false);
		strongboxIndicatorSlot3.SetActive(true);
		strongboxIndicatorSlot4.SetActive(false);
	}
	private void SetSlotIndex4()
	{
		strongboxIndicatorSlot1.SetActive(false);
		strongboxIndicatorSlot2.SetActive(false);
		strongboxIndicatorSlot3.SetActive(false);
		strongboxIndicatorSlot4.SetActive(true);
	}
	#endregion

	#region Navigation
	/// <summary>
	/// Returning false while waiting refuses back navigation until the video or the server call
	/// finishes.
	/// </summary>
	public override bool BackSub()
	{
		if(waitingServerResponse)	return false;
		return true;
	}
    #endregion

    #region Actions
    public void OnPress_WatchAd()
	{
		if(waitingServerResponse)	return;

		waitingServerResponse = true;

		IronSourceHelper.Instance.ShowRewardedVideo(AdPlacementIdentifier.PeddlerStrongbox);
	}

	private void OnRewardedVideoClosed(bool succes, AdPlacementIdentifier rewardedAdPlacement)
	{
		// The closed event is shared by every ad placement, so results for other placements are
		// ignored.
		if(rewardedAdPlacement != AdPlacementIdentifier.PeddlerStrongbox) return;

		if(!succes)
		{
			waitingServerResponse = false;

			Back();
			return;
		}
		
		// If the server fails, the popup still closes and the slot is left untouched. Only on
		// success is the slot marked Empty and pushed to the local strongbox data, before the
		// rewards are prepared and shown.
		MetaGame.StrongBox.StrongboxOpenRewardAd(data.value.slotIndex, delegate(bool success, CompleteRewardData reward) 
		{
			waitingServerResponse = false;

			MasterOverlay.Desc();
			Back();

			if(!success)	return;

			data.value.state = SlotState.Empty;
			MetaGame.StrongBox.StrongboxLocalUpdateSlotData( data.value );

			SingleSceneSingleton<RewardManager>.Instance.PrepareReward(reward);
			SingleSceneSingleton<RewardManager>.Instance.ShowPreparedRewards();

			// Analytics
			AnalyticsProduct purchase = new AnalyticsProduct();

			AnalyticsProduct product = MetaAnalytics.CreateProductFromRewards(reward);
			MetaAnalytics.SendPurchaseEvent(success, "strongboxopenrewardad", purchase, product);
		} );
	}
	#endregion
}
