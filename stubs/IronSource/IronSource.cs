// Stand-in for the ironSource mediation SDK (IronSource, IronSourceEvents), an ad service: no ad is ever
// available, no placement is known, and a request to show a rewarded video ends in
// onRewardedVideoAdShowFailedEvent.
using System;
using UnityEngine;

public class IronSource
{
	public static IronSource Agent { get; } = new IronSource();

	public void init(string appKey, params string[] adUnits)
	{
	}

	public void setUserId(string userId)
	{
	}

	public void onApplicationPause(bool isPaused)
	{
	}

	public bool isRewardedVideoAvailable()
	{
		return false;
	}

	/// <summary>The placement's settings from the ad network; null, since none is ever loaded.</summary>
	public IronSourcePlacement getPlacementInfo(string placementName)
	{
		return null;
	}

	public bool isRewardedVideoPlacementCapped(string placementName)
	{
		return false;
	}

	public void showRewardedVideo(string placementName)
	{
		IronSourceEvents.RaiseShowFailed(new IronSourceError(509, "No ads to show"));
	}
}

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
}

/// <summary>
/// The SDK's event object: the ad network's callbacks arrive through its static events.
/// </summary>
public class IronSourceEvents : MonoBehaviour
{
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	internal static void RaiseShowFailed(IronSourceError error)
	{
		if (onRewardedVideoAdShowFailedEvent != null)
		{
			onRewardedVideoAdShowFailedEvent(error);
		}
	}
}

public class IronSourcePlacement
{
	private readonly string placementName;

	public IronSourcePlacement(string placementName)
	{
		this.placementName = placementName;
	}

	public string getPlacementName()
	{
		return placementName;
	}
}

public class IronSourceError
{
	private readonly int code;
	private readonly string description;

	public IronSourceError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public override string ToString()
	{
		return code + " : " + description;
	}
}
