using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoutineManager
{
	MonoBehaviour owner;
	/// <summary>
	/// Grows with every StartRoutine; entries are only removed by StopAllRoutines, even for
	/// routines that have already ended.
	/// </summary>
	List<Coroutine> activeRoutines = new List<Coroutine>();

	public RoutineManager(MonoBehaviour owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Starts a coroutine attached to the 'owner' behaviour.
	/// This function is a wrapper to keep track of active routines.
	/// </summary>
	public Coroutine StartRoutine(IEnumerator ienumerator)
	{
		Coroutine routine = owner.StartCoroutine(ienumerator);
		activeRoutines.Add(routine);
		return routine;
	}

	/// <summary>
	/// Stops all routines that this manager has kept track of.
	/// </summary>
	public void StopAllRoutines()
	{
		for (int i = 0; i < activeRoutines.Count; i++)
		{
			Coroutine routine = activeRoutines[i];
			if (routine != null)
			{
				owner.StopCoroutine(activeRoutines[i]);
			}
			// i-- undoes the step so index 0 is read each time; the list ends empty, and null
			// entries are removed without a stop call.
			activeRoutines.RemoveAt(i--);
		}
	}	
}
