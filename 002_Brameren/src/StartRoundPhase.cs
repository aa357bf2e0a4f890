/*
 * Starts a round once the game is not stopped and the HUD is ready. Outside save-data replay it
 * saves the turn and sends a round-start analytics event. It advances a tutorial step tied to this
 * turn, and outside tutorials and replay it shows the win-condition banner with the match goal.
 */
using System.Collections;
using UnityEngine;

public class StartRoundPhase : Phase
{
	public StartRoundPhase()
	{

	}

	protected override IEnumerator ExecuteRoutine ()
	{
		while(SingleSceneSingleton<BoardManager>.Instance.stopGame)
		{
			yield return null;
		}

		MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

		while(HUDViewController.IsInitialized == false)
		{
			yield return null;
		}

		if(SingleSceneSingleton<BoardManager>.Instance.usingSaveData == false)
		{
			SingleSceneSingleton<BoardManager>.Instance.SaveTurnInternal();
			MetaAnalytics.SendRoundStartEvent();
		}

		RoundData roundData;
		if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetRoundData(out roundData))
		{
			// The tutorial step advances only on the turn that the step names.
			if(SingleSceneSingleton<BoardManager>.Instance.CurrentTurn == roundData.turn)
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
		}

		//won't show banner in tutorial as it's not necessary and adds confusion
		if(TutorialStepMessenger.IsInTutorial == false && SingleSceneSingleton<BoardManager>.Instance.usingSaveData == false)
		{
            MatchRules matchRules = GameModeData.matchRules;
            int goal              = matchRules.goal;
            EffectsEvent.ShowBanner(BannerType.WinCondition, false, goal).RunAnimation();
		}
	}

	private HUDViewController HUDViewController
	{
		get { return SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController; }
	}

	private IScoreManager ScoreManager
	{
		get { return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.ScoreManager : null; }
	}

    /// <summary>
    /// Returns default(GameModeData) when there is no GameController instance.
    /// </summary>
    private GameModeData GameModeData
    {
        get { return Singleton<GameController>.Instance != null ? Singleton<GameController>.Instance.GameModeData : default(GameModeData); }
    }
}
