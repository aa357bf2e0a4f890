/*
 * Battle button for a timed game event. It switches between enabled, countdown and disabled
 * states, shows the start countdown or a coming-soon label, and renders one multiplier button per
 * slot. Its game mode view feeds it the event id and timings through ApplyGameEvent, which redraws
 * only when something changed. Pressing a multiplier stores the choice in MetaGame and redraws.
 * Each redraw also passes the selected slot's cost ante to the base class.
 */
using System;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class EventBattleButton : BaseBattleButton
{
	[Serializable]
	public class MultiplierButton
	{
		[SerializeField]
		GameObject selectedContainer;
		[SerializeField]
		GameObject inactiveContainer;
		[SerializeField]
		GameObject disabledContainer;

		[SerializeField]
		Text multiplierValueText;
		
		/// <summary>
		/// Exactly one of the three containers ends up active. The label shows the multiplier with
		/// a times sign, so 3 becomes "3×".
		/// </summary>
		public void Set(bool isUnlocked, bool isSelected, int multiplier)
		{
			selectedContainer.SetActive (isUnlocked && isSelected);
			inactiveContainer.SetActive (isUnlocked && !isSelected);
			disabledContainer.SetActive (!isUnlocked);

			string anteText = string.Format("{0}×", multiplier);
			multiplierValueText.SetText (anteText);
		}
	}

	[SerializeField]
	MultiplierButton[] multiplierButtons;

	[SerializeField]
	Image battleButtonBackgroundImage;
	[SerializeField]
	Sprite enabledBackgroundSprite;
	[SerializeField]
	Sprite disabledBackgroundSprite;


	[SerializeField]
	GameObject battleEnabledState; // normal battle button state


	[SerializeField]
	GameObject battleEventCountdownState;
	[SerializeField]
	Text eventTimeStartInText;

	[SerializeField]
	GameObject battleDisabledState;
	[SerializeField]
	Text diabledEventText;


	GameEventIdentifier gameEventIdentifier;
	float secondsUntilEventStart;
	float secondsUntilEventEnd;


	public void ApplyGameEvent(GameEventIdentifier gameEventIdentifier, float secondsUntilEventStart, float secondsUntilEventEnd)
	{
		bool update = false;
		if (this.gameEventIdentifier != gameEventIdentifier) {
			this.gameEventIdentifier = gameEventIdentifier;
			update = true;
		}
		if (this.secondsUntilEventStart != secondsUntilEventStart) {
			this.secondsUntilEventStart = secondsUntilEventStart;
			update = true;
		}
		if (this.secondsUntilEventEnd != secondsUntilEventEnd) {
			this.secondsUntilEventEnd = secondsUntilEventEnd;
			update = true;
		}
		// A float.MaxValue start is displayed as coming soon, and it forces a redraw on every call
		// even when nothing changed.
		if (secondsUntilEventStart == float.MaxValue) {
			update = true;
		}

		if (update) {
			UpdateValues ();
		}
	}

	public void OnPressMultiplierbutton(int index)
	{
		MetaGame.GameEvents.SetSelectedGameEventMultiplier (gameEventIdentifier, index);
		UpdateValues ();
	}

	void UpdateValues()
	{
		bool canStartGame = true;

		// Running means the start has been reached and the end has not passed, for example start
		// −10 and end 3600. Both future and ended events count as not started.
		bool hasStarted = secondsUntilEventStart <= 0 && secondsUntilEventEnd >= 0;
		if (hasStarted) {
			GameEventType eventType = DataManager.GameEventModel.GetEventType (this.gameEventIdentifier);
			int rankRequirement;
			// Rank and class are checked only while the event is running. If both fail, the class
			// message overwrites the rank message.
			if (MetaGame.GameEvents.MeetsRankRequirementToPlayEventType (eventType, out rankRequirement) == false) {
				canStartGame = false;
				diabledEventText.SetTextLocalization ("NEED RANK " + rankRequirement);
			}

			string reasonForDeny, descriptionOfDeny;
			if (MetaGame.GameEvents.MeetsClassRequirementToPlayEvent (this.gameEventIdentifier, out reasonForDeny, out descriptionOfDeny) == false) {
				canStartGame = false;
				diabledEventText.SetTextLocalization ("CLASS LOCKED");
			}
		}

		bool isInFuture = secondsUntilEventStart > 0;
		if (isInFuture) {
			string timeLeftValue;
			if (secondsUntilEventStart != float.MaxValue) {
				timeLeftValue = TimeToStringUtil.SecondsToStringDynamic (secondsUntilEventStart, true);
			} else
			{
				timeLeftValue = TSLocalization.GetTranslation ("common_comingsoon", false);
			}
			eventTimeStartInText.SetText (timeLeftValue);
		}

		// The countdown state is used whenever the game can start but is not running, which
		// includes ended events.
		battleEnabledState.SetActive (canStartGame && hasStarted);
		battleEventCountdownState.SetActive (canStartGame && !hasStarted);
		battleDisabledState.SetActive (!canStartGame);

		battleButtonBackgroundImage.SetImageSprite (canStartGame && hasStarted ? enabledBackgroundSprite : disabledBackgroundSprite);

		MatchAnteIdentifier[] famePointAntes = DataManager.GameEventModel.GetFameAntes (this.gameEventIdentifier);
		MatchAnteIdentifier[] costAntes = DataManager.GameEventModel.GetCostAntes (this.gameEventIdentifier);

		int selectedGameEventMultiplier = MetaGame.GameEvents.GetSelectedGameEventMultiplier (this.gameEventIdentifier);
		for (int i = 0; i < multiplierButtons.Length; i++) {
			// Slots beyond the configured fame antes show 1×. For example, three buttons with two
			// fame antes gives the third button 1.
			int famePoints = 1;
			if (i < famePointAntes.Length) {
				famePoints = DataManager.MatchAnteModel.GetMatchAnte (famePointAntes [i]);
			}

			multiplierButtons [i].Set (canStartGame && hasStarted, i == selectedGameEventMultiplier, famePoints);
		}

		// The ante stays 0 when the selected slot has no cost ante configured.
		int ante = 0;
		if (selectedGameEventMultiplier < costAntes.Length) {
			ante = DataManager.MatchAnteModel.GetMatchAnte (costAntes [selectedGameEventMultiplier]);
		}
		UpdateAnte (ante);
	}
}
