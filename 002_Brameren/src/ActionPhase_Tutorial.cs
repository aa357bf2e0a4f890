/*
 * Runs the tutorial's action phase as a coroutine: it first consumes any pending tutorial steps
 * that adjust a player's ammo, swap the AI players' shoot or move actions, or just mark this
 * phase, and then hands board control to the local player. Control returns through the
 * ControllingPlayerActed callback, which clears waitingForAct and records the player's act, or
 * ends when an optional turn timer runs out. The acts collected in boardActs are then stored on
 * the BoardManager. Each step the messenger reports is advanced with NextStep once it has been
 * applied, so the order of checks decides which step types this phase reacts to.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using LinqExtensions;
using UnityEngine;
using Opencoding.NetworkEventSystem;

public class ActionPhase_Tutorial : Phase
{
	/// <summary>
	/// Audio key for the gong played when the turn timer expires before the local player has acted.
	/// </summary>
	private const string GONG_AUDIOKEY = "SfxSharedBellGong00";

	/// <summary>
	/// Set true just before control is handed to the player and cleared by ControllingPlayerActed;
	/// the coroutine polls it once per frame to know when to stop waiting.
	/// </summary>
	private bool waitingForAct;
	/// <summary>
	/// Created fresh on each run; it gathers the acts reported during this phase and is handed to
	/// the BoardManager at the end.
	/// </summary>
	private List<NewSaveableBoardAct> boardActs;

	private List<int> punishIDs;

	protected override IEnumerator ExecuteRoutine()
	{
		MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        PhaseData phaseData;
        // Drains consecutive tutorial steps that belong before the player's turn: each handled
        // step calls NextStep and continues, so the current step is checked again, and the loop
        // breaks at the first step that matches none of the three kinds.
        while (true)
        {
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPhaseData(out phaseData)
                && phaseData.phaseType == PhaseType.Action)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
                continue;
            }

            AdjustAmmoData adjustAmmoData;
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetAdjustAmmoData(out adjustAmmoData))
            { 
                // The step's nickname is expected to match a board player; Find returns null when
                // none matches.
                PlayerObject targetPlayerObject = mapData.playerObjects.Find((i)=> { return i.playerData.nickName == adjustAmmoData.nickName; });

                // The step holds an absolute ammo count, so it is turned into a delta: target 5
                // with 3 held gives 2, target 1 with 4 held gives -3.
                int dif = adjustAmmoData.ammo - targetPlayerObject.ammo.GetValue();

                EffectsEvent.AdjustAmmo(targetPlayerObject, dif).RunAnimation();
                Singleton<TutorialStepMessenger>.Instance.NextStep();
                continue;
            }

            ChangeAIData changeAIData;
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetChangeAIData(out changeAIData))
            {
                foreach (PlayerObject i in mapData.playerObjects)
                {
                    // Only AI-side players are changed; the local profile's player keeps its
                    // actions.
                    if (i.playerData.uid == SingleSceneSingleton<PlayerProfile>.Instance.UID)
                        continue;

                    // Only the shoot types pick a class-specific shoot action here; a class with
                    // no case below keeps its current shoot action.
                    switch (i.classData.playerClass)
                    {
                        case PlayerClassIdentifier.Bandit:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialBanditShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialBanditShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Marauder:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialMarauderShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialMarauderShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Outlaw:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialOutlawShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new OutlawShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Sniper:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialSniperShootAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialSniperShootAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Survivalist:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialSurvivalistFireAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new TutorialSurvivalistFireAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                        case PlayerClassIdentifier.Pugilist:
                            if (changeAIData.aiType == AIType.MissPlayer)
                            {
                                i.ChangedAction(new TutorialPugilistPunchAction_AlwaysMiss(mapData, i), ActionType.ShootAction);
                            }
                            else if (changeAIData.aiType == AIType.NormalShoot)
                            {
                                i.ChangedAction(new PugilistPunchAction(mapData, i), ActionType.ShootAction);
                            }
                            break;
                    }

                    // This check is separate from the class switch, so a move type replaces only
                    // the move action and a shoot type replaces only the shoot action.
                    if (changeAIData.aiType == AIType.MoveToPlayer)
                    {
                        i.ChangedAction(new TutorialMoveAction_MoveToPlayer(mapData, i), ActionType.MoveAction);
                    }
                    else if (changeAIData.aiType == AIType.NormalMove)
                    {
                        i.ChangedAction(new TutorialMoveAction(mapData, i), ActionType.MoveAction);
                    }
                }

                Singleton<TutorialStepMessenger>.Instance.NextStep();
                continue;
            }
            
            break;
        }

		// Holds the phase while the board is paused, checked once per frame.
		while (SingleSceneSingleton<BoardManager>.Instance.stopGame)
			yield return null;

		MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

		// When every player is AI-controlled there is no one to wait for, so a fixed one-second
		// pause is used instead.
		if (!mapData.playerObjects.AnySafe((i) => { return !i.playerData.aiControlled; }))
			yield return new WaitForSeconds(1.0f);

		boardActs = new List<NewSaveableBoardAct>();
		waitingForAct = false;
		// A timer value of -1 means the match has no turn limit, and no timer is created below.
		float turnTime = matchRules.timer;
		System.DateTime currentTime = System.DateTime.Now;

		{
			bool usedSaveData = false;

			ResetTurnActionIndicator();

			foreach (PlayerObject i in mapData.playerObjects)
			{
				// Only the local profile's player is given control; every other player is skipped.
				if (i.playerData.uid != SingleSceneSingleton<PlayerProfile>.Instance.UID)
					continue;

				BaseTurnTimer turnTimer = null;

                // When the current step disables the timer, that step is consumed and the player
                // waits without a time limit.
                if (!Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetIsTimerDisabled())
                {
                    if (turnTime != -1)
                    {
                        turnTimer = new TutorialTurnTimer();
                        turnTimer.muted.value = false;
                        SingleSceneSingleton<BoardManager>.Instance.turnTimer = turnTimer;

                        turnTimer.Initialize(turnTime);

                        // Start is called only after initialization has finished, waiting one
                        // frame at a time.
                        while (turnTimer.IsInitializing())
                        {
                            yield return null;
                        }

                        turnTimer.Start();
						SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.SetNewTurnTimer(turnTimer);
                    }
                }
                else
                {
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                }

				waitingForAct = true;

				// Board input now goes to this player, and its result comes back through
				// ControllingPlayerActed.
				SingleSceneSingleton<BoardManager>.Instance.SetControllingPlayer(i, ControllingPlayerActed);

				// Ends when the callback clears the flag or the timer reports finished; a pause
				// holds the loop without ending it.
				while (waitingForAct)
				{
                    PhaseData phaseData2;
                    // A step marking player control is consumed here, during the wait, rather than
                    // in the opening loop.
                    if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPhaseData(out phaseData2)
                        && phaseData2.phaseType == PhaseType.PlayerControl)
                    {
                        Singleton<TutorialStepMessenger>.Instance.NextStep();
                    }

					while (SingleSceneSingleton<BoardManager>.Instance.stopGame)
						yield return null;

					if (turnTimer != null && turnTimer.IsFinished())
                    {
						break;
					}

					yield return null;
				}

                if (turnTimer != null)
                {
                    // The gong plays only when time ran out with the flag still set, meaning the
                    // player never acted.
                    if (turnTimer.IsFinished() && waitingForAct)
                    {
                        AudioController.Play(GONG_AUDIOKEY);
                    }
                    // The timer is muted and stopped in either case, so a timer that lingers after
                    // the phase stays silent.
                    turnTimer.muted.value = true;
                    turnTimer.Stop();
                }


				if (usedSaveData)
					break;
			}

			// Hides the timer, removes player control and clears the board highlights before the
			// phase ends.
			SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.HideTurnTimer();
			SingleSceneSingleton<BoardManager>.Instance.ClearControllingPlayer();
			SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.ClearResetableHighlight();

			if (!usedSaveData)
			{
				// Hands the collected acts to the BoardManager and marks them as fresh, not loaded
				// from save data.
				SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs = boardActs;
				SingleSceneSingleton<BoardManager>.Instance.usingSaveData = false;
			}
		}
	}

	/// <summary>
	/// Callback passed to SetControllingPlayer; clearing the flag lets the wait loop in
	/// ExecuteRoutine exit on its next frame, and a null act ends the wait without adding anything.
	/// </summary>
	private void ControllingPlayerActed(NewSaveableBoardAct boardAct)
	{
		waitingForAct = false;

		if (boardAct != null)
			boardActs.Add(boardAct);

		// Tells the HUD a turn action happened, always with index 0.
		SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TriggerTurnAction(0);
	}

	/// <summary>
	/// Rebuilds the HUD's turn-action indicator from the number of players known to the multiplayer
	/// manager and the UI indices of the board players whose canAct value is true.
	/// </summary>
	private void ResetTurnActionIndicator()
	{
		MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
		int uiPlayerCount = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.Length;
		List<int> inActiverIndeice = new List<int>();

		for (int i = 0; i < mapData.playerObjects.Count; i++)
		{
			if (!mapData.playerObjects[i].canAct.GetValue())
				continue;

			inActiverIndeice.Add(mapData.playerObjects[i].playerData.uiIndex);
		}

		SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.ResetTurnActionIndicator(uiPlayerCount, inActiverIndeice.ToArray());
	}
}
