/*
 * Watches for the moment a soft forced upgrade can be shown and then raises
 * OnShouldSoftForceUpgrade once. A coroutine started in Start checks CheckAllRequirements every
 * frame. When the check passes, it waits 0.1 s of real time and checks again, so that a state
 * lasting one frame does not trigger it. If the check passes twice it sets ShouldForceUpgrade and
 * the coroutine ends. The requirements are: the data and meta game are ready, the server wants an
 * upgrade but has not flagged a client upgrade, and no game start, game scene, reward display or
 * purchase is in progress.
 */
using System;
using System.Collections;
using UnityEngine;

public class SoftForceUpgradeUtil : Singleton<SoftForceUpgradeUtil>
{
	private bool shouldForceUpgrade;

	/// <summary>
	/// Reads false when no instance exists. Setting it does nothing without an instance, and raises
	/// the event only when the new value is true.
	/// </summary>
	public static bool ShouldForceUpgrade
	{
		get
		{
			return !(Singleton<SoftForceUpgradeUtil>.Instance == null) && Singleton<SoftForceUpgradeUtil>.Instance.shouldForceUpgrade;
		}
		private set
		{
			if (Singleton<SoftForceUpgradeUtil>.Instance == null)
			{
				return;
			}
			Singleton<SoftForceUpgradeUtil>.Instance.shouldForceUpgrade = value;
			// The event fires on every assignment of true, not only on a change from false.
			if (Singleton<SoftForceUpgradeUtil>.Instance.shouldForceUpgrade && SoftForceUpgradeUtil.OnShouldSoftForceUpgrade != null)
			{
				SoftForceUpgradeUtil.OnShouldSoftForceUpgrade();
			}
		}
	}

	public static event Action OnShouldSoftForceUpgrade;

	private void Start()
	{
		base.StartCoroutine(this.CheckForceUpgradeRoutine());
	}

	private IEnumerator CheckForceUpgradeRoutine()
	{
		while (true)
		{
			if (this.CheckAllRequirements())
			{
				// Real-time wait, so it is not affected by Time.timeScale.
				yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
				if (this.CheckAllRequirements())
				{
					break;
				}
			}
			yield return null;
		}
		// Reached only after two passing checks; the coroutine then ends and never resets the
		// flag.
		SoftForceUpgradeUtil.ShouldForceUpgrade = true;
		yield break;
	}

	/// <summary>
	/// Checks run in order and stop at the first blocking condition, so the purchase check is
	/// reached only after every earlier condition has passed.
	/// </summary>
	private bool CheckAllRequirements()
	{
		if (!DataManager.IsReady || !SingleSceneSingleton<MetaGame>.Exists || !SingleSceneSingleton<MetaGame>.Instance.IsReady)
		{
			return false;
		}
		if (SingleSceneSingleton<MetaGame>.Instance.Messenger.upgradeClient)
		{
			return false;
		}
		if (!DataManager.SettingsModel.ShouldForceUpgrade)
		{
			return false;
		}
		if (SingleSceneSingleton<GameStarter>.Exists && SingleSceneSingleton<GameStarter>.Instance.IsStartingGame)
		{
			return false;
		}
		if (SingleSceneSingleton<GalraTixSettings>.Exists && GalraTixSettings.Current == SingleSceneSingleton<GalraTixSettings>.Instance.Game)
		{
			return false;
		}
		if (SingleSceneSingleton<RewardManager>.Exists && SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
		{
			return false;
		}
		ObverenIAP instance = SingleSceneSingleton<ObverenIAP>.Instance;
		return !instance.IsPurchasingAny();
	}
}
