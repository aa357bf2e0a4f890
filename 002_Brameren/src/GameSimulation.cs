/*
 * Drives the match as an ordered array of Phase components played one after another by a single
 * coroutine. StartPhases or StartPlayingAtReconnectablePhase reset every phase and launch
 * PlayPhases. PlayPhases runs the current phase to completion, then moves to the next index, or to
 * the phase chosen if that phase called JumpToPhase. After a phase at or past
 * phaseIndexToCompleteInitializer finishes, the scene initializer registered in Awake is completed
 * once. Playback stops when the index runs past the end of the array.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LinqExtensions;

public class GameSimulation : SingleSceneSingleton<GameSimulation> {

    //---------------------------------------------------------------------
    // Inspector fields
    [SerializeField]
    private Phase[] phases;

    //---------------------------------------------------------------------
    // Public properties
    public Phase CurrentPhase { get; private set; }
    /// <summary>
    /// Yields 255 when CurrentPhase is null or not in the array, because the -1 from FindPhaseIndex
    /// is cast to byte.
    /// </summary>
    public byte CurrentPhaseIndex { get { return (byte)FindPhaseIndex(CurrentPhase); } }

    //---------------------------------------------------------------------
    // Private vars
    private GalraTix.SceneInitializer sceneInitializer;
    private bool didJumpToPhase;
    [SerializeField] private int phaseIndexToCompleteInitializer = 2;
    private Coroutine playPhaseCoroutine;

    protected override void Awake()
    {
        SetInstance(this);

        sceneInitializer = GalraTix.SceneInitializer.GetInitializerForObject(gameObject);
        sceneInitializer.WaitForCompletion(name);
    }

    /// <summary>
    /// A non-zero start index resumes that phase through Continue instead of Execute; e.g.
    /// StartPhases(3) continues phases[3], then executes phases[4] onward.
    /// </summary>
    public void StartPhases(int phaseIndex = 0)
    {
        ResetPhases();

        this.CurrentPhase = phases[phaseIndex];
        this.playPhaseCoroutine = StartCoroutine(PlayPhases(phaseIndex != 0));
    }

    public void ResetPhases()
    {
        // With no current phase, the method returns without stopping the coroutine or resetting
        // any phase.
        if (CurrentPhase == null)
        {
            return;
        }

        if (this.playPhaseCoroutine != null)
        {
            StopCoroutine(this.playPhaseCoroutine);
        }
        foreach (Phase phase in this.phases)
        {
            phase.ResetPhase();
        }

        CurrentPhase = null;
        this.playPhaseCoroutine = null;
    }
    
    public void StartPlayingAtReconnectablePhase()
    {
        ResetPhases();

        // Restarts playback at the first ResolvePhase in the array, executing it fresh rather than
        // continuing it.
        int reconnectablePhaseIndex = GetResolvePhaseIndex();
        this.CurrentPhase = phases[reconnectablePhaseIndex];
        this.playPhaseCoroutine = StartCoroutine(PlayPhases(false));
    }

    private IEnumerator PlayPhases(bool continuePhase)
    {
        while (CurrentPhase != null)
        {
            if (continuePhase)
            {
                continuePhase = false;
                yield return CurrentPhase.Continue();
            }
            else
            {
                yield return CurrentPhase.Execute();
            }

            // Looked up after the phase finishes, so if JumpToPhase ran during the phase,
            // CurrentPhase is already the jump target and index refers to it.
            int index = FindPhaseIndex(CurrentPhase);

            // Once reaching our requested index (normally will be the GenerateMapPhase) scene
            // initializer is completed. Once all other scene init "walls" are done - the next level loads
            if (index >= this.phaseIndexToCompleteInitializer && this.sceneInitializer != null)
            {
                CompleteInitializer();
            }

            // After a jump the target is played next without incrementing, so a jump to phases[1]
            // runs phases[1] itself rather than phases[2].
            if (didJumpToPhase)
            {
                didJumpToPhase = false;
            }
            else
            {
                index++;
            }

            if (index < phases.Length)
            {
                CurrentPhase = phases[index];
            }
            else
            {
                CurrentPhase = null;
            }
        }
    }

    /// <summary>
    /// Clearing the reference makes completion happen only once per scene, since PlayPhases checks
    /// it for null.
    /// </summary>
    private void CompleteInitializer()
    {
        sceneInitializer.Complete(name);
        sceneInitializer = null;
    }

    private int FindPhaseIndex(Phase phase)
    {
        for (int i = 0; i < phases.Length; i++)
        {
            if (phases[i] == phase)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Only records the target; the running phase still finishes its routine before PlayPhases
    /// switches to it.
    /// </summary>
    public void JumpToPhase(Phase phase)
    {
        CurrentPhase = phase;
        didJumpToPhase = true;
    }
    public void InterruptPhase()
    {

    }
    public bool IsInALoadingPhase
    {
        get
        {
            // False when playback was never started or the phase array has been exhausted.
            if (playPhaseCoroutine == null || CurrentPhase == null)
                return false;
            if (CurrentPhase is GenerateMapPhase || CurrentPhase is InitialSpawnPhase || CurrentPhase is WaitForScenePhase || CurrentPhase is ZoomCameraPhase)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Returns -1 if no ResolvePhase is in the array.
    /// </summary>
    public int GetResolvePhaseIndex() {
        for (int i = 0; i < phases.Length; i++) {
            if (phases[i] is ResolvePhase) {
                return i;
            }
        }
        return -1;
    }
}
