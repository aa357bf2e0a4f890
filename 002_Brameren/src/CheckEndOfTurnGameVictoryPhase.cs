/*
 * Ends a turn by checking the score: with no winner it sends the simulation back to the new-turn
 * phase, otherwise it only logs the victory.
 */
using System.Collections;

using UnityEngine;

public class CheckEndOfTurnGameVictoryPhase : Phase {

	[SerializeField]
	private Phase jumpToNewTurnPhase;

    protected override IEnumerator ExecuteRoutine()
    {
		if(SingleSceneSingleton<BoardManager>.Instance.ScoreManager.IsThereAWinner() == false)
		{
            SingleSceneSingleton<GameSimulation>.Instance.JumpToPhase(jumpToNewTurnPhase);
            yield break;
        }

        Debug.Log("Game Victory!");
        yield break;
    }
}
