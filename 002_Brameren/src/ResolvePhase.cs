/*
 * Plays back the turn's collected board effects and, alongside that, checks after a reconnect that
 * every client holds the same board. ExecuteRoutine requests match rewards when there is a winner
 * and starts SyncDisconnectsRoutine. Unless the local player is the one who reconnected, it then
 * merges and reorders the collected effects with the filter methods and plays them. Playback is
 * driven by the collector's runningAnimations counter: each time it drops to 0,
 * OnRunningAnimationsChanged runs waiting adjustment events or starts the next set through
 * PlayNextAnimationSet. The phase finishes only after playback, the sync coroutine and any reward
 * callback are done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResolvePhase : Phase
{
    //contains sets of animations that happen at the same time
    List<List<List<BaseEffectsEvent>>> boardAnimationCollection;
    /// <summary>
    /// Selects the board animation in boardAnimationCollection; animationEventIndex below selects
    /// the event set inside it, and all events of one set are started together.
    /// </summary>
    int boardAnimationIndex = 0;
    int animationEventIndex = 0;
    /// <summary>
    /// Shared between the two coroutines: ExecuteRoutine waits on it to end playback, and
    /// SyncDisconnectsRoutine waits on it so a board reload never happens while animations play.
    /// </summary>
    bool animationsRunning  = false;
    /// <summary>
    /// Keeps OnRunningAnimationsChanged from being subscribed twice, or unsubscribed when it was
    /// never added.
    /// </summary>
    private bool bound      = false;

	public ResolvePhase()
	{
	}   

	/// <summary>
	/// Starts the set at (boardAnimationIndex, animationEventIndex), first recursing past sets that
	/// are exhausted or empty. It never moves past the set it starts; OnRunningAnimationsChanged
	/// does that once the counter is back at 0. Example: with board animations [[a],[]] and [[b]]
	/// at (0,1), the empty set is skipped, (0,2) is past the end, so playback moves to (1,0) and
	/// starts b.
	/// </summary>
	private void PlayNextAnimationSet()
	{
		//check if we're done with resolve phase
	    if (boardAnimationCollection.Count <= boardAnimationIndex)
	    {
	        // Past the last board animation; clearing the flag ends the wait loop in
	        // ExecuteRoutine.
	        animationsRunning = false;
	        return;
	    }

		//check if set has more events
	    if (boardAnimationCollection[boardAnimationIndex].Count <= animationEventIndex)
	    {
	        //next animation
	        boardAnimationIndex++;
	        animationEventIndex = 0;
	        PlayNextAnimationSet();
	        return;
	    }

		//skip empty event lists
	    if (boardAnimationCollection[boardAnimationIndex][animationEventIndex].Count == 0)
	    {
	        animationEventIndex++;
	        PlayNextAnimationSet();
	        return;
	    }

        List<BaseEffectsEvent> currentAnimationCollection = boardAnimationCollection[boardAnimationIndex][animationEventIndex];

		//run the collection of animations
        animationsRunning = true;
        // Holding the counter above 0 while the set is started keeps the handler from reacting to
        // a 0 in the middle of the loops.
        AnimationCollector.runningAnimations.value++;
        foreach (BaseEffectsEvent anim in currentAnimationCollection)
        {
            anim.RunAnimation();
        }

        // Adjustment events waiting in the collector run in the same counted block and are then
        // cleared, so each runs once.
        foreach (BaseEffectsEvent anim in AnimationCollector.adjustmentEventCollection)
        {
            anim.RunAnimation();
        }
        AnimationCollector.adjustmentEventCollection.Clear();
        // If nothing else holds the counter, this brings it to 0 and the bound handler starts the
        // next set from inside this call.
        AnimationCollector.runningAnimations.value--;
	}

	protected override IEnumerator ExecuteRoutine()
	{
        // Set only when rewards are requested. The ResolveMatch callback clears it, and the last
        // loop of this routine waits for that, so the phase cannot end before the callback runs.
        bool waitingForRewards = false;
        var singleton = Singleton<GameController>.Instance;
        if (ScoreManager.IsThereAWinner())
        {
            waitingForRewards = true;
            GameModeData currentGameMode = singleton.GameModeData;

            MultiplayerCollectionData playerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData;
            int[] allPositions = ScoreManager.GetAllPositions();
            int playerPosition = ScoreManager.GetPlayerPosition(playerData.uid);
            int playerScore = ScoreManager.GetScoreForPlayer(playerData.uid);

            ResultViewData resultViewData = MetaGame.MatchEarnings.CalculateMatchRewards(currentGameMode, allPositions, playerPosition, playerData);

            // The callback merges the extra rewards into the result view data before handing it to
            // the GUI manager.
            SingleSceneSingleton<MetaGame>.Instance.ResolveMatch(currentGameMode, allPositions, playerPosition, playerScore, playerData, (bool success, List<ResultViewDataRow> miscRewards) =>
            {
                resultViewData.AddMiscRewards(miscRewards);

                SingleSceneSingleton<IngameGUIManager>.Instance.endgameResultViewData = resultViewData;
                waitingForRewards = false;
            });
        }

		PhaseData phaseData;
		// Advances the tutorial when its current step is waiting for the Resolve phase.
		if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPhaseData(out phaseData))
		{
			if(phaseData.phaseType == PhaseType.Resolve)
			{
				Singleton<TutorialStepMessenger>.Instance.NextStep();
			}
		}

		while(SingleSceneSingleton<BoardManager>.Instance.stopGame)
		{
			yield return null;
		}

	    // Started before playback so the sync runs alongside the animations; it is joined near the
	    // end of this routine.
	    Coroutine reconnectSyncCoroutine = StartCoroutine(SyncDisconnectsRoutine());

	    // A reconnected local player skips playback. When the sync runs, SyncDisconnectsRoutine
	    // loads the most common board state from the clients instead.
	    bool shouldExecuteResolve = SingleSceneSingleton<NetworkPlayersManager>.Instance.IsReconnected == false;
	    if (shouldExecuteResolve)
	    {
            boardAnimationCollection = AnimationCollector.animationTotalCollection;

            foreach (List<List<BaseEffectsEvent>> animationList in boardAnimationCollection)
            {
            	// The filters edit the collector's own lists in place, because
            	// boardAnimationCollection refers to them.
            	FilterSpecialAnimations(animationList);
            }

            //SKIP ANIMATION FOR TESTING
            if (Application.isEditor && Input.GetKey(KeyCode.C))
            {
                foreach (List<List<BaseEffectsEvent>> animationEvents in boardAnimationCollection)
                {
                    foreach (List<BaseEffectsEvent> animationList in animationEvents)
                    {
                        foreach (BaseEffectsEvent animation in animationList)
                        {
                            animation.SkipAnimation();
                        }
                    }
                }
            }
            else //play animation
            {
                animationsRunning = true;
                animationEventIndex = -1; //will be incremented to 0 before PlayNextAnimationSet
                boardAnimationIndex = 0;
                AnimationCollector.adjustmentEventCollection.Clear();

                Bind();
                //starts the chain for animations
                AnimationCollector.runningAnimations.value = 1;
                // The indexes start one set before the first (-1). Setting the counter to 1 and
                // then to 0 makes the bound handler see newValue 0, which raises
                // animationEventIndex to 0 and calls PlayNextAnimationSet.
                AnimationCollector.runningAnimations.value = 0;


                // Every later set is started from the counter handler, so this loop only waits for
                // PlayNextAnimationSet to clear animationsRunning.
                while (animationsRunning)
                {
                    yield return null;
                }
                // Unsubscribes before the collector is reset, so later counter changes no longer
                // drive this phase.
                UnBind();
                AnimationCollector.ResetSimulation();
            }
        }   

        // Joins the reconnect sync started above, which may itself be waiting for playback to end
        // before it loads a board.
        yield return reconnectSyncCoroutine;

        // With no winner waitingForRewards stays false, and this loop passes at once.
        while(waitingForRewards)
        {
            yield return null;
        }
	}

	/// <summary>
	/// Null when no BoardManager exists in the scene.
	/// </summary>
	private EffectsCollector AnimationCollector
	{
		get { return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.AnimationCollector : null; }
	}

	private IScoreManager ScoreManager
	{
		get { return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.ScoreManager : null; }
	}

	private void Bind()
	{
		if(bound == true)
			return;

	    AnimationCollector.runningAnimations.onValueChange += OnRunningAnimationsChanged;
	    bound = true;
	}

	private void UnBind()
	{
		if(bound == false)
			return;

        AnimationCollector.runningAnimations.onValueChange -= OnRunningAnimationsChanged;
        bound = false;
	}

	/// <summary>
	/// Acts only when the running-animation counter reaches 0.
	/// </summary>
	private void OnRunningAnimationsChanged(EffectsCollector source, int oldValue, int newValue)
	{
		if(newValue != 0)
			return;

        //when special composite animations (such as shooting into a hole continuing animation after the player is removed)
        //finish running, we might want to add adjustment events to the same event queue as before,
        //as if the animation was running uninterrupted
        if (AnimationCollector.adjustmentEventCollection.Count > 0)
        {
            // Adjustments run as part of the same set. The counter is held while they start, and
            // its drop back to 0 re-enters this handler, which finds the queue empty and moves on
            // to the next set.
            AnimationCollector.runningAnimations.value++;
            foreach (BaseEffectsEvent animation in AnimationCollector.adjustmentEventCollection)
            {
                animation.RunAnimation();
            }
            AnimationCollector.adjustmentEventCollection.Clear();
            AnimationCollector.runningAnimations.value--;
        }
        else
        {
            // Moves past the set that just finished; PlayNextAnimationSet handles running off the
            // end of a board animation.
            animationEventIndex++;
            PlayNextAnimationSet();
        }
	}

	/// <summary>
	/// FlyOff merging runs before FilterShootScorePointAnimation, so the FlyOff a Shoot carries
	/// along is already a single merged event.
	/// </summary>
	private void FilterSpecialAnimations(List<List<BaseEffectsEvent>> animationList)
	{
		//most animations can be run as they were added, but the ones we're casting here are not
		FilterStruggleMountHorseAnimations(animationList);
		CombineFlyoffTextAnimations(animationList);
        FilterShootScorePointAnimation(animationList);
	}

	/// <summary>
	/// Merges FlyOff events from one animator when no other event of that animator lies between
	/// them: their int amounts are added into the first FlyOff and the later ones are deleted. The
	/// start location is not advanced after a merge, so the first FlyOff keeps absorbing; amounts
	/// 2, 3 and 4 become one FlyOff of 9.
	/// </summary>
	private void CombineFlyoffTextAnimations(List<List<BaseEffectsEvent>> animationList)
	{
		AnimationLocation startingLocation = new AnimationLocation();

		CombineLocation combineLocation;
		while(TryFindAnimationCombination( animationList
                                         , AnimationEventType.FlyOff
						                 , AnimationEventType.FlyOff
		                                 , startingLocation
		                                 , out combineLocation))
		{
			BaseEffectsEvent shootAnimation = GetEffectsEvent(animationList, combineLocation.firstLocation);
			BaseEffectsEvent flyOffAnimation = GetEffectsEvent(animationList, combineLocation.secondLocation);

			EffectsEventData firstEventData = shootAnimation.GetEventData();
			EffectsEventData secondEventData = flyOffAnimation.GetEventData();

			// A FlyOff whose first datum is not an int is left as it is, and the search resumes
			// after it.
			if(firstEventData.data[0] is int == false)
			{
				startingLocation.GoToNext(animationList);
				continue;
			}

			if(secondEventData.data[0] is int == false)
			{
				startingLocation.GoToNext(animationList);
				continue;
			}

			int firstValue = (int)firstEventData.data[0];
			int secondValue = (int)secondEventData.data[0];
			firstEventData.data[0] = firstValue + secondValue;

            DeleteAnimation(animationList, combineLocation.secondLocation);
		}
	}

	/// <summary>
	/// For each Struggle whose next event by the same animator is a MountHorse, moves that
	/// MountHorse to the end of the set that follows the Struggle's set. The Remove event of the
	/// board object held in the MountHorse's first datum is then moved behind it, if one is found
	/// at or after the Struggle.
	/// </summary>
	private void FilterStruggleMountHorseAnimations(List<List<BaseEffectsEvent>> animationList)
	{
		AnimationLocation startingLocation = new AnimationLocation();

		CombineLocation combineLocation;
		while(TryFindAnimationCombination( animationList
                                         , AnimationEventType.Struggle
						                 , AnimationEventType.MountHorse
		                                 , startingLocation
		                                 , out combineLocation))
		{
			BaseEffectsEvent mountHorseAnimation = GetEffectsEvent(animationList, combineLocation.secondLocation);
			EffectsEventData eventData = mountHorseAnimation.GetEventData();
			BoardObject mountBoardObject = eventData.data[0] as BoardObject;

            // This copy of the Struggle's position, taken before the move, is where the Remove
            // search starts; the search then moves the copy onto the Remove it finds.
            AnimationLocation relocatedMountHorseLocation = combineLocation.firstLocation.Duplicate();
            RelocateAnimation(animationList, combineLocation.secondLocation, combineLocation.firstLocation.firstIndex + 1);

			if( TryFindSpecificAnimationLocation( animationList
                                                , AnimationEventType.Remove
						                        , mountBoardObject
						                        , relocatedMountHorseLocation) )
			{
				RelocateAnimation(animationList, relocatedMountHorseLocation, combineLocation.firstLocation.firstIndex + 1);
			}         

			// Continues after the Struggle, so the same pair is not matched again.
			startingLocation.GoToNext(animationList);
		}
	}

    //Must be called after FilterStruggleMountHorseAnimations, in order to find and relocate a FlyOff
    //animation that occured during the Struggle Animation
    private void FilterShootScorePointAnimation(List<List<BaseEffectsEvent>> animationList)
    {
        AnimationLocation startingLocation = new AnimationLocation();

        CombineLocation combineLocation;
        while (TryFindAnimationCombination(animationList
                                         , AnimationEventType.Shoot
                                         , AnimationEventType.FlyOff
                                         , startingLocation
                                         , out combineLocation))
        {
            //move FlyOff animation to immediately after shoot animation list
            RelocateAnimation(animationList, combineLocation.secondLocation, combineLocation.firstLocation.firstIndex + 1);
            // Continues after the Shoot, so the same Shoot is not matched again.
            startingLocation.GoToNext(animationList);
        }
    }

	private void DeleteAnimation(List<List<BaseEffectsEvent>> animationEvents, AnimationLocation animationLocation)
	{
		// Later events in that set move down by one index.
		animationEvents[animationLocation.firstIndex].RemoveAt(animationLocation.secondIndex);
	}

	/// <summary>
	/// Removes the event and appends it to the end of set targetAnimationList, adding empty sets
	/// first when the target is past the last one. For example, with 3 sets and a target of 4, two
	/// empty sets are added.
	/// </summary>
	private void RelocateAnimation(List<List<BaseEffectsEvent>> animationEvents, AnimationLocation animationLocation, int targetAnimationList)
	{
		BaseEffectsEvent animation = animationEvents[animationLocation.firstIndex][animationLocation.secondIndex];
		animationEvents[animationLocation.firstIndex].RemoveAt(animationLocation.secondIndex);

		while(targetAnimationList >= animationEvents.Count)
		{
			animationEvents.Add(new List<BaseEffectsEvent>());
		}
		animationEvents[targetAnimationList].Add(animation);
	}

	/// <summary>
	/// Looks from startingLocation onward for an event of firstEventType that has an animator and
	/// whose next event by that same animator is of secondEventType. startingLocation is moved as
	/// the scan goes and, on success, ends on the first event; the returned CombineLocation holds a
	/// separate copy of that position plus the partner's position. Events without an animator are
	/// passed over.
	/// </summary>
	private bool TryFindAnimationCombination( List<List<BaseEffectsEvent>> animationList
                                            , AnimationEventType firstEventType
											, AnimationEventType secondEventType
											, 
		                                     AnimationLocation startingLocation
		                                     , out CombineLocation combineLocation)
	{
		while(TryFindAnimationLocation(animationList
                                       , firstEventType
		                               , startingLocation))
		{
			int animatorId;
			if(animationList[startingLocation.firstIndex][startingLocation.secondIndex].TryGetAnimator(out animatorId) == false)
			{
				startingLocation.GoToNext(animationList);
				continue;
			}

			// The partner search starts one event after the first, so the first event cannot match
			// itself.
			AnimationLocation secondPartnerLocation = startingLocation.Duplicate();
			secondPartnerLocation.GoToNext(animationList);

			// Fails when the animator's next event is of another type, and the scan then moves on
			// to the next event of firstEventType.
			if(TryFindMatchingAnimationLocation(animationList
			                                    , secondEventType
			                                    , (BoardObject) animatorId
			                                    , secondPartnerLocation))
			{
				combineLocation = new CombineLocation(startingLocation.Duplicate(), secondPartnerLocation);
				return true;
			}
			else
			{
				startingLocation.GoToNext(animationList);
			}
		}

		combineLocation = null;
		return false;
	}

	private BaseEffectsEvent GetEffectsEvent(List<List<BaseEffectsEvent>> animationEvents, AnimationLocation animationLocation)
	{
		return animationEvents[animationLocation.firstIndex][animationLocation.secondIndex];
	}

	/// <summary>
	/// Scans row by row and moves startingLocation onto the first match. On failure the location is
	/// left at (Count, 0), and empty sets are passed over.
	/// </summary>
	private bool TryFindAnimationLocation(List<List<BaseEffectsEvent>> animationEvents, AnimationEventType eventType, AnimationLocation startingLocation)
	{
		while(startingLocation.firstIndex < animationEvents.Count)
		{
			List<BaseEffectsEvent> eventCollection = animationEvents[startingLocation.firstIndex];
			while(startingLocation.secondIndex < eventCollection.Count)
			{
				BaseEffectsEvent animation = eventCollection[startingLocation.secondIndex];
				if(animation.MatchesEventType(eventType))
					return true;

				startingLocation.secondIndex++;
			}

			startingLocation.secondIndex = 0;
			startingLocation.firstIndex++;
		}

		return false;
	}

	/// <summary>
	/// Same scan as TryFindAnimationLocation, except the event must also belong to the given board
	/// object.
	/// </summary>
	private bool TryFindSpecificAnimationLocation(List<List<BaseEffectsEvent>> animationEvents, 
	                                              AnimationEventType eventType, 
	                                              BoardObject boardObject, 
	                                              AnimationLocation startingLocation)
	{
		while(startingLocation.firstIndex < animationEvents.Count)
		{
			List<BaseEffectsEvent> eventCollection = animationEvents[startingLocation.firstIndex];
			while(startingLocation.secondIndex < eventCollection.Count)
			{
				BaseEffectsEvent animation = eventCollection[startingLocation.secondIndex];
				if(animation.MatchesEventType(eventType) && animation.MatchesAnimator((int) boardObject))
					return true;

				startingLocation.secondIndex++;
			}

			startingLocation.secondIndex = 0;
			startingLocation.firstIndex++;
		}

		return false;
	}

	/// <summary>
	/// Stops at the first event of the given animator and succeeds only if that event has the
	/// wanted type; events of other animators before it are passed over.
	/// </summary>
	private bool TryFindMatchingAnimationLocation(List<List<BaseEffectsEvent>> animationEvents, 
	                                              AnimationEventType eventType, 
	                                              BoardObject animator, 
	                                              AnimationLocation startingLocation)
	{
		while(startingLocation.firstIndex < animationEvents.Count)
		{
			List<BaseEffectsEvent> eventCollection = animationEvents[startingLocation.firstIndex];
			while(startingLocation.secondIndex < eventCollection.Count)
			{
				BaseEffectsEvent animation = eventCollection[startingLocation.secondIndex];
				if(animation.MatchesAnimator((int) animator))
				{
					if(animation.MatchesEventType(eventType))
						return true;
					else
						return false;
				}

				startingLocation.secondIndex++;
			}

			startingLocation.secondIndex = 0;
			startingLocation.firstIndex++;
		}

		return false;
	}

	/// <summary>
	/// A position in a List&lt;List&lt;BaseEffectsEvent&gt;&gt;: firstIndex selects the set and
	/// secondIndex the event inside it. Because it is a class, the search methods move the caller's
	/// own instance, and Duplicate is used to keep a position fixed.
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
		/// Steps one event forward and wraps to index 0 of the next set; firstIndex must be a valid
		/// set. It does not skip empty sets; the search loops pass over those instead.
		/// </summary>
		public void GoToNext(List<List<BaseEffectsEvent>> animationList)
		{
			secondIndex++;
			if(secondIndex >= animationList[firstIndex].Count)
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
	/// Pairs the position of the first event with that of its partner, as found by
	/// TryFindAnimationCombination.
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
    /// Unsubscribes so that after a reset no handler is left to advance playback on later counter
    /// changes.
    /// </summary>
    protected override void ResetSimulation()
    {
        base.ResetSimulation();
        UnBind();
    }   

    /// <summary>
    /// After a reconnect, exchanges serialized board state with the other clients. It reloads the
    /// board from the most common state when the local copy differs, or when the local player is
    /// the one who reconnected. It exits early in tutorials, when running from save data, when
    /// offline, and when no player is marked Reconnected.
    /// </summary>
    private IEnumerator SyncDisconnectsRoutine()
    {
        // Cleared first, so an early exit leaves no ids or node from an earlier resolve on the
        // BoardManager.
        SingleSceneSingleton<BoardManager>.Instance.reconnectedPlayerIds.Clear();
        SingleSceneSingleton<BoardManager>.Instance.resolvePhaseNode = null;

        if (TutorialStepMessenger.IsInTutorial)
        {
            yield break;
        }

        if (SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
            yield break;

        if (!Singleton<GameController>.Instance.GameModeData.isOnline)
            yield break;

        List<int> reconnectedPlayerIds = SingleSceneSingleton<NetworkPlayersManager>.Instance.CreatePhotonPlayerIdListWithState(NetworkPlayerState.Reconnected);
        if (reconnectedPlayerIds == null || reconnectedPlayerIds.Count == 0)
        {
            // With one real player and no reconnects to sync, only the local player's own record
            // is checked.
            bool playingSolo = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.MultiplayerData.GetRealPlayerCount() == 1;
            if (playingSolo)
            {
                this.VerifyLocalPlayerReconnected();
            }
            yield break;
        }

        // Polls every 0.1 s of real time until the connection is ready, logging an error on each
        // pass.
        while (!NetworkConnectionManager.IsConnectedAndReady)
        {
            Debug.LogError("SyncDisconnectedPlayersPhase was NOT connected & ready, waiting...");
            yield return CoroutineUtil.WaitForSecondsRealtime(.1f);
        }

        var boardSaveData = SingleSceneSingleton<BoardManager>.Instance.GetBoardSaveData();
        var byteData = ByteArrayWriter.ConvertToByteArray_Safe(boardSaveData);
        bool isLocalPlayerReconnected = SingleSceneSingleton<NetworkPlayersManager>.Instance.IsReconnected;
        if (isLocalPlayerReconnected)
        {
            byteData = null; //force a boardSave coming from another client
        }

        NetworkSyncByteDataNode node     = NetworkReconnectSyncCallBytesHandler.SendSyncCall(byteData);
        node.StartTimeoutTimer(0, isLocalPlayerReconnected);

        if (isLocalPlayerReconnected)
        {
            UISpinner.UpdateMessage(UISpinnerPriority.PhotonReconnecting, "spinner_photonreconnect_waiting_message");
        }

        yield return node.WaitUntilDone;

        SingleSceneSingleton<MultiplayerPlayerManager>.Instance.LogNode("ResolvePhase", node);
        //clear syncId
        NetworkReconnectSyncCallBytesHandler.ForceClearSyncCallId();
        // Stored on the BoardManager so later code can read the ids and node of this resolve.
        SingleSceneSingleton<BoardManager>.Instance.reconnectedPlayerIds = reconnectedPlayerIds;
        SingleSceneSingleton<BoardManager>.Instance.resolvePhaseNode     = node;

        // The most common payload among the players is taken as the valid board. A null payload, a
        // length difference or a single differing byte counts as a desync; for example, [1,2,3]
        // against [1,2,4] is one.
        byte[] newValidData =  NetworkSyncDataNodeUtil.GetMostCommonData(node.playersData);
        byte[] localData    =  node.LocalPlayerData;

        bool dsync = false;
        if(localData == null || newValidData == null || newValidData.Length != localData.Length)
        {
            dsync = true;
        }
        else
        {
            for (int i = 0; i < localData.Length; i++)
            {
                if (newValidData[i] == localData[i])
                    continue;
                
                dsync = true;
                break;
            }
        }

        if (dsync == true)
        {
            string dsyncErrorLogLocal = "Data local: ";
            string dsyncErrorLogCompare = "Data other: ";

            if (localData != null)
            {
                for (int i = 0; i < localData.Length; i++)
                    dsyncErrorLogLocal += localData[i] + ",";
            }
            else
            {
                dsyncErrorLogLocal += "NULL";
            }

            for (int i = 0; newValidData != null && i < newValidData.Length; i++)
                dsyncErrorLogCompare += newValidData[i] + ",";

            Debug.LogError("ResolvePhase: BoardState was not same! force-set! Log below");
            Debug.LogError(dsyncErrorLogLocal);
            Debug.LogError(dsyncErrorLogCompare);

            // With no usable common data, the whole routine reruns nested, and this run ends after
            // it.
            if(newValidData == null || newValidData.Length == 0)
            {
                Debug.LogError("Failed to retrieve proper newValidData, restarting SyncDisconnectsRoutine");
                yield return StartCoroutine(SyncDisconnectsRoutine());
                yield break;
            }

            if (isLocalPlayerReconnected)
            {
                SingleSceneSingleton<NetworkPlayersManager>.Instance.HandleReconnected();
            }

            // Waits for ExecuteRoutine's playback to finish so the board is not reloaded
            // mid-animation.
            while (animationsRunning)
            {
                yield return null;
            }

            boardSaveData = (GameSaveData) ByteArrayWriter.ConvertToObject(newValidData);
            SingleSceneSingleton<BoardManager>.Instance.SyncLoadBoard(boardSaveData);
        }
        else
        {
            // When no difference is found, a reconnected local player still loads the common
            // board; otherwise only the spinner message is removed.
            if (isLocalPlayerReconnected)
            {
                SingleSceneSingleton<NetworkPlayersManager>.Instance.HandleReconnected();
                Debug.LogWarning("Unexpected situation: Board state isn't different after reconnect! Still forcing boardstate load to ensure everything runs as it should.");
                boardSaveData = (GameSaveData) ByteArrayWriter.ConvertToObject(newValidData);
                while (animationsRunning)
                {
                    yield return null;
                }
                SingleSceneSingleton<BoardManager>.Instance.SyncLoadBoard(boardSaveData);
            }
            else
            {
                UISpinner.RemoveMessage(UISpinnerPriority.PhotonReconnecting);
            }
        }
    }

    //if so far we've only found and synced a single client (the local client), it means that it might have
    //reconnected without letting any other clients know
    private void VerifyLocalPlayerReconnected()
    {
        int photonId = PhotonNetwork.player.ID;
        string userId = PhotonNetwork.player.UserId;
        long correctUid;
        // Falls back to the profile UID when Photon's UserId is empty or does not parse as a long.
        if(string.IsNullOrEmpty(userId) || !long.TryParse(userId, out correctUid))
        {
            Debug.LogError("Failed to get local photon player userid! PhotonNetwork.player.UserId = " + PhotonNetwork.player.UserId + ". Using playerprofile uid instead");
            correctUid = SingleSceneSingleton<PlayerProfile>.Instance.UID;
        }

        MultiplayerCollectionData[] players = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        foreach (MultiplayerCollectionData player in players)
        {
            if (player.uid == correctUid)
            {
                // A reconnect act is queued only if the player was AI-controlled or its Photon id
                // changed; the matching player's AI flag is cleared in either case.
                bool needToUpdateData   = player.aiControlled;
                Debug.Log("SyncDisconnectedPlayersPhase found matching player, setting aiControlled to false");
                player.aiControlled = false;

                //photonId is no longer accurate, update the data and restore that player's playerobject from ReconnectAct
                if (player.photonId != photonId)
                {
                    needToUpdateData = true;

                    string debugMsg = String.Format("(old: {0}, new: {1})", player.photonId, photonId);
                    Debug.Log("SyncDisconnectedPlayersPhase photonId is no longer accurate! Updating it now" + debugMsg);
                    player.photonId = photonId;
                }

                if (needToUpdateData)
                {
                    PlayerObject playerObject = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(correctUid) as PlayerObject;
                    if (playerObject != null)
                    {
                        SingleSceneSingleton<BoardManager>.Instance.reconnectActs.Add(new SaveableReconnectAct(playerObject, photonId));
                    }
                }
                break;
            }
        }
        // The spinner message is removed whether or not a matching player was found.
        UISpinner.RemoveMessage(UISpinnerPriority.PhotonReconnecting);
    }
}
