/*
 * Game mode panel for a timed event. It holds the displayed event data, redraws the banner every
 * frame while showing, and forwards the event's timings to its EventBattleButton. Starting a game
 * checks event timing, rank, class requirement and gold, in that order. It shows a popup and stops
 * at the first failure; otherwise it switches to the game with the event id and the selected
 * multiplier index.
 */
using UnityEngine;

public class EventPlayGameModeView : BaseGameModeView
{
	DisplayGameEventData displayGameEventData;
    
	public GameEventIdentifier GameEventIdentifier
	{
		get
		{
			// Reads None until SetGameEvent has supplied data.
			return displayGameEventData != null ? displayGameEventData.id : GameEventIdentifier.None;
		}
	}

	void Update()
	{
		if (IsShowing == false)
			return;
		
		if (displayGameEventData == null)
			return;
		
		UpdateBanner ();
	}

	protected override void SetViewStateSub (bool enabled)
	{
		base.SetViewStateSub (enabled);
	}

	public void SetGameEvent(DisplayGameEventData displayGameEventData)
	{
		this.displayGameEventData = displayGameEventData;
		if (displayGameEventData != null) {
			UpdateBanner ();
			// Replays the stored multiplier choice, so the battle button highlights it and
			// recomputes its ante.
			int antecedentIndex = MetaGame.GameEvents.GetSelectedGameEventMultiplier (displayGameEventData.id);
			OnPressMultiplierbutton (antecedentIndex);
		}
	}
    
	void UpdateBanner()
	{
        float timeUntilStart = displayGameEventData.TimeUntilStart;
        float timeUntilEnd = displayGameEventData.TimeUntilEnd;
		// Exact zeros fall through to the last branch, so a start of 0 with an end of 3600 shows
		// "UPCOMING EVENT".
		if (timeUntilStart < 0 && timeUntilEnd > 0) {
			BannerToTimeLeft ("WEEKLY OUTPOST", timeUntilEnd);
		} else if (timeUntilEnd < 0)
		{
			BannerToEnded ("WEEKLY OUTPOST", "EVENT ENDED");

			// After the event ends, the countdown passed to the button targets the next event
			// instead of this one.
			timeUntilStart = MetaGame.GameEvents.GetNextTimeUntilNextEvent ();
		} else {
			BannerToEnded ("WEEKLY OUTPOST", "UPCOMING EVENT");
		}

		EventBattleButton eventBattleButton = (EventBattleButton)BattleButton;
		eventBattleButton.ApplyGameEvent (this.GameEventIdentifier, timeUntilStart, timeUntilEnd);
	}
    
	public override void UpdateView()
	{
		UpdateBanner ();

		// Requires SetGameEvent to have been called with non-null data, since ShowEventDetails is
		// read from it.
		TownSignInstance.SetValues(this.GameEventIdentifier, displayGameEventData.ShowEventDetails, false);
	}

	public override void TryStartGame()
	{
		if (displayGameEventData.TimeUntilStart > 0f || displayGameEventData.TimeUntilEnd < 0f) {
			TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_event_start_ended_title", "popup_event_start_ended_message", delegate
			{
			});
			return;
		}

		GameEventType eventType = DataManager.GameEventModel.GetEventType (this.GameEventIdentifier);
		int rankRequirement;
		if (MetaGame.GameEvents.MeetsRankRequirementToPlayEventType (eventType, out rankRequirement) == false) {
			TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, "popup_event_start_rankreq_title", "popup_event_start_rankreq_message", delegate
			{
			});
			return;
		}

		string reasonForDeny, descriptionOfDeny;
		if (MetaGame.GameEvents.MeetsClassRequirementToPlayEvent (this.GameEventIdentifier, out reasonForDeny, out descriptionOfDeny) == false) {
			TSPopup.PushOkButtonMessageLocalized(BPPopupPriority.Normal, reasonForDeny, descriptionOfDeny, delegate
			{
			});
			return;
		}

		int selectedMultiplierIndex = MetaGame.GameEvents.GetSelectedGameEventMultiplier (displayGameEventData.id);

		MatchAnteIdentifier[] costAntes = DataManager.GameEventModel.GetCostAntes (this.GameEventIdentifier);
		int selectedCostAnte = DataManager.MatchAnteModel.GetMatchAnte(costAntes [selectedMultiplierIndex]);
		if (SingleSceneSingleton<PlayerProfile>.Instance.Gold.value < selectedCostAnte)
		{
			// For example, an ante of 500 with 320 gold asks for 180 more. Result 1 reruns
			// TryStartGame, so every check is repeated.
			long extraGoldNeeded = selectedCostAnte - SingleSceneSingleton<PlayerProfile>.Instance.Gold.value;
			BPPopup.PushNotEnoughCurrencyMessage (BPCurrencyType.Gold, extraGoldNeeded, delegate(int result)
			{
				if (result == 1)
				{
					TryStartGame();
				}
			});
			return;
		}

		GameStartParams startParams = new GameStartParams (this.GameEventIdentifier, selectedMultiplierIndex);
		SingleSceneSingleton<MenuGUIManager>.Instance.SwitchToGame (startParams);
	}

	public override void OnPressTownSign ()
	{
		SingleSceneSingleton<MenuGUIManager>.Instance.PushFameBoardViewController (GameEventIdentifier);
	}

	public override void ShowTownRules ()
	{
		string title = DataManager.GameEventModel.GetEventNameKey (this.GameEventIdentifier);
		MatchRulesIdentifier matchRulesIdentifier = DataManager.GameEventModel.GetMatchRules (this.GameEventIdentifier);
		SingleSceneSingleton<MenuGUIManager>.Instance.ShowTownRulesPopup (title, matchRulesIdentifier);
	}

	public override void OnPressMultiplierbutton(int index)
	{
		// The cast requires this mode's BattleButton to be an EventBattleButton.
		EventBattleButton eventBattleButton = (EventBattleButton)BattleButton;
		eventBattleButton.OnPressMultiplierbutton (index);
	}

	EventTownSign TownSignInstance {
		get { return townSignInstance as EventTownSign; }
	}
}
