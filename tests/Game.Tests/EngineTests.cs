/*
 * Starts three one-second waits through a RoutineManager on a fresh engine loop, stops them all
 * halfway, and checks that none finishes and that a routine started afterwards still completes.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>The coroutine helpers of 001 on the engine stand-in's frame loop.</summary>
public class EngineTests
{
	class Owner : MonoBehaviour
	{
	}

	[Fact]
	public void RoutineManagerStopsEveryRoutineItStarted()
	{
		EngineLoop.Reset();
		var routines = new RoutineManager(new GameObject("Owner").AddComponent<Owner>());
		int finished = 0;
		IEnumerator Wait(float seconds)
		{
			yield return CoroutineUtil.WaitForSeconds(seconds);
			finished++;
		}

		for (int i = 0; i < 3; i++)
			routines.StartRoutine(Wait(1f));
		EngineLoop.StepUntil(() => Time.time >= 0.5f);
		routines.StopAllRoutines();
		// This is past the one-second deadline, so a wait that survived the stop would have
		// counted by now.
		EngineLoop.StepUntil(() => Time.time >= 2f);
		Assert.Equal(0, finished);

		routines.StartRoutine(Wait(1f));
		Assert.True(EngineLoop.StepUntil(() => finished == 1, 60));
	}
}
