/*
 * Runs the calculation for one tutorial turn. It first clears the per-turn collectors and act
 * managers on BoardManager, then turns saved acts and AI choices into board acts, and steps
 * through the Priority values in the order Enum.GetValues returns them. For each priority, objects
 * get pre and post hooks around the priority acts and the extra interactions. DoBoardActs performs
 * acts in waves, and after each wave HandleResolveData pairs objects that share a tile and passes
 * the results to HandleInteractions. Quick acts queued along the way are drained through nested
 * DoBoardActs calls. Once the loop ends, pending tutorial spawn steps are applied and the board
 * moves to its next internal turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;

public class CalculationPhase_Tutorial : Phase
{
    #region Internal Booleans
    /// <summary>
    /// Set at the end of HandleResolveData when ScoreManager reports a winner. ExecuteRoutine only
    /// checks it between priorities, so the priority in progress always finishes. It is reset at
    /// the start of each execution.
    /// </summary>
    private bool stopCalculations;
    #endregion

    #region Internal Data
    /// <summary>
    /// HandleResolveData takes no priority parameter, so it reads this value when calling
    /// MidPriority on every board object.
    /// </summary>
    private Priority currentPriority;
    /// <summary>
    /// Counts HandleResolveData calls within one priority. CalculatePriorityEvents sets it back to
    /// 1, and the call that reads 1 resets every object's latestIteration. It is post-incremented,
    /// so the first call sees 1 and the next sees 2. Nested calls from quick acts also advance it.
    /// </summary>
    private int currentIteration = 1;
    #endregion

    #region Private Collections
    /// <summary>
    /// Objects flagged for recalculation. They are recalculated and the list cleared at the start
    /// of each priority, at the start of each DoBoardActs call, and after each HandleInteractions
    /// call. Returns null when no BoardManager exists in the scene.
    /// </summary>
    private List<BoardObject> MarkedRecalculate => SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.MarkedRecalculate : null;
    private List<Action> FinalizeCallbacks => SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.FinalizeCallbacks : null;
    #endregion

    #region Private Collectors
    /// <summary>
    /// Its simulation is reset once per execution, and each DoBoardActs wave opens a new animation
    /// collection in it.
    /// </summary>
    private EffectsCollector AnimationCollector => SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.AnimationCollector : null;
    /// <summary>
    /// Gathers the objects that HandleResolveData resolves, and each call reads it and then clears
    /// it. It is also cleared at the start of each execution, so entries left over from an earlier
    /// turn are never resolved.
    /// </summary>
    private ResolveTileCollector ResolveBoardObjectCollector => SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.ResolveTileCollector : null;
    #endregion

    /// <summary>
    /// All work runs synchronously before the single yield break, so the coroutine finishes on its
    /// first step.
    /// </summary>
    protected override IEnumerator ExecuteRoutine()
    {
        stopCalculations = false;

        // These resets come before any act is created, so nothing queued in an earlier turn leaks
        // into this one.
        ResolveBoardObjectCollector.ClearResolve();

        AnimationCollector.ResetSimulation();
        SingleSceneSingleton<BoardManager>.Instance.priorityActManager.ResetActs();
        SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();
        SingleSceneSingleton<BoardManager>.Instance.finalizeActs.Clear();

        // Saved acts are created first and AI choices second, and both happen before the priority
        // loop starts.
        HandleSaveableBoardActs();
        DoAIControlledPlayers();

        // The loop breaks only after a whole priority has been calculated. A winner found
        // mid-priority therefore skips only the priorities that come after it.
        foreach (Priority p in Enum.GetValues(typeof(Priority)))
        {
            CalculatePriorityEvents(p);
            if (stopCalculations)
                break;
        }

        // Spawns happen after the loop, so objects created by tutorial steps play no part in this
        // turn's calculation.
        DoTutorialSteps();
        SingleSceneSingleton<BoardManager>.Instance.NextInternalTurn();

        yield break;
    }

    /// <summary>
    /// For each AI-controlled player that can act, this collects the AI acts its player actions
    /// offer and picks one at random. Every candidate gets the same weight of 1. If any act is
    /// flagged prioritize, only the flagged acts are candidates. For example, with three acts where
    /// only one is prioritized, that one is always chosen. A player with no candidates is skipped.
    /// </summary>
    private void DoAIControlledPlayers()
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        foreach (PlayerObject po in mapData.playerObjects)
        {
            if (!po.playerData.aiControlled)
                continue;

            if (!po.canAct.GetValue())
                continue;

            List<AIAct> aiacts = new List<AIAct>();
            foreach (PlayerAction pa in po.playerActions)
            {
                if (!pa.TryGetAIAct(out AIAct aiAct))
                    continue;

                aiacts.Add(aiAct);
            }

            WeightedDoubleRandomizer<NewSaveableBoardAct> randomizer = new WeightedDoubleRandomizer<NewSaveableBoardAct>();

            // If this filtered list is non-empty, the unflagged acts are left out entirely.
            List<AIAct> prioritySaveableActs = aiacts.WhereSafeList(i => i.prioritize);
            if (prioritySaveableActs.Count > 0)
            {
                foreach (AIAct aiAct in prioritySaveableActs)
                {
                    randomizer.AddElement(aiAct.boardAct, 1d);
                }
            }
            else
            {
                foreach (AIAct a in aiacts)
                {
                    randomizer.AddElement(a.boardAct, 1d);
                }
            }

            // Skips the player when none of its actions produced an AI act.
            if (randomizer.GetElementCount() == 0)
                continue;

            NewSaveableBoardAct newSaveableBoardAct = randomizer.GetRandomElement(true);

            newSaveableBoardAct.CreateBoardAct(mapData);
        }
    }

    /// <summary>
    /// Drains tutorial steps for as long as the current step carries spawn data. Player spawn data
    /// is checked before object spawn data, and each handled step advances the messenger. The loop
    /// stops at the first step that carries neither.
    /// </summary>
    private void DoTutorialSteps()
    {
        MultiplayerCollectionData[] multiplayerCollectionDatas = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        while (true)
        {
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPlayerSpawnData(out PlayerSpawnData playerSpawnData))
            {
                // The spawning player is matched to its multiplayer data by nickname.
                MultiplayerCollectionData multiplayerCollectionData =
                    multiplayerCollectionDatas.FindSafe(i => i.nickName == playerSpawnData.nickName);
                
                Tile spawnTile = mapData.GetTile(playerSpawnData.spawnPoint);
                // The new player uses the first entry of that player's selected classes.
                BoardObject newPlayer = new PlayerObject(mapData, multiplayerCollectionData,
                    multiplayerCollectionData.selectedClasses[0], spawnTile);

                // Spawns at the tile the new object reports as its own position.
                EffectsEvent.SpecialSpawn(newPlayer, newPlayer.currentPosition.GetValue(), true, true);

                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
            else if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetObjectSpawnData(out ObjectSpawnData objectSpawnData))
            {
                // For obstacles, helpers and hazards, spawnIndex is cast through short into the
                // identifier enum. For resolve objects it is cast directly. Any other spawn type
                // spawns nothing.
                switch (objectSpawnData.mapSpawnType)
                {
                    case MapSpawnObjectType.Obstacle:
                        ObstaclesIdentifier obstaclesIdentifier = (ObstaclesIdentifier)(short)objectSpawnData.spawnIndex;
                        Tile obstacleTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject newObstacle = new ObstacleObject(mapData, obstaclesIdentifier, obstacleTile);

                        EffectsEvent.SpecialSpawn(newObstacle, newObstacle.currentPosition.GetValue(), true, true);
                        break;

                    case MapSpawnObjectType.Helper:
                        HelperIdentifier helperIdentifier = (HelperIdentifier)(short)objectSpawnData.spawnIndex;
                        Tile helpTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject newHelper = new HelperObject(mapData, helperIdentifier, helpTile);

                        EffectsEvent.SpecialSpawn(newHelper, newHelper.currentPosition.GetValue(), true, true);
                        break;

                    case MapSpawnObjectType.Hazard:
                        HazardIdentifier hazardIdentifier = (HazardIdentifier)(short)objectSpawnData.spawnIndex;
                        Tile hazardTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject newHazard = new HazardObject(mapData, hazardIdentifier, hazardTile);

                        EffectsEvent.SpecialSpawn(newHazard, newHazard.currentPosition.GetValue(), true, true);
                        break;

                    case MapSpawnObjectType.Resolve:
                        ResolveIdentifier resolveIdentifier = (ResolveIdentifier)objectSpawnData.spawnIndex;
                        Tile resolveTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject newResolve = new ResolveObject(mapData, resolveIdentifier, null, resolveTile);

                        EffectsEvent.SpecialSpawn(newResolve, newResolve.currentPosition.GetValue(), true, true);
                        break;
                }

                // This sits outside the switch, so a step whose spawn type has no matching case
                // still advances and the loop cannot stall on it.
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
            else
                break;
        }
    }

    /// <summary>
    /// Creates every queued saveable act and then empties the queue, so each one is created only
    /// once. The list is cleared after the loop because changing a list during foreach throws.
    /// </summary>
    private void HandleSaveableBoardActs()
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        List<NewSaveableBoardAct> saveableBoardActs = SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs;

        foreach (NewSaveableBoardAct newSaveableBoardAct in saveableBoardActs)
        {
            newSaveableBoardAct.CreateBoardAct(mapData);
        }

        saveableBoardActs.Clear();
    }

    /// <summary>
    /// Calculates one priority in a fixed order: pending recalculations, PrePriority hooks, the
    /// priority acts, extra interactions, PostPriority hooks, and finally the finalize acts.
    /// </summary>
    private void CalculatePriorityEvents(Priority priority)
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        int currentTurn = SingleSceneSingleton<BoardManager>.Instance.CurrentTurn;

        currentPriority = priority;

        // Recalculation runs before the snapshot and the hooks, so PrePriority sees up-to-date
        // objects.
        foreach (BoardObject markedObject in MarkedRecalculate)
        {
            markedObject.Recalculate();
        }

        MarkedRecalculate.Clear();

        // Taking a copy means objects created or removed by the hooks or acts do not change which
        // objects get PrePriority and PostPriority here. The matching pre and post calls therefore
        // go to the same set.
        List<BoardObject> objectsAtStart = new List<BoardObject>(mapData.boardObjects);

        foreach (BoardObject boardObject in objectsAtStart)
        {
            boardObject.PrePriority(priority);
        }

        // Sudden death is optional and gets the current turn along with the priority.
        if (mapData.suddenDeath != null)
            mapData.suddenDeath.PrePriority(priority, currentTurn);

        // The first HandleResolveData call of this priority will read 1 and reset latestIteration
        // on all objects.
        currentIteration = 1;

        List<NewBoardAct> priorityBoardActs = SingleSceneSingleton<BoardManager>.Instance.priorityActManager.GetBoardActs(priority);
        DoBoardActs(priorityBoardActs);

        // Extra interactions run after this priority's acts and before PostPriority.
        HandleExtraInteractions();

        foreach (BoardObject boardObject in objectsAtStart)
        {
            boardObject.PostPriority(priority);
        }

        if (mapData.suddenDeath != null)
            mapData.suddenDeath.PostPriority(priority, currentTurn);

        // The list is swapped for a new one before it runs. Finalize acts queued while these run
        // go into the fresh list and wait for the next priority, instead of changing the list
        // being processed.
        List<NewBoardAct> finalizeActs = SingleSceneSingleton<BoardManager>.Instance.finalizeActs;
        SingleSceneSingleton<BoardManager>.Instance.finalizeActs = new List<NewBoardAct>();

        DoBoardActs(finalizeActs);
    }

    /// <summary>
    /// Performs acts in waves. Each wave opens an animation collection, swaps every act for its
    /// first non-blocked act, and performs acts as they become able. It then emits the animations,
    /// resolves interactions, and gathers follow-up acts into the next wave. The loop ends when a
    /// wave yields no follow-ups. HandleResolveData calls back into this method for quick acts, so
    /// the calls nest.
    /// </summary>
    private void DoBoardActs(List<NewBoardAct> boardActs)
    {
        foreach (BoardObject markedObject in MarkedRecalculate)
        {
            markedObject.Recalculate();
        }

        MarkedRecalculate.Clear();
        List<NewBoardAct> nextBoardActs = new List<NewBoardAct>();

        while (boardActs.Count > 0)
        {
            AnimationCollector.NewAnimationCollection();
            
            #region Get First Non-Blocked
            // Walks backwards so that RemoveAt does not shift indices not yet visited. The
            // caller's list is changed in place.
            for (int i = boardActs.Count - 1; i >= 0; i--)
            {
                if (boardActs[i].TryGetFirstNonBlocked(out NewBoardAct firstNonBlockedAct))
                {
                    boardActs[i] = firstNonBlockedAct;
                }
                else
                {
                    boardActs.RemoveAt(i);
                }
            }
            #endregion

            // Starts as the same list, so acts performed in the passes below stay in boardActs for
            // the follow-up lookup.
            List<NewBoardAct> listToDo = boardActs;

            // Performing some acts can unblock others, so blocked acts are retried while each pass
            // shrinks the blocked set. For example, with acts A, B and C: if only A can perform, B
            // and C are retried. If neither can perform on the retry, 2 is not below 2, so the
            // loop stops and B and C stay unperformed this wave.
            while (listToDo.Count > 0)
            {
                List<NewBoardAct> newBlockedActs = new List<NewBoardAct>();
                List<NewBoardAct> actsCanPerform = new List<NewBoardAct>();

                foreach (NewBoardAct boardAct in listToDo)
                {
                    if (boardAct.CanPerform())
                    {
                        actsCanPerform.Add(boardAct);
                    }
                    else
                    {
                        newBlockedActs.Add(boardAct);
                    }
                }

                foreach (NewBoardAct boardAct in actsCanPerform)
                {
                    boardAct.Perform();
                }

                if (newBlockedActs.Count < listToDo.Count)
                    listToDo = newBlockedActs;
                else
                    break;
            }

            // The animation list is closed before resolving, so the resolve step's effects do not
            // fall into this wave's collection.
            EffectsEvent.NewAnimationList();

            HandleResolveData();

            // Follow-ups are requested from every act in the wave, including those that stayed
            // blocked.
            foreach (NewBoardAct boardAct in boardActs)
            {
                if (boardAct.TryGetFollowupAct(out NewBoardAct followupBoardAct))
                    nextBoardActs.Add(followupBoardAct);
            }

            // A new list is made for the next wave, so the list being iterated is never the one
            // receiving follow-ups.
            boardActs = nextBoardActs;
            nextBoardActs = new List<NewBoardAct>();
        }
    }

    /// <summary>
    /// Drains quick acts first, then builds interactions between the queued resolve objects and the
    /// other objects on their tiles. Interactions are processed for each pair of priorities: the
    /// sorted priorities of resolve objects first, each against the priorities found across all
    /// board objects. Ends by flagging a stop if there is a winner.
    /// </summary>
    private void HandleResolveData()
    {
        #region Quick Acts
        List<NewBoardAct> quickActs = SingleSceneSingleton<BoardManager>.Instance.quickActManager.GetBoardActs();
        // The manager is reset before the acts run, so acts queued while they run are collected
        // separately.
        SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();

        DoBoardActs(quickActs);
        #endregion

        #region Interactions
        // Read after the quick acts because their nested calls to this method advance the counter
        // first. If quick acts ran, this call sees a higher iteration than 1.
        int current = currentIteration++;

        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        // In the first iteration, latestIteration is reset to 0. Zero marks an object as not yet
        // touched, and the firstIterationOnly checks below rely on that.
        if (current == 1)
        {
            // Reset all data if this is the first resolve iteration
            foreach (BoardObject boardObject in mapData.boardObjects)
            {
                boardObject.latestIteration = 0;
            }
        }

        // Taken and then cleared, so resolve objects queued by interactions below are kept for a
        // later call.
        List<BoardObject> resolveObjects = ResolveBoardObjectCollector.GetBoardObjects();
        ResolveBoardObjectCollector.ClearResolve();

        // Holds the distinct priorities among resolve objects. Only this list is sorted.
        // objectPriorities keeps the order in which priorities first appear in
        // mapData.boardObjects.
        List<int> activePriorities = new List<int>();
        foreach (BoardObject boardObject in resolveObjects)
        {
            if (!activePriorities.Contains((int)boardObject.calculationPriority))
                activePriorities.Add((int)boardObject.calculationPriority);
        }

        List<int> objectPriorities = new List<int>();
        foreach (BoardObject boardObject in mapData.boardObjects)
        {
            if (!objectPriorities.Contains((int)boardObject.calculationPriority))
                objectPriorities.Add((int)boardObject.calculationPriority);
        }

        activePriorities.Sort();

        // Create the priority collections
        List<PriorityCollection> priorityCollections = new List<PriorityCollection>();
        // Creates one collection per priority pair. Both lists hold distinct values, so each pair
        // appears exactly once. For example, with active priorities [1, 3] and object priorities
        // [3, 2], the pairs are (1,3), (1,2), (3,3) and (3,2), in that order.
        for (int p1Index = 0; p1Index < activePriorities.Count; p1Index++)
        {
            int priority1 = activePriorities[p1Index];
            for (int p2Index = 0; p2Index < objectPriorities.Count; p2Index++)
            {
                int priority2 = objectPriorities[p2Index];

                PriorityCollection priorityCollection = new PriorityCollection(priority1, priority2);
                priorityCollections.Add(priorityCollection);

                // Go over objects with the first priority (a priority WITH effect)
                for (int resolveIndex = 0; resolveIndex < resolveObjects.Count; resolveIndex++)
                {
                    BoardObject resolveObject = resolveObjects[resolveIndex];

                    // If the object's priority doesn't match with the current iteration's skip
                    if (resolveObject.calculationPriority != priority1)
                        continue;

                    // If the object is marked as first iteration only, and it has been calculated, skip
                    if (resolveObject.firstIterationOnly && resolveObject.latestIteration != current && resolveObject.latestIteration != 0)
                        continue;

                    resolveObject.latestIteration = current;

                    // The tile is recorded now. The second pass only uses an interaction if both
                    // objects are still on this tile.
                    Tile tileInteraction = resolveObject.currentPosition.GetValue();

                    PriorityInteractions priorityInteractions = new PriorityInteractions(resolveObject, tileInteraction);
                    priorityCollection.priorityInteractions.Add(priorityInteractions);

                    // Go over all other objects
                    for (int otherObjectIndex = 0; otherObjectIndex < tileInteraction.boardObjects.Count; otherObjectIndex++)
                    {
                        BoardObject otherResolveObject = tileInteraction.boardObjects[otherObjectIndex];

                        // If the object is marked as first iteration only, and it has been calculated, skip
                        if (otherResolveObject.firstIterationOnly && otherResolveObject.latestIteration != current && otherResolveObject.latestIteration != 0)
                            continue;

                        // If the other object was already in the resolveObjects list, and triggered earlier, skip
                        int otherObjectResolveObjectIndex = resolveObjects.IndexOf(otherResolveObject);
                        // This skips the resolve object itself, whose own index equals
                        // resolveIndex, and every resolve object earlier in the list.
                        if (otherObjectResolveObjectIndex >= 0 && otherObjectResolveObjectIndex <= resolveIndex)
                            continue;

                        // Only do an interaction if the interacting is the matching priority
                        if (otherResolveObject.calculationPriority != priority2)
                            continue;

                        // The object is marked before the IgnoreResolve check, so an ignored
                        // pairing still counts as touching it in this iteration.
                        otherResolveObject.latestIteration = current;

                        // Ignore the interaction if these board objects don't want to interact with eachother
                        if (resolveObject.IgnoreResolve(otherResolveObject) || otherResolveObject.IgnoreResolve(resolveObject))
                            continue;

                        // Add objects to calculation
                        priorityInteractions.others.Add(otherResolveObject);
                    }
                }
            }
        }

        // Handles the pairs in the order they were built. An object that has left its recorded
        // tile since the build pass, possibly moved by an earlier pair's interactions, takes no
        // part here.
        for (int firstPriorityIndex = 0; firstPriorityIndex < activePriorities.Count; firstPriorityIndex++)
        {
            int firstPriority = activePriorities[firstPriorityIndex];
            for (int secondaryPriorityIndex = 0; secondaryPriorityIndex < objectPriorities.Count; secondaryPriorityIndex++)
            {
                int secondPriority = objectPriorities[secondaryPriorityIndex];

                List<PriorityCollection> priorityCollectionList = priorityCollections.WhereSafeList(i => i.priorityOne == firstPriority && i.priorityTwo == secondPriority);

                // Create a list of which board objects are to interact with eachother
                List<BoardObjectInteraction> boardObjectInteractions = new List<BoardObjectInteraction>();

                foreach (PriorityCollection priorityCollection in priorityCollectionList)
                {
                    foreach (PriorityInteractions priorityInteraction in priorityCollection.priorityInteractions)
                    {
                        BoardObject interactor = priorityInteraction.interactor;
                        if (priorityInteraction.interactor.currentPosition.GetValue() != priorityInteraction.interactionTile)
                            continue;

                        foreach (BoardObject other in priorityInteraction.others)
                        {
                            if (other.currentPosition.GetValue() != priorityInteraction.interactionTile)
                                continue;

                            // Results are looked up in both directions from the two relationship
                            // identifiers, with the interactor first.
                            InteractionResults interactionResults = DataManager.ActionResultsModel.GetResult(
                                interactor.relationshipIdentifier.GetValue(), other.relationshipIdentifier.GetValue());

                            boardObjectInteractions.Add(new BoardObjectInteraction(interactor, other, interactionResults));
                        }
                    }
                }

                // Coin flips are a special interaction that cancels eachother out if they hit eachother, making them unable to hit eachother
                FilterSpecialInteractions(boardObjectInteractions);

                HandleInteractions(boardObjectInteractions);

                // MidPriority runs on every board object after each pair, even a pair that
                // produced no interactions.
                foreach (BoardObject boardObject in mapData.boardObjects)
                {
                    boardObject.MidPriority(currentPriority);
                }

                // Quick acts are collected during this phase, therefore we fire them off at the end
                quickActs = SingleSceneSingleton<BoardManager>.Instance.quickActManager.GetBoardActs();
                SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();

                DoBoardActs(quickActs);
            }
        }

        // Checked at the end of every call, nested ones included. Only the flag is set here.
        // ExecuteRoutine decides to stop.
        if (SingleSceneSingleton<BoardManager>.Instance.ScoreManager.IsThereAWinner())
            stopCalculations = true;
        #endregion
    }

    private void FilterSpecialInteractions(List<BoardObjectInteraction> resolveInteractions)
    {
        FilterCoinflipPushInteractions(resolveInteractions);
    }

    /// <summary>
    /// Handles pairs where each object force-moves the other. It removes one ForceMove from each
    /// side of the shared result lists, so the original interaction stays in the list without it.
    /// Objects linked by such pairs are grouped, one random object per group wins, and the winner
    /// gets a new ForceMove interaction against each loser, who gets Move. For example, with mutual
    /// pairs A–B and B–C, the group is [A, B, C]. If B wins, interactions B→A and B→C are added.
    /// </summary>
    private void FilterCoinflipPushInteractions(List<BoardObjectInteraction> boardObjectInteractions)
    {
        // First collect all the interactions in which both objects push eachother
        List<BoardObjectInteraction> coinflipInteractions = new List<BoardObjectInteraction>();

        for (int interactionIndex = boardObjectInteractions.Count - 1; interactionIndex >= 0; interactionIndex--)
        {
            BoardObjectInteraction interaction = boardObjectInteractions[interactionIndex];
            int firstResultIndex = interaction.interactionResults.resultsFirstWithSecond.IndexOf(ActionSettingsIdentifier.ForceMove);
            int secondResultIndex = interaction.interactionResults.resultsSecondWithFirst.IndexOf(ActionSettingsIdentifier.ForceMove);

            if (firstResultIndex >= 0 && secondResultIndex >= 0)
            {
                interaction.interactionResults.resultsFirstWithSecond.RemoveAt(firstResultIndex);
                interaction.interactionResults.resultsSecondWithFirst.RemoveAt(secondResultIndex);

                coinflipInteractions.Add(interaction);
            }
        }

        // Collect interactions together that affect eachother
        List<List<BoardObject>> connectedCoinflippedBoardObjects = new List<List<BoardObject>>();

        foreach (BoardObjectInteraction coinflipInteraction in coinflipInteractions)
        {
            // Joins the first existing group that holds either object, or starts a new group if
            // there is none.
            List<BoardObject> connectedList = connectedCoinflippedBoardObjects.Find(i => i.Contains(coinflipInteraction.firstBoardObject)
                                                                                         || i.Contains(coinflipInteraction.secondBoardObject));
            if (connectedList == null)
            {
                connectedList = new List<BoardObject>();
                connectedCoinflippedBoardObjects.Add(connectedList);
            }

            if (!connectedList.Contains(coinflipInteraction.firstBoardObject))
                connectedList.Add(coinflipInteraction.firstBoardObject);

            if (!connectedList.Contains(coinflipInteraction.secondBoardObject))
                connectedList.Add(coinflipInteraction.secondBoardObject);
        }

        foreach (List<BoardObject> coinflipList in connectedCoinflippedBoardObjects)
        {
            int winnerIndex = BPRandom.Next(0, coinflipList.Count);
            BoardObject winner = coinflipList[winnerIndex];

            for (int i = 0; i < coinflipList.Count; i++)
            {
                if (i == winnerIndex)
                    continue;

                BoardObject loser = coinflipList[i];

                boardObjectInteractions.Add(new BoardObjectInteraction(winner, loser,
                    new InteractionResults(new List<ActionSettingsIdentifier> { ActionSettingsIdentifier.ForceMove },
                        new List<ActionSettingsIdentifier> { ActionSettingsIdentifier.Move })));
            }
        }
    }

    /// <summary>
    /// Gathers, for each target object, the action identifiers it receives and who sends them. For
    /// the first object these come from resultsFirstWithSecond, and for the second from
    /// resultsSecondWithFirst. Nothing and Invalid are dropped. Each target's identifiers are
    /// sorted by interaction order, and runs of neighbouring identifiers that share an order and a
    /// category type merge into one category. All categories from all targets are then sorted by
    /// order and handled, and marked objects are recalculated.
    /// </summary>
    private void HandleInteractions(List<BoardObjectInteraction> boardObjectResults)
    {
        List<InteractionCollection> interactionCollections = new List<InteractionCollection>();

        foreach (BoardObjectInteraction boardObjectInteraction in boardObjectResults)
        {
            BoardObject firstBoardObject = boardObjectInteraction.firstBoardObject;
            BoardObject secondBoardObject = boardObjectInteraction.secondBoardObject;

            List<ActionSettingsIdentifier> firstActionSettingIdentifiers = boardObjectInteraction.interactionResults.resultsFirstWithSecond;
            List<ActionSettingsIdentifier> secondActionSettingIdentifiers = boardObjectInteraction.interactionResults.resultsSecondWithFirst;

            InteractionCollection firstCollection = interactionCollections.FindSafe(i => i.target == firstBoardObject);
            InteractionCollection secondCollection = interactionCollections.FindSafe(i => i.target == secondBoardObject);

            if (firstCollection == null)
            {
                firstCollection = new InteractionCollection(firstBoardObject);
                interactionCollections.Add(firstCollection);
            }

            if (secondCollection == null)
            {
                secondCollection = new InteractionCollection(secondBoardObject);
                interactionCollections.Add(secondCollection);
            }

            foreach (ActionSettingsIdentifier identifier in firstActionSettingIdentifiers)
            {
                if (identifier == ActionSettingsIdentifier.Nothing)
                    continue;

                if (identifier == ActionSettingsIdentifier.Invalid)
                    continue;

                InteractionIdentifierCollection interactionIdentifierCollection = firstCollection.interactionData.FindSafe(i => i.actionIdentifier == identifier);
                if (interactionIdentifierCollection == null)
                {
                    int interactionOrder = DataManager.ActionSettingsModel.GetInteractionOrder(identifier);
                    interactionIdentifierCollection = new InteractionIdentifierCollection(identifier, interactionOrder);
                    firstCollection.interactionData.Add(interactionIdentifierCollection);
                }

                interactionIdentifierCollection.interactors.Add(secondBoardObject);
            }

            foreach (ActionSettingsIdentifier identifier in secondActionSettingIdentifiers)
            {
                if (identifier == ActionSettingsIdentifier.Nothing)
                    continue;

                if (identifier == ActionSettingsIdentifier.Invalid)
                    continue;

                InteractionIdentifierCollection interactionIdentifierCollection = secondCollection.interactionData.FindSafe(i => i.actionIdentifier == identifier);
                if (interactionIdentifierCollection == null)
                {
                    int interactionOrder = DataManager.ActionSettingsModel.GetInteractionOrder(identifier);
                    interactionIdentifierCollection = new InteractionIdentifierCollection(identifier, interactionOrder);
                    secondCollection.interactionData.Add(interactionIdentifierCollection);
                }

                interactionIdentifierCollection.interactors.Add(firstBoardObject);
            }
        }

        List<InteractionCategory> interactionCategories = new List<InteractionCategory>();

        foreach (InteractionCollection targetInteractionCollection in interactionCollections)
        {
            List<InteractionIdentifierCollection> identifierCollections = targetInteractionCollection.interactionData;
            // Sorts by interactionOrder only. List.Sort is not stable, so identifiers with equal
            // order may end up in any relative order.
            identifierCollections.Sort();

            List<InteractorCollectionData> sameCategoryTypeList = new List<InteractorCollectionData>();

            for (int identifierIndex = 0; identifierIndex < identifierCollections.Count; identifierIndex++)
            {
                InteractionIdentifierCollection identifierCollection = identifierCollections[identifierIndex];
                CategoryDetails categoryDetails = DataManager.ActionSettingsModel.GetCategoryDetails(identifierCollection.actionIdentifier);

                for (int interactorIndex = 0; interactorIndex < identifierCollection.interactors.Count; interactorIndex++)
                {
                    sameCategoryTypeList.Add(new InteractorCollectionData(identifierCollection.interactors[interactorIndex], categoryDetails));
                }

                // The batch is held back while the next identifier has the same order and category
                // type. For example, with orders [2, 2, 5] where both order-2 entries share a
                // category, one category is made for those two and another for the order-5 entry.
                bool handleInteractions = true;

                if (identifierIndex + 1 < identifierCollections.Count &&
                    identifierCollections[identifierIndex + 1].interactionOrder == identifierCollection.interactionOrder)
                {
                    CategoryDetails nextCategoryDetails = DataManager.ActionSettingsModel.GetCategoryDetails(identifierCollections[identifierIndex + 1].actionIdentifier);
                    if (categoryDetails.categoryType == nextCategoryDetails.categoryType)
                    {
                        handleInteractions = false;
                    }
                }

                if (handleInteractions)
                {
                    // sameCategoryTypeList always holds at least the current identifier's
                    // interactors, so index 0 exists. The merged type comes from its first entry.
                    CategoryType mergedCategoryType = sameCategoryTypeList[0].categoryDetails.categoryType;
                    List<InteractionData> interactionDatas = new List<InteractionData>();
                    foreach (InteractorCollectionData interactorCollectionData in sameCategoryTypeList)
                    {
                        interactionDatas.Add(new InteractionData(interactorCollectionData.interacter, categoryDetails.actionSettingsIdentifier,
                            interactorCollectionData.categoryDetails.extraData));
                    }

                    interactionCategories.Add(new InteractionCategory(targetInteractionCollection.target, mergedCategoryType, identifierCollection.interactionOrder, interactionDatas));

                    sameCategoryTypeList.Clear();
                }
            }
        }

        // Categories from different targets are interleaved by order. A lower order is handled
        // first across the whole board, not per target.
        interactionCategories.Sort();

        foreach (InteractionCategory interactionCategory in interactionCategories)
        {
            interactionCategory.target.HandleInteraction(interactionCategory.category, interactionCategory.interactionData);
        }

        // Recalculation runs once after all categories are handled, not after each one.
        foreach (BoardObject markedObject in MarkedRecalculate)
        {
            markedObject.Recalculate();
        }

        MarkedRecalculate.Clear();
    }
    
    /// <summary>
    /// Each queued extra interaction becomes its own single-entry category, with no merging. The
    /// categories are sorted by interaction order and handled, then quick acts are drained.
    /// </summary>
    private void HandleExtraInteractions()
    {
        List<InteractionCategory> interactionCategories = new List<InteractionCategory>();

        List<ExtraInteractionData> extraInteractionDatas = SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.extraInteractions;

        foreach (ExtraInteractionData extraInteractionData in extraInteractionDatas)
        {
            CategoryDetails categoryDetails = DataManager.ActionSettingsModel.GetCategoryDetails(extraInteractionData.actionIdentifier);
            int interactionOrder = DataManager.ActionSettingsModel.GetInteractionOrder(extraInteractionData.actionIdentifier);

            InteractionData interactorCollectionData = new InteractionData(extraInteractionData.interactor, extraInteractionData.actionIdentifier, categoryDetails.extraData);
            InteractionCategory interactionCategory = new InteractionCategory(extraInteractionData.target, categoryDetails.categoryType, interactionOrder, new List<InteractionData> { interactorCollectionData });
            interactionCategories.Add(interactionCategory);
        }

        // Reset after the categories are built but before they are handled, so extra interactions
        // queued during handling wait for the next call.
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.ResetData();

        interactionCategories.Sort();

        foreach (InteractionCategory interactionCategory in interactionCategories)
        {
            interactionCategory.target.HandleInteraction(interactionCategory.category, interactionCategory.interactionData);
        }

        List<NewBoardAct> quickActs = SingleSceneSingleton<BoardManager>.Instance.quickActManager.GetBoardActs();
        SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();

        DoBoardActs(quickActs);
    }

    #region Private Data Classes
    /// <summary>
    /// One per priority pair. The build pass fills it and the handling pass reads it back.
    /// </summary>
    private class PriorityCollection
    {
        public int priorityOne;
        public int priorityTwo;

        public List<PriorityInteractions> priorityInteractions;

        public PriorityCollection(int priorityOne, int priorityTwo)
        {
            this.priorityOne = priorityOne;
            this.priorityTwo = priorityTwo;

            priorityInteractions = new List<PriorityInteractions>();
        }
    }

    /// <summary>
    /// One interactor, the tile recorded for it, and the objects on that tile that passed the
    /// filters.
    /// </summary>
    private class PriorityInteractions
    {
        public BoardObject interactor;
        public Tile interactionTile;
        public List<BoardObject> others;

        public PriorityInteractions(BoardObject interactor, Tile interactionTile)
        {
            this.interactor = interactor;
            this.interactionTile = interactionTile;

            others = new List<BoardObject>();
        }
    }

    /// <summary>
    /// The result lists are shared by reference, so FilterCoinflipPushInteractions edits them in
    /// place even though this is a struct.
    /// </summary>
    private struct BoardObjectInteraction
    {
        public BoardObject firstBoardObject;
        public BoardObject secondBoardObject;

        public InteractionResults interactionResults;

        public BoardObjectInteraction(BoardObject firstBoardObject, BoardObject secondBoardObject, InteractionResults interactionResults)
        {
            this.firstBoardObject = firstBoardObject;
            this.secondBoardObject = secondBoardObject;

            this.interactionResults = interactionResults;
        }
    }

    /// <summary>
    /// Keeps each interactor's own category details, so in a merged category every entry carries
    /// its own extraData.
    /// </summary>
    public class InteractorCollectionData
    {
        public BoardObject interacter;
        public CategoryDetails categoryDetails;

        public InteractorCollectionData(BoardObject interacter, CategoryDetails categoryDetails)
        {
            this.interacter = interacter;
            this.categoryDetails = categoryDetails;
        }
    }

    /// <summary>
    /// Every identifier one target receives, each with its senders.
    /// </summary>
    public class InteractionCollection
    {
        public BoardObject target;
        public List<InteractionIdentifierCollection> interactionData;

        public InteractionCollection(BoardObject target)
        {
            this.target = target;

            interactionData = new List<InteractionIdentifierCollection>();
        }
    }

    /// <summary>
    /// Ordered by interactionOrder alone, and HandleInteractions relies on that to find neighbours
    /// to merge.
    /// </summary>
    public class InteractionIdentifierCollection : IComparable<InteractionIdentifierCollection>
    {
        public ActionSettingsIdentifier actionIdentifier;
        public int interactionOrder;
        public List<BoardObject> interactors;

        public InteractionIdentifierCollection(ActionSettingsIdentifier actionIdentifier, int interactionOrder)
        {
            this.actionIdentifier = actionIdentifier;
            this.interactionOrder = interactionOrder;

            interactors = new List<BoardObject>();
        }

        public int CompareTo(InteractionIdentifierCollection other)
        {
            return interactionOrder.CompareTo(other.interactionOrder);
        }
    }

    /// <summary>
    /// Ordered by interactionOrder alone. That sort decides the order in which targets handle
    /// interactions.
    /// </summary>
    private class InteractionCategory : IComparable<InteractionCategory>
    {
        public BoardObject target;

        public CategoryType category;
        public int interactionOrder;

        public List<InteractionData> interactionData;

        public InteractionCategory(BoardObject target, CategoryType category, int interactionOrder, List<InteractionData> interactionData)
        {
            this.target = target;
            this.category = category;

            this.interactionOrder = interactionOrder;

            this.interactionData = interactionData;
        }

        public int CompareTo(InteractionCategory other)
        {
            return interactionOrder.CompareTo(other.interactionOrder);
        }
    }
    #endregion
}
