/*
 * Keeps the player's purchased bundles and the starter offer start time, both refreshed from the
 * profile section by OnProfileChanged. Availability checks combine these with card data, a
 * match-count setting and the start time. The promo variant also needs time left on a countdown
 * measured in the profile's timezone. After the first detected change, later changes queue the
 * promo menu event at most once per session, and each change notifies OnBundlesChanged.
 */
using System;
using System.Collections.Generic;
using Brameren;

public class BundleFNModel : BaseFoxgloveNetworkModel
{
	private DateTime starterBundleStartedTimestamp;
	private List<BundleIdentifier> purchasedBundles;
	private bool profileDataRetrievedFirstTime;
	/// <summary>
	/// Set once the promo event is queued, so later profile updates in this session do not queue it
	/// again.
	/// </summary>
	private bool queuedStarterBundlePromoThisSession;

	public event Action OnBundlesChanged;

	public BundleFNModel(Dataset userData) : base(userData)
	{
		purchasedBundles = new List<BundleIdentifier>();
	}

	public override void OnProfileChanged(DataSection ds)
	{
		//Track changes during this session
		var changed = false;

		//bundles_purchased is a list of integers that correspond to BundleIdentifier enums
		var bundles_purchased = new List<int>();
		ds.Get("bundles_purchased", bundles_purchased);

		var newBundleList = new List<BundleIdentifier>(bundles_purchased.Count);
		foreach (var bundleId in bundles_purchased)
		{
			newBundleList.Add((BundleIdentifier)bundleId);
		}

		// Only a different length marks the list as changed; the new list replaces the old one
		// either way.
		if (newBundleList.Count != purchasedBundles.Count)
			changed = true;

		purchasedBundles = newBundleList;

		long timestamp;
		ds.Get("starter_bundle_ts", out timestamp);
		var bundleStartTime = new DateTime(PlayerProfile.ServerToClientDate(timestamp));

		if (starterBundleStartedTimestamp != bundleStartTime)
		{
			starterBundleStartedTimestamp = bundleStartTime;
			changed = true;
		}

		if (changed)
		{
			// The first detected change, normally the initial profile load, only sets the flag;
			// promos are queued from the second change on.
			if (profileDataRetrievedFirstTime)
			{
				QueueStarterBundlePromoIfNeeded();
			}
			profileDataRetrievedFirstTime = true;

			if (OnBundlesChanged != null)
			{
				OnBundlesChanged();
			}
		}
	}

	public void QueueStarterBundlePromoIfNeeded()
	{
		if (queuedStarterBundlePromoThisSession)
			return;

		if (!IsStarterBundlePromoAvailable())
			return;

		Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.Promo);
		queuedStarterBundlePromoThisSession = true;
	}

	public BundleIdentifier GetActiveStarterBundleIdentifier()
	{
		if (IsStarterBundlePromoAvailable())
		{
			return BundleIdentifier.HowdyPromo;
		}
		if (IsStarterBundleAvailable())
		{
			return BundleIdentifier.Howdy;
		}
		// Zero cast to the enum means no starter bundle is currently offered.
		return 0;
	}

	public bool IsStarterBundleAvailable()
	{
		if (purchasedBundles.Contains(BundleIdentifier.HowdyPromo))
			return false;

		if (purchasedBundles.Contains(BundleIdentifier.Howdy))
			return false;

		var record = DataManager.BundleModel.GetRecord(BundleIdentifier.Howdy);
		var cardData = MetaGame.CharacterCards.GetCardData(record.rewardClassUnlock);
		if (cardData != null)
		{
			if (cardData.isAvailable || cardData.isUnlocked)
				return false;
		}

		int levelUnlock;
		var keyFound = DataManager.SettingsModel.TryGetValue(SettingsIdentifier.HowdyLevelUnlock, out levelUnlock);
		if (!keyFound)
			return false;

		if (PlayerProfile.Instance.MatchesPlayed < levelUnlock)
			return false;

		// A start time before the fixed cutoff, such as DateTime's default minimum, counts as the
		// offer never having started.
		if (MetaGame.Bundle.starterBundleStartedTimestamp < new DateTime(1971, 01, 01))
			return false;

		return true;
	}

	public bool IsStarterBundlePromoAvailable()
	{
		if (!IsStarterBundleAvailable())
			return false;

		var secondsRemaining = GetSecondsUntilStarterBundlePromoEnd();
		if (secondsRemaining < 0)
			return false; // The timer has expired, do not show
		
		return true;
	}

	/// <summary>
	/// Example: start 10:00, duration setting 3600 seconds and local now 10:30 give 1800; a result
	/// below zero means the countdown has ended.
	/// </summary>
	public float GetSecondsUntilStarterBundlePromoEnd()
	{
		var start = PlayerProfile.Instance.StarterBundleStartedTimestamp;
		var now = new DateTime(GetUserLocalTimestamp());

		float durationInSeconds;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.HowdyPromoCountdownCooldownSeconds, out durationInSeconds);
		var end = start.AddSeconds(durationInSeconds);

		var remaining = end - now;
		var totalSeconds = (float)remaining.TotalSeconds;

		return totalSeconds;
	}

	long GetUserLocalTimestamp()
	{
		//The profile holds a timezone hours offset. We translate this to the user's timezone for the countdown timer and availability
		var userLocalTimestamp = TimeHelper.nowDT;
		// Example: an offset of -5 moves the current time five hours earlier before the ticks are
		// returned.
		userLocalTimestamp = userLocalTimestamp.AddHours(PlayerProfile.Instance.Timezone.value);
		return userLocalTimestamp.Ticks;
	}
}
