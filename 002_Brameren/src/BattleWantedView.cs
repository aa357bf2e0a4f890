/*
 * Shows the player's wanted status in battle: a small indicator with the kill streak and time
 * left, refreshed every five seconds, and a clickable wanted poster. The poster is created from a
 * prefab when the view is enabled while the player is wanted with time remaining. It is destroyed
 * on disable or when clicked. A leader class change re-skins the live poster with the new class
 * and current bounty.
 */
using System;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class BattleWantedView : MonoBehaviour
{
	[Serializable]
	public class WantedIndicator
	{
		public GameObject container;
		public Text kills;
		public Text timeLeft;
	}

	[Serializable]
	public class WantedPopup
	{
		public GameObject container;
		public RawImage classImage;
		public Text reward;
	}

	static bool didShowWantedPopup = false;

	[SerializeField]
	WantedIndicator wantedIndicator;

	[SerializeField]
	WantedPosterObject wantedPosterPrefab;
	[SerializeField]
	RectTransform wantedPosterContainer;
	/// <summary>
	/// Live poster, or null when none is shown; SetWantedPopupState is the only place that creates
	/// or destroys it.
	/// </summary>
	WantedPosterObject wantedPosterInstance;

	/// <summary>
	/// Starts at zero, so the first Update refreshes the indicator immediately.
	/// </summary>
	float wantedUIUpdateCooldown;

	bool wantedShown;


	void OnEnable()
	{
		if (MetaGame.Wanted.WantedStatus.value) {
			// Expiry is checked first so that the popup decision below reads the updated wanted
			// status.
			MetaGame.Wanted.CheckWantedStreakExpired ();
		}
		if (!BattleWantedView.didShowWantedPopup)
		{
			float timeLeft = MetaGame.Wanted.GetWantedTimeLeftInSeconds ();
			bool showPopup = timeLeft >= 0 && MetaGame.Wanted.WantedStatus.value;
            if (showPopup && !wantedShown)
            {
                SetWantedPopupState(true);
                wantedShown = true;
            }
		}
		MetaGame.CharacterCards.LeaderClassSelected.onValueChange += OnLeaderClassChange;
	}

	void OnDisable()
	{
		SetWantedPopupState (false);
		if (SingleSceneSingleton<MetaGame>.Exists) {
			MetaGame.CharacterCards.LeaderClassSelected.onValueChange -= OnLeaderClassChange;
		}
	}

	void Update()
	{
		// Unscaled time keeps the refresh running even while the game's time scale is zero.
		wantedUIUpdateCooldown -= Time.unscaledDeltaTime;
		if (wantedUIUpdateCooldown <= 0)
		{
			wantedUIUpdateCooldown = 5;
			UpdateWantedState ();
		}
	}

	void OnLeaderClassChange(CharacterCardsFNModel source, PlayerClassIdentifier oldValue, PlayerClassIdentifier newValue)
	{
		if (wantedPosterInstance != null) {
			var bounty = MetaGame.Wanted.WantedBounty.value;
			var classIdentifier = MetaGame.CharacterCards.LeaderClassSelected.value;
			wantedPosterInstance.SetPosterData (classIdentifier, bounty);
		}
	}

	void UpdateWantedState()
	{
		float timeLeft = MetaGame.Wanted.GetWantedTimeLeftInSeconds ();
		// A negative time left hides the indicator even if WantedStatus is still set.
		bool show = timeLeft >= 0 && MetaGame.Wanted.WantedStatus.value;

		wantedIndicator.container.SetActive (show);

		if (show) {
			int streak = MetaGame.Wanted.WantedStreak.value;

			wantedIndicator.kills.SetText (streak.ToString());
			wantedIndicator.timeLeft.SetText (TimeToStringUtil.SecondsToStringHHh_MMm (timeLeft));
		}
	}

    void SetWantedPopupState(bool state)
    {
        if (state)
        {
            // Both branches return early, so showing twice keeps a single poster and hiding with
            // none shown does nothing.
            if (wantedPosterInstance != null)
                return;

            var bounty = MetaGame.Wanted.WantedBounty.value;
            var classIdentifier = MetaGame.CharacterCards.LeaderClassSelected.value;

            wantedPosterInstance = Instantiate(wantedPosterPrefab, wantedPosterContainer);
            wantedPosterInstance.SetPosterData(classIdentifier, bounty);
            wantedPosterInstance.OnClickedPoster += OnPressWantedPopupHide;
        }
        else
        {
            if (wantedPosterInstance == null)
                return;

            // Unsubscribes before destroying, so the destroyed poster keeps no callback into this
            // view.
            wantedPosterInstance.OnClickedPoster -= OnPressWantedPopupHide;
            Destroy (wantedPosterInstance.gameObject);
        }
    }

	public void OnPressWantedPopupShow()
	{
		SetWantedPopupState (true);
	}

	public void OnPressWantedPopupHide()
	{
		SetWantedPopupState (false);
	}
}
