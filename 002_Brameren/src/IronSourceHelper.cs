/*
 * Connects the IronSource rewarded-video SDK to a Unity scene. The Start coroutine publishes the
 * static Instance and waits one frame. It then sets the user id, subscribes to the SDK's closed,
 * rewarded and show-failed events, and initialises the rewarded-video unit. ShowRewardedVideo
 * records the placement and mutes audio. The closed or show-failed handler then unmutes, reports
 * to OnRewardedVideoClosed with that placement, and resets it to None.
 */
using System.Collections;
using Brameren;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using Debug = Brameren.Debug;

public class IronSourceHelper : MonoBehaviour
{
	public delegate void RewardedVideoCallback( bool watched, AdPlacementIdentifier placementName );

	public Dataset UserData;

	public static IronSourceHelper Instance;

	/// <summary>
	/// Placement of the video being shown; None once a show ends.
	/// </summary>
	private AdPlacementIdentifier currentPlacementType;

	public event RewardedVideoCallback OnRewardedVideoClosed;
	private IEnumerator Start()
	{
		Instance = this;
		yield return null;

		Debug.Log( "IronSource: starting up..." );

		// Add IronSource events object
		gameObject.AddComponent<IronSourceEvents>();
		IronSource.Agent.setUserId(UserData.uniqueId);

		// Add IronSource events
		// Rewarded Video
		IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnRewardedVideoAdShowFailedEvent;

		IronSource.Agent.init( "YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO );
		CommandHandlers.RegisterCommandHandlers( this );
	}

	void OnApplicationPause( bool isPaused )
	{
		// Forwards the app's pause state to the SDK.
		IronSource.Agent.onApplicationPause( isPaused );
	}

	public bool IsRewardedVideoAvailable()
	{
		return IronSource.Agent.isRewardedVideoAvailable();
	}

	public bool IsRewardedVideoPlacementAvailable( AdPlacementIdentifier placementType )
	{
		// The placement must be enabled in the local ad-placement model. The SDK must then have a
		// video ready, know the placement and not have capped it.
		if( !DataManager.AdPlacementModel.GetAdStatus( placementType ) )
		{
			return false;
		}

		var placementID = DataManager.AdPlacementModel.GetAdPlacement( placementType );
		var placementInfo = IronSource.Agent.getPlacementInfo( placementID );
		var placementAvailable = IsRewardedVideoAvailable()
			&& placementInfo != null
			&& !IronSource.Agent.isRewardedVideoPlacementCapped( placementID );

		return placementAvailable;
	}

	/// <summary>
	/// Shows the rewarded video.
	/// </summary>
	/// <param name='placementType'>
	/// Placement.
	/// </param>
	public void ShowRewardedVideo( AdPlacementIdentifier placementType )
	{
		// An unavailable placement is logged and dropped without raising OnRewardedVideoClosed.
		if( !IsRewardedVideoPlacementAvailable( placementType ) )
		{
			Debug.LogErrorf( "IronSource: placement not available (Placement = {0})", placementType );
			return;
		}

		currentPlacementType = placementType;
		Debug.Logf( "IronSource: requesting video (Placement = {0})", placementType );

		// Game audio stays muted until the closed or show-failed event clears the override.
		PlayerAudioSettingsApplier.MuteAllOverride = true;
		IronSource.Agent.showRewardedVideo(DataManager.AdPlacementModel.GetAdPlacement( placementType ));
	}

	/************* RewardedVideo Delegates *************/
	void OnRewardedVideoAdClosedEvent()
	{
		PlayerAudioSettingsApplier.MuteAllOverride = false;
		Debug.Logf( "IronSource: video ad closed" );

		if( OnRewardedVideoClosed != null )
		{
			// Reports watched as true on every close; the rewarded event below only logs.
			OnRewardedVideoClosed.Invoke(true, currentPlacementType);
		}

		currentPlacementType = AdPlacementIdentifier.None;
	}

	void OnRewardedVideoAdRewardedEvent( IronSourcePlacement placement )
	{
		Debug.Logf( "IronSource: video ad rewarded (Placement = {0})", placement.getPlacementName() );
	}

	void OnRewardedVideoAdShowFailedEvent( IronSourceError error )
	{
		PlayerAudioSettingsApplier.MuteAllOverride = false;
		Debug.LogErrorf( "IronSource: error showing video ad ({0})", error );

		if( OnRewardedVideoClosed != null )
		{
			// A failed show reports false with the same placement.
			OnRewardedVideoClosed.Invoke(false, currentPlacementType);
		}

		currentPlacementType = AdPlacementIdentifier.None;
	}

	/// <summary>
	/// Command handlers registered with this object in Start. They play a video for the peddler
	/// random-reward placement, or push the warrants menu event and then the peddler ad menu event.
	/// </summary>
	[CommandHandler]
	public void PlayRewardVideo()
	{
		ShowRewardedVideo( AdPlacementIdentifier.PeddlerRandomReward );
	}

	[CommandHandler]
	public void TestShowPeddler()
	{
		MenuViewEventType.Warrants.AttemptPushEvent();
		MenuViewEventType.PeddlerRandomRewardAd.AttemptPushEvent();	
	}
}
