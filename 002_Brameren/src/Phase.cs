/*
 * Base component for one step of the game loop. Execute and Continue start its routine as a
 * coroutine on this object so the caller can wait for it. ResetPhase stops those coroutines and
 * lets subclasses clear their state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Random = System.Random;

public abstract class Phase : MonoBehaviour
{
    public Coroutine Execute()
    {
        Debug.Log("Executing " + GetType().Name);
        return StartCoroutine(this.ExecuteRoutine());
    }
    protected virtual IEnumerator ExecuteRoutine()
    {
        yield break;
    }

    public Coroutine Continue()
    {
        Debug.Log("Continuing " + GetType().Name);
        return StartCoroutine(ContinueRoutine());
    }
    /// <summary>
    /// By default, resuming a phase just runs its normal routine again.
    /// </summary>
    protected virtual IEnumerator ContinueRoutine()
    {
        yield return StartCoroutine(ExecuteRoutine());
    }

    public void ResetPhase()
    {
        // Stopping coroutines first halts any routine still running before subclass state is
        // cleared.
        this.StopAllCoroutines();
        this.ResetSimulation();
    }

    protected virtual void ResetSimulation()
    {
        
    }
}
