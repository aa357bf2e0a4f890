/*
 * Settles a tutorial turn. When there is a winner it starts match resolution with a rewards
 * callback, it steps past a Resolve step in the tutorial script, and it plays the turn's collected
 * effect events. The events come from the board's EffectsCollector as boards, each a list of sets,
 * each set a list of events started together; every board is first reordered and merged by the
 * filter methods, which walk a cursor object through the sets. Playback is driven by the
 * collector's runningAnimations counter: each drop to zero makes OnRunningAnimationsChanged either
 * run pending adjustment events or move the indices on and start the next set. The routine waits
 * until the indices pass the last board, cleans up, and then waits for the rewards callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResolvePhase_Tutorial : Phase
{
    /// <summary>
    /// The outer index is boardAnimationIndex and the middle index is animationEventIndex; each
    /// innermost list is one set of events started together.
    /// </summary>
    private List<List<List<BaseEffectsEvent>>> boardAnimationCollection;
    private int boardAnimationIndex;
    private int animationEventIndex;
    /// <summary>
    /// Stays true while sets remain. PlayNextAnimationSet clears it once boardAnimationIndex passes
    /// the last board, and that ends the wait loop in ExecuteRoutine.
    /// </summary>
    private bool animationsRunning;
    /// <summary>
    /// Tracks whether OnRunningAnimationsChanged is subscribed, so repeated Bind or UnBind calls
    /// add or remove the handler at most once.
    /// </summary>
    private bool bound;

    protected override IEnumerator ExecuteRoutine()
    {
        // Stays false when there is no winner, so the final wait loop ends at once.
        bool waitingForRewards = false;
        IScoreManager scoreManager = SingleSceneSingleton<BoardManager>.Instance.ScoreManager;
        if(scoreManager.IsThereAWinner())
        {
            //end the game as you would in other phase
            waitingForRewards = true;

            GameModeData gameModeData = Singleton<GameController>.Instance.GameModeData;
            long uid = SingleSceneSingleton<PlayerProfile>.Instance.UID;
            int[] positionData = scoreManager.GetAllPositions();
            int localPlayerPosition = scoreManager.GetPlayerPosition(uid);
            int localPlayerScore = scoreManager.GetScoreForPlayer(uid);
            MultiplayerCollectionData localMultiplayerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData;
            // The rewards are worked out here from the positions; the callback below only adds the
            // misc rewards to this same result.
            ResultViewData resultViewData = MetaGame.MatchEarnings.CalculateMatchRewards(gameModeData, positionData, localPlayerPosition, localMultiplayerData);
            // waitingForRewards was set true before this call, and only this callback sets it back
            // to false and hands the result to the GUI.
            SingleSceneSingleton<MetaGame>.Instance.ResolveMatch(gameModeData, positionData, localPlayerPosition, localPlayerScore, localMultiplayerData, delegate (bool success, List<ResultViewDataRow> miscRewards)
            {
                resultViewData.AddMiscRewards(miscRewards);
                waitingForRewards = false;
                SingleSceneSingleton<IngameGUIManager>.Instance.endgameResultViewData = resultViewData;
            });
        }
        
        PhaseData phaseData;
        // Only a current phase step of type Resolve is consumed here; a step of any other phase
        // type is left current.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPhaseData(out phaseData))
        {
            switch(phaseData.phaseType)
            {
                case PhaseType.Resolve:
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                    break;
            }
        }
        
        // Wait while the game is paused
        while (SingleSceneSingleton<BoardManager>.Instance.stopGame)
        {
            yield return null;
        }

        // The collection is used in place, so the filters below change the collector's own lists.
        boardAnimationCollection = AnimationCollector.animationTotalCollection;

        // Filtering works per board, so events are only moved between sets of the same board.
        foreach (List<List<BaseEffectsEvent>> animationList in boardAnimationCollection)
        {
            FilterSpecialAnimations(animationList);
        }

        // To help debugging, hold "C" in the editor to skip animations
        if (Application.isEditor && Input.GetKey(KeyCode.C))
        {
            // This branch calls SkipAnimation on every event and neither binds the counter handler
            // nor runs the set-by-set playback.
            foreach (List<List<BaseEffectsEvent>> boardAnimations in boardAnimationCollection)
            {
                foreach (List<BaseEffectsEvent> animationEventList in boardAnimations)
                {
                    foreach (BaseEffectsEvent animationEvent in animationEventList)
                    {
                        animationEvent.SkipAnimation();
                    }
                }
            }
        }
        else
        {
            animationsRunning = true;
            // Starting at -1 makes the first advance in OnRunningAnimationsChanged land on set 0
            // of board 0.
            animationEventIndex = -1;
            boardAnimationIndex = 0;

            // Cleared before binding so that the first zero reaching the handler takes the advance
            // branch and does not replay stale adjustments.
            AnimationCollector.adjustmentEventCollection.Clear();
            // The handler has to be bound before the counter writes below, because those writes
            // are what start playback.
            Bind();

            // Design work around due to thinking "zero" is a inactive value. We need to ensure we don't listen to 
            // the OnRunningAnimationsChanged event when we reset the simulation.
            AnimationCollector.runningAnimations.value = 1;
            // The write of 1 reaches the handler with newValue 1 and is ignored. The write of 0
            // reaches it with newValue 0, so animationEventIndex goes from -1 to 0 and the first
            // set starts.
            AnimationCollector.runningAnimations.value = 0;

            // Wait for all animations to complete
            while (animationsRunning)
            {
                yield return null;
            }

            // Unbinding first means any counter change made during the cleanup below no longer
            // reaches the handler.
            UnBind();

            // Clean up after animations are complete - we need to wait until after the board animations are completed because of dependencies
            AnimationCollector.ResetSimulation();
        }

        // Wait for server to give rewards
        while (waitingForRewards)
        {
            yield return null;
        }
    }

    private void Bind()
    {
        if (bound)
        {
            return;
        }

        AnimationCollector.runningAnimations.onValueChange += OnRunningAnimationsChanged;
        bound = true;
    }

    private void UnBind()
    {
        if (!bound)
        {
            return;
        }

        AnimationCollector.runningAnimations.onValueChange -= OnRunningAnimationsChanged;
        bound = false;
    }

    /// <summary>
    /// Runs on every counter change; only a drop to zero means the current batch has finished.
    /// </summary>
    private void OnRunningAnimationsChanged(EffectsCollector source, int oldValue, int newValue)
    {
        if (newValue != 0)
        {
            return;
        }

        // If we have run all the animations we need for adjustments, we can set the animations back to not complete
        if (AnimationCollector.adjustmentEventCollection.Count > 0)
        {
            // The counter is raised around the adjustment run so their own counter changes are not
            // taken as the end of the batch. For example, one pending adjustment raises the count
            // from 0 to 1, runs and is cleared; the drop from 1 to 0 re-enters this handler, which
            // finds the collection empty and advances.
            AnimationCollector.runningAnimations.value += 1;
            foreach (BaseEffectsEvent adjustmentEvent in AnimationCollector.adjustmentEventCollection)
            {
                adjustmentEvent.RunAnimation();
            }

            AnimationCollector.adjustmentEventCollection.Clear();
            AnimationCollector.runningAnimations.value -= 1;
        }
        else // Otherwise move on to the next step
        {
            // Moves to the next set of the current board; PlayNextAnimationSet handles running
            // past the end of the board.
            animationEventIndex++;
            PlayNextAnimationSet();
        }
    }

    /// <summary>
    /// Recursion steps over finished boards and empty sets until it finds a non-empty set or runs
    /// out of boards. For a board [[A], [], [B, C]], index 0 runs A; the next call skips the empty
    /// index 1 and runs B and C together; index 3 is past the board, so the next board starts at
    /// index 0. When no board is left, animationsRunning becomes false.
    /// </summary>
    private void PlayNextAnimationSet()
    {
        if (boardAnimationCollection.Count <= boardAnimationIndex)
        {
            animationsRunning = false;
            return;
        }

        if (boardAnimationCollection[boardAnimationIndex].Count <= animationEventIndex)
        {
            boardAnimationIndex++;
            animationEventIndex = 0;
            PlayNextAnimationSet();
            return;
        }

        if (boardAnimationCollection[boardAnimationIndex][animationEventIndex].Count == 0)
        {
            animationEventIndex++;
            PlayNextAnimationSet();
            return;
        }

        List<BaseEffectsEvent> animationEventList = boardAnimationCollection[boardAnimationIndex][animationEventIndex];

        animationsRunning = true;

        // The count is held above zero while the set and the pending adjustments start, so the
        // handler cannot advance in the middle of these loops.
        AnimationCollector.runningAnimations.value += 1;
        foreach (BaseEffectsEvent animationEvent in animationEventList)
        {
            animationEvent.RunAnimation();
        }

        // Adjustment events collected so far start together with this set and are then cleared, so
        // the handler only replays ones added later.
        foreach (BaseEffectsEvent boardEvent in AnimationCollector.adjustmentEventCollection)
        {
            boardEvent.RunAnimation();
        }

        AnimationCollector.adjustmentEventCollection.Clear();

        // If none of the started events keeps the counter raised, this drop to zero goes straight
        // to the handler and the next set begins.
        AnimationCollector.runningAnimations.value -= 1;
    }

    /// <summary>
    /// This function specifically adjusts the animations to be more appropriate for the Tutorial animations
    /// </summary>
    private void FilterSpecialAnimations(List<List<BaseEffectsEvent>> animationList)
    {
        // The three filters run in this order on the same lists, so each one sees the moves and
        // merges made by the one before.
        FilterStruggleMountHorseAnimations(animationList);
        CombineFlyoffTextAnimations(animationList);
        FilterShootScorePointAnimation(animationList);
    }

    /// <summary>
    /// Merges pairs of FlyOff events in which the animator's next event after a FlyOff is another
    /// FlyOff. The second event's integer is added to the first, and the second is deleted.
    /// </summary>
    private void CombineFlyoffTextAnimations(List<List<BaseEffectsEvent>> animationList)
    {
        AnimationLocation animationLocation = new AnimationLocation();
        CombineLocation combineLocation;
        // After a merge the cursor is not moved, so the same first FlyOff can absorb further ones:
        // +2, +3 and +1 become a single +6.
        while (TryFindAnimationCombination(animationList, AnimationEventType.FlyOff, AnimationEventType.FlyOff, animationLocation, out combineLocation))
        {
            BaseEffectsEvent firstEffectsEvent = GetEffectsEvent(animationList, combineLocation.firstLocation);
            BaseEffectsEvent secondEffectsEvent = GetEffectsEvent(animationList, combineLocation.secondLocation);

            EffectsEventData firstEventData = firstEffectsEvent.GetEventData();
            EffectsEventData secondEventData = secondEffectsEvent.GetEventData();

            // Only integer first data items are summed; a pair with any other payload is passed
            // over by stepping the cursor.
            if (!(firstEventData.data[0] is int))
            {
                animationLocation.GoToNext(animationList);
                continue;
            }

            if (!(secondEventData.data[0] is int))
            {
                animationLocation.GoToNext(animationList);
                continue;
            }

            int firstEventValue = (int)firstEventData.data[0];
            int secondEventValue = (int)secondEventData.data[0];

            firstEventData.data[0] = firstEventValue + secondEventValue;

            // Deleting can leave an empty set behind, and PlayNextAnimationSet skips such sets.
            DeleteAnimation(animationList, combineLocation.secondLocation);
        }
    }

    /// <summary>
    /// For each Struggle whose animator's next event is MountHorse, moves that MountHorse, and the
    /// Remove event of the board object it names, into the set right after the Struggle's set.
    /// </summary>
    private void FilterStruggleMountHorseAnimations(List<List<BaseEffectsEvent>> animationList)
    {
        AnimationLocation animationLocation = new AnimationLocation();
        CombineLocation combineLocation;
        while (TryFindAnimationCombination(animationList, AnimationEventType.Struggle, AnimationEventType.MountHorse, animationLocation, out combineLocation))
        {
            BaseEffectsEvent mountHorseAnimationEvent = GetEffectsEvent(animationList, combineLocation.secondLocation);
            EffectsEventData mountHorseEventData = mountHorseAnimationEvent.GetEventData();
            // The mount event's first data item is the board object whose Remove event is moved
            // along with it.
            BoardObject targetAnimator = mountHorseEventData.data[0] as BoardObject;

            AnimationLocation objectRemoveLocation = combineLocation.firstLocation.Duplicate(); //given to you by reference
            // The event is appended to the end of the target set, and that set is created if the
            // board does not reach that far.
            RelocateAnimation(animationList, combineLocation.secondLocation, combineLocation.firstLocation.firstIndex + 1);

            // The Remove search starts from a copy of the Struggle's position taken before the
            // relocation.
            if (TryFindSpecificAnimationLocation(animationList, AnimationEventType.Remove, targetAnimator, objectRemoveLocation))
            {
                RelocateAnimation(animationList, objectRemoveLocation, combineLocation.firstLocation.firstIndex + 1);
            }

            animationLocation.GoToNext(animationList);
        }
    }

    private void FilterShootScorePointAnimation(List<List<BaseEffectsEvent>> animationList)
    {
        AnimationLocation animationLocation = new AnimationLocation();
        CombineLocation combineLocation;
        // When the first event by a Shoot's animator after the Shoot is a FlyOff, that FlyOff is
        // moved into the set right after the Shoot's set.
        while (TryFindAnimationCombination(animationList, AnimationEventType.Shoot, AnimationEventType.FlyOff, animationLocation, out combineLocation))
        {
            RelocateAnimation(animationList, combineLocation.secondLocation, combineLocation.firstLocation.firstIndex + 1);

            animationLocation.GoToNext(animationList);
        }
    }

    /// <summary>
    /// Removes one event; its set stays in the list even if it becomes empty.
    /// </summary>
    private void DeleteAnimation(List<List<BaseEffectsEvent>> animationEvents, AnimationLocation animationLocation)
    {
        animationEvents[animationLocation.firstIndex].RemoveAt(animationLocation.secondIndex);
    }

    /// <summary>
    /// Moves one event to the end of set targetAnimationList, appending empty sets first when the
    /// board is too short. With 3 sets and a target of 4, sets 3 and 4 are added and the event goes
    /// into set 4.
    /// </summary>
    private void RelocateAnimation(List<List<BaseEffectsEvent>> animationEvents, AnimationLocation animationLocation, int targetAnimationList)
    {
        BaseEffectsEvent animationEvent = animationEvents[animationLocation.firstIndex][animationLocation.secondIndex];
        animationEvents[animationLocation.firstIndex].RemoveAt(animationLocation.secondIndex);

        while (targetAnimationList >= animationEvents.Count)
        {
            animationEvents.Add(new List<BaseEffectsEvent>());
        }

        animationEvents[targetAnimationList].Add(animationEvent);
    }

    /// <summary>
    /// Finds the next firstEventType event from startingLocation whose animator's very next event,
    /// in scan order, is of secondEventType. The cursor is advanced in place, so on success it
    /// still points at the first event and callers step past it with GoToNext; on failure
    /// combineLocation is null.
    /// </summary>
    private bool TryFindAnimationCombination(
        List<List<BaseEffectsEvent>> animationList,
        AnimationEventType firstEventType,
        AnimationEventType secondEventType,
        AnimationLocation startingLocation,
        out CombineLocation combineLocation)
    {
        while (TryFindAnimationLocation(animationList, firstEventType, startingLocation))
        {
            int animator;
            // Events that report no animator cannot be paired and are passed over.
            if (!animationList[startingLocation.firstIndex][startingLocation.secondIndex].TryGetAnimator(out animator))
            {
                startingLocation.GoToNext(animationList);
                continue;
            }

            // The second search starts one event past the first, so the first event never matches
            // itself.
            AnimationLocation secondTry = startingLocation.Duplicate();
            secondTry.GoToNext(animationList);

            if (TryFindMatchingAnimationLocation(animationList, secondEventType, animator, secondTry))
            {
                combineLocation = new CombineLocation(startingLocation.Duplicate(), secondTry);
                return true;
            }

            startingLocation.GoToNext(animationList);
        }

        combineLocation = null;
        return false;
    }

    private BaseEffectsEvent GetEffectsEvent(List<List<BaseEffectsEvent>> animationEvents, AnimationLocation animationLocation)
    {
        return animationEvents[animationLocation.firstIndex][animationLocation.secondIndex];
    }

    /// <summary>
    /// Scans the sets in order, and the events within each set, starting from the cursor and moving
    /// it in place. On success the cursor points at the match; on failure its firstIndex equals the
    /// set count.
    /// </summary>
    private bool TryFindAnimationLocation(
        List<List<BaseEffectsEvent>> animationEvents,
        AnimationEventType eventType,
        AnimationLocation startingLocation)
    {
        while (startingLocation.firstIndex < animationEvents.Count)
        {
            List<BaseEffectsEvent> baseEffectsEvents = animationEvents[startingLocation.firstIndex];
            while (startingLocation.secondIndex < baseEffectsEvents.Count)
            {
                BaseEffectsEvent baseEffectsEvent = baseEffectsEvents[startingLocation.secondIndex];
                if (baseEffectsEvent.MatchesEventType(eventType))
                {
                    return true;
                }

                startingLocation.secondIndex++;
            }

            // Every later set is searched from its first event.
            startingLocation.secondIndex = 0;
            startingLocation.firstIndex++;
        }

        return false;
    }

    /// <summary>
    /// Works like TryFindAnimationLocation, but an event must match both the type and the given
    /// board object.
    /// </summary>
    private bool TryFindSpecificAnimationLocation(
        List<List<BaseEffectsEvent>> animationEvents,
        AnimationEventType eventType,
        BoardObject boardObject,
        AnimationLocation startingLocation)
    {
        while (startingLocation.firstIndex < animationEvents.Count)
        {
            List<BaseEffectsEvent> baseEffectsEvents = animationEvents[startingLocation.firstIndex];
            while (startingLocation.secondIndex < baseEffectsEvents.Count)
            {
                BaseEffectsEvent baseEffectsEvent = baseEffectsEvents[startingLocation.secondIndex];
                if (baseEffectsEvent.MatchesEventType(eventType) && baseEffectsEvent.MatchesAnimator(boardObject))
                {
                    return true;
                }

                startingLocation.secondIndex++;
            }

            startingLocation.secondIndex = 0;
            startingLocation.firstIndex++;
        }

        return false;
    }

    /// <summary>
    /// Stops at the first event from the cursor onward that has this animator and reports whether
    /// that event is of the wanted type, so later events of that animator are never checked. For
    /// animator events Shoot, Move, FlyOff, a search for FlyOff after the Shoot stops at Move and
    /// returns false.
    /// </summary>
    private bool TryFindMatchingAnimationLocation(
        List<List<BaseEffectsEvent>> animationEvents,
        AnimationEventType eventType,
        BoardObject animator,
        AnimationLocation startingLocation)
    {
        while (startingLocation.firstIndex < animationEvents.Count)
        {
            List<BaseEffectsEvent> baseEffectsEvents = animationEvents[startingLocation.firstIndex];
            while (startingLocation.secondIndex < baseEffectsEvents.Count)
            {
                BaseEffectsEvent baseEffectsEvent = baseEffectsEvents[startingLocation.secondIndex];
                if (baseEffectsEvent.MatchesAnimator(animator))
                {
                    return baseEffectsEvent.MatchesEventType(eventType);
                }

                startingLocation.secondIndex++;
            }

            startingLocation.secondIndex = 0;
            startingLocation.firstIndex++;
        }

        return false;
    }

    /// <summary>
    /// A mutable cursor of set index and event index into one board; the search methods advance it
    /// in place, so Duplicate is used wherever a position has to be kept.
    /// </summary>
    private class AnimationLocation
    {
        public int firstIndex;
        public int secondIndex;

        public AnimationLocation()
        {
            firstIndex = 0;
            secondIndex = 0;
        }

        public AnimationLocation(int firstIndex, int secondIndex)
        {
            this.firstIndex = firstIndex;
            this.secondIndex = secondIndex;
        }

        /// <summary>
        /// Steps one event forward and wraps to event 0 of the next set at the end of a set, so
        /// (0,1) in a two-event set 0 becomes (1,0). firstIndex has to be inside the list, because
        /// the current set's count is read.
        /// </summary>
        public void GoToNext(List<List<BaseEffectsEvent>> animationList)
        {
            secondIndex++;
            if (secondIndex >= animationList[firstIndex].Count)
            {
                firstIndex++;
                secondIndex = 0;
            }
        }

        public AnimationLocation Duplicate()
        {
            return new AnimationLocation(firstIndex, secondIndex);
        }
    }

    /// <summary>
    /// Holds the positions of the first and second events found by TryFindAnimationCombination.
    /// </summary>
    private class CombineLocation
    {
        public AnimationLocation firstLocation;
        public AnimationLocation secondLocation;

        public CombineLocation(AnimationLocation firstLocation, AnimationLocation secondLocation)
        {
            this.firstLocation = firstLocation;
            this.secondLocation = secondLocation;
        }
    }
    
    /// <summary>
    /// The counter handler is also removed, so a reset leaves no subscription behind.
    /// </summary>
    protected override void ResetSimulation()
    {
        base.ResetSimulation();

        UnBind();
    }

    /// <summary>
    /// Null when no BoardManager exists; every use in this class reads the collector through this
    /// property.
    /// </summary>
    private EffectsCollector AnimationCollector
    {
        get { return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.AnimationCollector : null; }
    }
}
