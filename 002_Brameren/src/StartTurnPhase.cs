/*
 * Logs the current turn number and finishes immediately.
 */
using System.Collections;
using UnityEngine;

public class StartTurnPhase : Phase
{
	public StartTurnPhase()
	{
	}

	protected override IEnumerator ExecuteRoutine ()
	{
		Debug.Log ("turn " + SingleSceneSingleton<BoardManager>.Instance.CurrentTurn);
		yield break;
	}
}
