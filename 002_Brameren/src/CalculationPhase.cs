/*
 * Runs one turn's calculation: it turns the stored acts and the AI players' choices into board
 * acts, then runs them one Priority at a time, ending with NPC spawns and a step to the next
 * internal turn. In each priority, DoBoardActs performs acts in rounds and calls HandleResolveData
 * after each round. HandleResolveData pairs the objects that share a tile, looks up what each pair
 * does to each other, adjusts those results through the special-case filters, and applies them in
 * interaction order through HandleInteractions. HandleResolveData and DoBoardActs call each other
 * through the quick-act queue until it runs dry. The act lists, the collectors and the
 * recalculation set live on the BoardManager singleton and are shared with the board objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

/// <summary>
/// The class keeps only three fields of its own (iteration counter, stop flag, current priority).
/// Everything else it reads and empties is held by BoardManager, so board objects that add acts or
/// mark themselves for recalculation during a call change lists this class is iterating over.
/// </summary>
public class CalculationPhase : Phase
{
    public CalculationPhase()
    {
    }

    /// <summary>
    /// All state left over from the previous turn is cleared first, because every queue read below
    /// is filled only during this run. The acts are then created in a fixed order: stored acts
    /// first, then AI players.
    /// </summary>
    protected override IEnumerator ExecuteRoutine()
    {
        // Reset on every run, because the same instance can run again after a turn that ended with
        // a winner.
        this.stopCalculations = false;

        // Empties the list of objects waiting to resolve and the recorded animation state, so
        // HandleResolveData sees only this turn's movers.
        ResolveBoardObjectCollector.ClearResolve();
        AnimationCollector.ResetSimulation();

        // Drops any acts still queued in the priority, quick and finalize queues, so only acts
        // created below are performed this turn.
        SingleSceneSingleton<BoardManager>.Instance.priorityActManager.ResetActs();
        SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();
        SingleSceneSingleton<BoardManager>.Instance.finalizeActs.Clear();

        MetaAnalytics.ClearInteractionEvents();

        // Saveable acts are created before the AI players act, so submitted acts are registered
        // first.
        this.HandleSaveableBoardActs();
        this.DoAIControlledPlayers();

        // Enum.GetValues returns the values sorted by their underlying numbers, so priorities run
        // from the lowest value to the highest.
        foreach (Priority priority in Enum.GetValues(typeof(Priority)))
        {
            this.CalculatePriorityEvents(priority);

            // Set by HandleResolveData as soon as the score manager reports a winner; the
            // remaining priorities are then skipped entirely.
            if (this.stopCalculations)
            {
                break;
            }
        }

        // Spawns for the next turn are only made when the game goes on.
        if (!this.stopCalculations)
        {
            this.CalculateNPCSpawns();
        }

        // Reached whether or not a winner was found, so the turn counter always advances once per
        // run.
        SingleSceneSingleton<BoardManager>.Instance.NextInternalTurn();

        // Nothing yields before this, so the whole calculation finishes inside the coroutine's
        // first step.
        yield break;
    }

    /// <summary>
    /// Gives every AI-controlled player one act per turn. A player already on the board gets a
    /// random act from its actions, or a punish act when it has none. A player not on the board is
    /// respawned as one of its living classes, and one with no living class gets nothing.
    /// </summary>
    private void DoAIControlledPlayers()
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        MultiplayerCollectionData[] playersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;

        foreach (MultiplayerCollectionData multiplayerCollectionData in playersData)
        {
            // Human players are skipped; their acts come from the saveable act list handled
            // earlier.
            if (!multiplayerCollectionData.aiControlled)
            {
                continue;
            }

            // A null result means the player has no object on the board, which leads to the
            // respawn branch below.
            PlayerObject playerObject = mapData.GetPlayerObject_UID(multiplayerCollectionData.uid, false);

            if (playerObject != null)
            {
                // A player that cannot act this turn gets no act at all, not even a punish act.
                if (!playerObject.canAct.GetValue())
                {
                    continue;
                }

                // Only actions that can produce an AI act are kept; the others are not counted.
                List<AIAct> aiActs = new List<AIAct>();

                foreach (PlayerAction playerAction in playerObject.playerActions)
                {
                    if (!playerAction.TryGetAIAct(out AIAct aiAct))
                    {
                        continue;
                    }

                    aiActs.Add(aiAct);
                }

                WeightedDoubleRandomizer<NewSaveableBoardAct> saveableActRandomizer = new WeightedDoubleRandomizer<NewSaveableBoardAct>();
                // Prioritized acts take over completely: if one or more exist, only those go into
                // the draw, each with weight 1.0, so the choice among them is uniform.
                List<AIAct> prioritizedAIActs = aiActs.WhereSafeList((AIAct i) => i.prioritize);

                if (prioritizedAIActs.Count > 0)
                {
                    foreach (AIAct aiAct in prioritizedAIActs)
                    {
                        saveableActRandomizer.AddElement(aiAct.boardAct, 1.0);
                    }
                }
                else
                {
                    // With no prioritized act, every available AI act gets the same weight, so
                    // each of n acts is picked with chance 1/n.
                    foreach (AIAct aiAct in aiActs)
                    {
                        saveableActRandomizer.AddElement(aiAct.boardAct, 1.0);
                    }
                }

                NewSaveableBoardAct selectedAct;

                if (saveableActRandomizer.GetElementCount() > 0)
                {
                    selectedAct = saveableActRandomizer.GetRandomElement(true);
                }
                else
                {
                    // When no action offered an AI act, the player still gets an act, the punish
                    // act, so it always submits something while it can act.
                    selectedAct = new SaveablePunishAct(playerObject);
                }

                selectedAct.CreateBoardAct(mapData);
            }
            else
            {
                // Dead classes are filtered out so a respawn never picks one.
                List<ClassData> aliveClasses = multiplayerCollectionData.selectedClasses.WhereSafeList((ClassData i) => !i.dead);
                
                if (aliveClasses.Count == 0)
                {
                    continue;
                }

                // The random index refers to the filtered list and is mapped back to the full
                // array. With classes [A dead, B, C], the alive list is [B, C]; index 1 picks C,
                // and IndexOf gives 2, its place in selectedClasses.
                int classIndex = BPRandom.Next(aliveClasses.Count);
                NewSaveableBoardAct spawnAct = new SaveableSpawnPlayerAct(ArrayEx.IndexOf(multiplayerCollectionData.selectedClasses, aliveClasses[classIndex]), multiplayerCollectionData.uid);
                spawnAct.CreateBoardAct(mapData);
            }
        }
    }

    /// <summary>
    /// Turns every stored act into a live board act for this turn's calculation.
    /// </summary>
    private void HandleSaveableBoardActs()
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        List<NewSaveableBoardAct> saveableBoardActs = SingleSceneSingleton<BoardManager>.Instance.saveableBoardActs;
        // Logging only: every act in the list is still created afterwards, whatever warnings were
        // written.
        this.LogPotentialIssuesWithActs(saveableBoardActs);

        foreach (NewSaveableBoardAct saveableBoardAct in saveableBoardActs)
        {
            saveableBoardAct.CreateBoardAct(mapData);
        }
    }

    /// <summary>
    /// Runs one priority: before-hooks, the priority's acts, the queued extra interactions,
    /// after-hooks, and then the finalize acts gathered during all of that. Objects marked earlier
    /// are recalculated first so the hooks see up-to-date values.
    /// </summary>
    private void CalculatePriorityEvents(Priority priority)
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        int currentTurn = SingleSceneSingleton<BoardManager>.Instance.CurrentTurn;
        this.currentPriority = priority;

        foreach (BoardObject markedRecalculate in this.MarkedRecalculate)
        {
            markedRecalculate.Recalculate();
        }

        this.MarkedRecalculate.Clear();

        // A copy, so objects added or removed while hooks or acts run do not disturb these loops.
        // Objects removed during the priority still get PostPriority, and objects added during it
        // do not.
        List<BoardObject> boardObjects = new List<BoardObject>(mapData.boardObjects);

        foreach (BoardObject boardObject in boardObjects)
        {
            boardObject.PrePriority(priority);
        }

        // Sudden death is optional map state and gets the same before and after hooks as the board
        // objects, along with the current turn.
        if (mapData.suddenDeath != null)
        {
            mapData.suddenDeath.PrePriority(priority, currentTurn);
        }

        // Starts the counter at 1 so the first HandleResolveData call of this priority clears
        // every object's latestIteration.
        this.currentIteration = 1;

        List<NewBoardAct> boardActs = SingleSceneSingleton<BoardManager>.Instance.priorityActManager.GetBoardActs(priority);
        this.DoBoardActs(boardActs);
        // Extra interactions queued while the acts ran are applied after all of this priority's
        // acts and their resolves are done, and before PostPriority.
        this.HandleExtraInteractions();

        foreach (BoardObject boardObject in boardObjects)
        {
            boardObject.PostPriority(priority);
        }

        if (mapData.suddenDeath != null)
        {
            mapData.suddenDeath.PostPriority(priority, currentTurn);
        }

        // The finalize list is swapped out for a fresh one before its acts run. Finalize acts
        // created while these run go into the new list and are performed at the end of the next
        // priority; after the last priority they stay until the next turn clears them.
        List<NewBoardAct> finalizeBoardActs = SingleSceneSingleton<BoardManager>.Instance.finalizeActs;
        SingleSceneSingleton<BoardManager>.Instance.finalizeActs = new List<NewBoardAct>();
        this.DoBoardActs(finalizeBoardActs);
    }

    /// <summary>
    /// Performs acts in rounds. Each act in a round is first moved forward to the first link of its
    /// chain that is not blocked, or dropped if none is left. Acts whose CanPerform allows it are
    /// then performed, passing over the blocked ones until no progress is made. Tile resolves
    /// follow, and the followups of that round's acts make up the next round. An empty list returns
    /// at once, which ends the mutual recursion with HandleResolveData.
    /// </summary>
    private void DoBoardActs(List<NewBoardAct> boardActs)
    {
        // Recalculates pending objects before the first round so CanPerform sees current values.
        foreach (BoardObject markedRecalculate in this.MarkedRecalculate)
        {
            markedRecalculate.Recalculate();
        }

        this.MarkedRecalculate.Clear();

        // Followups gathered here are only run in the next round, after this round's resolve.
        List<NewBoardAct> followupBoardActs = new List<NewBoardAct>();

        while (boardActs.Count > 0)
        {
            // Each round gets its own animation collection, so the effects of one round are
            // recorded apart from the next.
            this.AnimationCollector.NewAnimationCollection();

            // Walks backward so RemoveAt does not shift entries that are still to be visited.
            for (int i = boardActs.Count - 1; i >= 0; i--)
            {
                if (!boardActs[i].TryGetFirstNonBlocked(out NewBoardAct nonBlockedAct))
                {
                    boardActs.RemoveAt(i);
                }
                else
                {
                    boardActs[i] = nonBlockedAct;
                }
            }

            // This starts as the same list as boardActs, not a copy; the passes below only
            // reassign the local and never change boardActs.
            List<NewBoardAct> filteredBoardActs = boardActs;

            // Repeats while a pass still performs something: performing acts can unblock others.
            // For example, with three acts where only A can perform at first, pass one performs A
            // and keeps B and C; if B can perform now, pass two performs B; if C is still blocked,
            // pass three finds 1 blocked out of 1 and stops, leaving C unperformed.
            while (filteredBoardActs.Count > 0)
            {
                List<NewBoardAct> blockedActs = new List<NewBoardAct>();
                List<NewBoardAct> nonBlockedActs = new List<NewBoardAct>();

                foreach (NewBoardAct boardAct in filteredBoardActs)
                {
                    if (boardAct.CanPerform())
                    {
                        nonBlockedActs.Add(boardAct);
                    }
                    else
                    {
                        blockedActs.Add(boardAct);
                    }
                }

                foreach (NewBoardAct boardAct in nonBlockedActs)
                {
                    boardAct.Perform();
                }

                // Progress check: fewer blocked acts than tried means at least one act ran, so the
                // blocked ones get another pass.
                if (blockedActs.Count < filteredBoardActs.Count)
                {
                    filteredBoardActs = blockedActs;
                }
                else
                {
                    break;
                }
            }

            // Starts a new effects list so the resolve's animations follow this round's act
            // animations.
            EffectsEvent.NewAnimationList();

            // Resolves tile contacts caused by this round's moves before any followup runs, so
            // followups act on the resolved board.
            this.HandleResolveData();

            // Every act that survived the chain step is asked for a followup, including acts left
            // blocked in the passes above.
            foreach (NewBoardAct boardAct in boardActs)
            {
                if (boardAct.TryGetFollowupAct(out NewBoardAct followupAct))
                {
                    followupBoardActs.Add(followupAct);
                }
            }

            // The followups become the next round; the loop ends when a round produces none.
            boardActs = followupBoardActs;
            followupBoardActs = new List<NewBoardAct>();
        }
    }

    /// <summary>
    /// Resolves contacts between the objects that moved, or were marked for resolving, since the
    /// last call. Queued quick acts run first. Then each resolving object is paired with the
    /// objects on its tile, going through every combination of the two objects' calculation
    /// priorities. The results are filtered and handled one priority pair at a time, with quick
    /// acts run after each pair. Finally, a winner stops the calculation.
    /// </summary>
    private void HandleResolveData()
    {
        // Quick acts are taken and their queue emptied before running them, so quick acts queued
        // while they run are picked up by the next read and not lost.
        List<NewBoardAct> boardActs = SingleSceneSingleton<BoardManager>.Instance.quickActManager.GetBoardActs();
        SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();
        this.DoBoardActs(boardActs);

        // Post-increment: iteration gets the number of this call, and the counter moves on for
        // nested calls that DoBoardActs makes from here.
        int iteration = this.currentIteration++;
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        // On the first call of a priority, every object's latestIteration goes back to 0, which
        // lets firstIterationOnly objects take part once again.
        if (iteration == 1)
        {
            foreach (BoardObject boardObject in mapData.boardObjects)
            {
                boardObject.latestIteration = 0;
            }
        }

        // Taken and cleared together, so objects queued for resolving during the handling below
        // are kept for a later call.
        List<BoardObject> interactingBoardObjects = ResolveBoardObjectCollector.GetBoardObjects();
        ResolveBoardObjectCollector.ClearResolve();

        // Distinct calculation priorities of the resolving objects only; these choose the first
        // object of each pair.
        List<int> calculationPriorities1 = new List<int>();

        foreach (BoardObject boardObject in interactingBoardObjects)
        {
            if (!calculationPriorities1.Contains((int)boardObject.calculationPriority))
            {
                calculationPriorities1.Add((int)boardObject.calculationPriority);
            }
        }

        // Distinct calculation priorities over the whole board, in order of first appearance and
        // not sorted; these choose the second object of each pair, which may be any object on the
        // tile.
        List<int> calculationPriorities2 = new List<int>();

        foreach (BoardObject boardObject in mapData.boardObjects)
        {
            if (!calculationPriorities2.Contains((int)boardObject.calculationPriority))
            {
                calculationPriorities2.Add((int)boardObject.calculationPriority);
            }
        }

        // Sorting makes lower first-object priorities resolve earlier. For example, first
        // priorities {2, 0} with board priorities {1, 0} give the pairs (0,1), (0,0), (2,1), (2,0)
        // in that order.
        calculationPriorities1.Sort();

        // Exactly one PriorityCollection is made for each (first, second) pair, and the second
        // loop below looks them up by that pair.
        List<PriorityCollection> resolveCollections = new List<PriorityCollection>();

        for (int i = 0; i < calculationPriorities1.Count; i++)
        {
            int priority1 = calculationPriorities1[i];

            for (int j = 0; j < calculationPriorities2.Count; j++)
            {
                int priority2 = calculationPriorities2[j];

                PriorityCollection priorityCollection = new PriorityCollection(priority1, priority2);
                resolveCollections.Add(priorityCollection);

                for (int k = 0; k < interactingBoardObjects.Count; k++)
                {
                    BoardObject boardObject1 = interactingBoardObjects[k];

                    // Only resolving objects of the current first priority start an interaction in
                    // this collection.
                    if ((int)boardObject1.calculationPriority != priority1)
                    {
                        continue;
                    }

                    // An object marked firstIterationOnly takes part only in the call where it was
                    // first paired. If that happened in call 2, its latestIteration is 2; in call
                    // 3 it is neither 3 nor 0, so it is skipped. A value of 0 means it has not
                    // been paired yet in this priority.
                    if (boardObject1.firstIterationOnly && boardObject1.latestIteration != iteration && boardObject1.latestIteration != 0)
                    {
                        continue;
                    }

                    // Records the call in which this object took part, for the firstIterationOnly
                    // check.
                    boardObject1.latestIteration = iteration;

                    Tile interactionTile = boardObject1.currentPosition.GetValue();

                    // An object put on a tile and taken off again in the same round (flung by a
                    // tornado, then killed) has no tile left to pair on.
                    if (interactionTile == null)
                    {
                        continue;
                    }

                    // The tile is stored so the second pass can check that both objects are still
                    // on it when the pair is applied.
                    PriorityInteractions priorityInteractions = new PriorityInteractions(boardObject1, interactionTile);
                    priorityCollection.priorityInteractions.Add(priorityInteractions);

                    for (int l = 0; l < interactionTile.boardObjects.Count; l++)
                    {
                        BoardObject boardObject2 = interactionTile.boardObjects[l];

                        if (boardObject2.firstIterationOnly && boardObject2.latestIteration != iteration && boardObject2.latestIteration != 0)
                        {
                            continue;
                        }

                        // Objects that are also resolving and sit at or before index k in the list
                        // are skipped, so a pair of two resolving objects is built once, from the
                        // earlier one, and an object never pairs with itself (its own index equals
                        // k). Objects that are not resolving return -1 and always pass.
                        int previousIndex = interactingBoardObjects.IndexOf(boardObject2);

                        if (previousIndex >= 0 && previousIndex <= k)
                        {
                            continue;
                        }

                        // The priority check comes after the index check; both must pass before
                        // the second object is stamped with this call.
                        if ((int)boardObject2.calculationPriority != priority2)
                        {
                            continue;
                        }

                        boardObject2.latestIteration = iteration;

                        // Either side can decline the contact; the pair is kept only when neither
                        // ignores the other.
                        if (!boardObject1.IgnoreResolve(boardObject2) && !boardObject2.IgnoreResolve(boardObject1))
                        {
                            priorityInteractions.others.Add(boardObject2);
                        }
                    }
                }
            }
        }

        // Applies the pairs in the same (first, second) order used to build them, so the results
        // of one priority pair, including their quick acts, take effect before the next pair's
        // results are looked up.
        for (int iIndex = 0; iIndex < calculationPriorities1.Count; iIndex++)
        {
            int firstPriority = calculationPriorities1[iIndex];

            for (int jIndex = 0; jIndex < calculationPriorities2.Count; jIndex++)
            {
                int secondPriority = calculationPriorities2[jIndex];
                List<PriorityCollection> selectedCollections = resolveCollections.WhereSafeList((PriorityCollection i) => i.priorityOne == firstPriority && i.priorityTwo == secondPriority);
                List<BoardObjectInteraction> boardObjectInteractions = new List<BoardObjectInteraction>();

                foreach (PriorityCollection priorityCollection in selectedCollections)
                {
                    foreach (PriorityInteractions priorityInteractions in priorityCollection.priorityInteractions)
                    {
                        BoardObject interactor = priorityInteractions.interactor;

                        // Earlier priority pairs may have moved objects. An interactor that is no
                        // longer on the tile where it was paired is skipped, along with all its
                        // contacts.
                        if (priorityInteractions.interactor.currentPosition.GetValue() != priorityInteractions.interactionTile)
                        {
                            continue;
                        }

                        foreach (BoardObject contactedObject in priorityInteractions.others)
                        {
                            // The same check for the contacted object: it must still share the
                            // stored tile.
                            if (contactedObject.currentPosition.GetValue() != priorityInteractions.interactionTile)
                            {
                                continue;
                            }

                            // The results for both directions come from a table keyed by the two
                            // objects' relationship identifiers, read at this moment and not at
                            // pairing time.
                            InteractionResults interactionResults = DataManager.ActionResultsModel.GetResult(interactor.relationshipIdentifier.GetValue(), contactedObject.relationshipIdentifier.GetValue());
                            boardObjectInteractions.Add(new BoardObjectInteraction(interactor, contactedObject, interactionResults));
                        }
                    }
                }

                // The filters change result lists in place and can add or remove interactions
                // before anything is applied.
                this.FilterSpecialInteractions(boardObjectInteractions);
                this.HandleInteractions(boardObjectInteractions);

                // Every board object gets the mid-priority hook after each priority pair, even
                // ones that took no part in it.
                foreach (BoardObject boardObject in mapData.boardObjects)
                {
                    boardObject.MidPriority(this.currentPriority);
                }

                // Quick acts queued by the handling are run at once; they can move objects and so
                // start nested resolves through DoBoardActs.
                boardActs = SingleSceneSingleton<BoardManager>.Instance.quickActManager.GetBoardActs();
                SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();
                this.DoBoardActs(boardActs);
            }
        }

        // Checked once per call, after all pairs; ExecuteRoutine stops at the end of the current
        // priority, and nested calls still finish their work.
        if (SingleSceneSingleton<BoardManager>.Instance.ScoreManager.IsThereAWinner())
        {
            this.stopCalculations = true;
        }
    }

    /// <summary>
    /// The filters run in this order and each sees the edits of the ones before. For example, a
    /// pair cleared by reflexes no longer holds Push or Struggling, so the coinflip filters leave
    /// it alone, and interactions added by the coinflip filters are then checked by the explosive,
    /// trap, mine and suicide filters.
    /// </summary>
    private void FilterSpecialInteractions(List<BoardObjectInteraction> resolveInteractions)
    {
        this.FilterComebackDeathInteractions(resolveInteractions);
        this.FilterReflexesInteractions(resolveInteractions);
        this.FilterCoinflipStruggleDeathInteractions(resolveInteractions);
        this.FilterCoinflipPushInteractions(resolveInteractions);
        this.FilterDeathByExplosiveInteractions(resolveInteractions);
        this.FilterTrapTriggeredByOwnerInteractions(resolveInteractions);
        this.FilterMineTriggeredByOwnerInteraction(resolveInteractions);
        this.FilterSuicideScorePoints(resolveInteractions);
    }

    /// <summary>
    /// For an object with a ComebackAilment, the first Attack in its own result list becomes
    /// AttemptingComeback; any further Attack entries in that list stay as they are.
    /// </summary>
    private void FilterComebackDeathInteractions(List<BoardObjectInteraction> boardObjectInteractions)
    {
        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction boardObjectInteraction = boardObjectInteractions[i];

            if (boardObjectInteraction.firstBoardObject.ailments.AnySafe((BaseAilment j) => j is ComebackAilment))
            {
                int resultIndex = boardObjectInteraction.interactionResults.resultsFirstWithSecond.IndexOf(ActionSettingsIdentifier.Attack);

                if (resultIndex == -1)
                {
                    continue;
                }

                boardObjectInteraction.interactionResults.resultsFirstWithSecond[resultIndex] = ActionSettingsIdentifier.AttemptingComeback;
            }

            if (boardObjectInteraction.secondBoardObject.ailments.AnySafe((BaseAilment j) => j is ComebackAilment))
            {
                int resultIndex = boardObjectInteraction.interactionResults.resultsSecondWithFirst.IndexOf(ActionSettingsIdentifier.Attack);

                if (resultIndex == -1)
                {
                    continue;
                }

                boardObjectInteraction.interactionResults.resultsSecondWithFirst[resultIndex] = ActionSettingsIdentifier.AttemptingComeback;
            }
        }
    }

    /// <summary>
    /// Marks a score as SuicideScorePoints when an object that scores against another is also
    /// attacked by it, and that other object is one it counts among its responsible objects, either
    /// directly or through one of them.
    /// </summary>
    private void FilterSuicideScorePoints(List<BoardObjectInteraction> boardObjectInteractions)
    {
        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction resolveObjectInteraction = boardObjectInteractions[i];
            // The first direction: the first object scores, and the second has an Attack result.
            int firstSecondIndex = resolveObjectInteraction.interactionResults.resultsFirstWithSecond.IndexOf(ActionSettingsIdentifier.ScorePoints);
            int secondFirstIndex = resolveObjectInteraction.interactionResults.resultsSecondWithFirst.IndexOf(ActionSettingsIdentifier.Attack);

            // The responsibility check reaches two levels: a responsible object equal to the other
            // object, or a responsible object whose own responsibleObjects contains it.
            if (firstSecondIndex >= 0 && secondFirstIndex >= 0 && resolveObjectInteraction.firstBoardObject.responsibleObjects.AnySafe((j) => j == resolveObjectInteraction.secondBoardObject || j.responsibleObjects.Contains(resolveObjectInteraction.secondBoardObject)))
            {
                resolveObjectInteraction.interactionResults.resultsFirstWithSecond[firstSecondIndex] = ActionSettingsIdentifier.SuicideScorePoints;
            }

            // The indices are read again for the reverse direction, in which the second object
            // scores and the first attacks.
            secondFirstIndex = resolveObjectInteraction.interactionResults.resultsSecondWithFirst.IndexOf(ActionSettingsIdentifier.ScorePoints);
            firstSecondIndex = resolveObjectInteraction.interactionResults.resultsFirstWithSecond.IndexOf(ActionSettingsIdentifier.Attack);

            if (secondFirstIndex >= 0 && firstSecondIndex >= 0 && resolveObjectInteraction.secondBoardObject.responsibleObjects.AnySafe((j) => j == resolveObjectInteraction.firstBoardObject || j.responsibleObjects.Contains(resolveObjectInteraction.firstBoardObject)))
            {
                resolveObjectInteraction.interactionResults.resultsSecondWithFirst[secondFirstIndex] = ActionSettingsIdentifier.SuicideScorePoints;
            }
        }
    }

    /// <summary>
    /// When a Bomber player with PassiveStockpile touches a mine it is the source of, the mine's
    /// DidExplodingDamage result is dropped if the mine's stored trigger chance is below the
    /// passive's pickup chance. For example, with a trigger chance of 0.2 and a pickup chance of
    /// 0.5 the result is removed; at 0.6 it stays. Only the mine's result list is changed.
    /// </summary>
    private void FilterMineTriggeredByOwnerInteraction(List<BoardObjectInteraction> boardObjectInteractions)
    {
        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction boardObjectInteraction = boardObjectInteractions[i];
            ActionResultsIdentifier firstResultsIdentifier = boardObjectInteraction.firstBoardObject.relationshipIdentifier.GetValue();
            ActionResultsIdentifier secondResultsIdentifier = boardObjectInteraction.secondBoardObject.relationshipIdentifier.GetValue();
            PlayerObject firstPlayerObject = boardObjectInteraction.firstBoardObject as PlayerObject;
            PlayerObject secondPlayerObject = boardObjectInteraction.secondBoardObject as PlayerObject;

            // The player is checked with an as-cast, so other BoardObject types never match this
            // branch.
            if (firstPlayerObject != null && firstPlayerObject.classData.playerClass == PlayerClassIdentifier.Bomber && secondResultsIdentifier == ActionResultsIdentifier.Mine)
            {
                if (boardObjectInteraction.secondBoardObject.GetSourceObject() == boardObjectInteraction.firstBoardObject && boardObjectInteraction.firstBoardObject.ContainsAddition(out PassiveStockpile passiveStockpile))
                {
                    MineOwnerTriggerChanceAilment ownerTriggerChanceAilment = boardObjectInteraction.secondBoardObject.ailments.Find((BaseAilment j) => j is MineOwnerTriggerChanceAilment) as MineOwnerTriggerChanceAilment;

                    if (ownerTriggerChanceAilment.triggerChance < passiveStockpile.pickupChance)
                    {
                        boardObjectInteraction.interactionResults.resultsSecondWithFirst.Remove(ActionSettingsIdentifier.DidExplodingDamage);
                    }
                }

                // Once a pair matched the player-then-mine order, the reverse-order branch below
                // is not checked.
                continue;
            }

            if (firstResultsIdentifier == ActionResultsIdentifier.Mine && secondPlayerObject != null && secondPlayerObject.classData.playerClass == PlayerClassIdentifier.Bomber)
            {
                if (boardObjectInteraction.firstBoardObject.GetSourceObject() == boardObjectInteraction.secondBoardObject && boardObjectInteraction.secondBoardObject.ContainsAddition(out PassiveStockpile passiveStockpile))
                {
                    MineOwnerTriggerChanceAilment ownerTriggerChanceAilment = boardObjectInteraction.firstBoardObject.ailments.Find((BaseAilment j) => j is MineOwnerTriggerChanceAilment) as MineOwnerTriggerChanceAilment;

                    if (ownerTriggerChanceAilment.triggerChance < passiveStockpile.pickupChance)
                    {
                        boardObjectInteraction.interactionResults.resultsFirstWithSecond.Remove(ActionSettingsIdentifier.DidExplodingDamage);
                    }
                }

                continue;
            }
        }
    }

    /// <summary>
    /// When a Trapper touches a bear trap it is the source of and has PassiveLightFoot, the whole
    /// interaction is removed if the trap's stored trigger chance is below the avoid chance, so
    /// neither object gets any result from the contact.
    /// </summary>
    private void FilterTrapTriggeredByOwnerInteractions(List<BoardObjectInteraction> boardObjectInteractions)
    {
        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction boardObjectInteraction = boardObjectInteractions[i];
            ActionResultsIdentifier firstResultsIdentifier = boardObjectInteraction.firstBoardObject.relationshipIdentifier.GetValue();
            ActionResultsIdentifier secondResultsIdentifier = boardObjectInteraction.secondBoardObject.relationshipIdentifier.GetValue();

            if (firstResultsIdentifier == ActionResultsIdentifier.Trapper && secondResultsIdentifier == ActionResultsIdentifier.BearTrap)
            {
                if (boardObjectInteraction.secondBoardObject.GetSourceObject() == boardObjectInteraction.firstBoardObject && boardObjectInteraction.firstBoardObject.ContainsAddition(out PassiveLightFoot passiveLightFoot))
                {
                    TrapOwnerTriggerChanceAilment ownerTriggerChanceAilment = boardObjectInteraction.secondBoardObject.ailments.Find((BaseAilment j) => j is TrapOwnerTriggerChanceAilment) as TrapOwnerTriggerChanceAilment;

                    // Removing index i while walking backward leaves the entries still to be
                    // visited in place.
                    if (ownerTriggerChanceAilment.triggerChance < passiveLightFoot.avoidChance)
                    {
                        boardObjectInteractions.RemoveAt(i);
                    }
                }

                continue;
            }

            if (firstResultsIdentifier == ActionResultsIdentifier.BearTrap && secondResultsIdentifier == ActionResultsIdentifier.Trapper)
            {
                if (boardObjectInteraction.firstBoardObject.GetSourceObject() == boardObjectInteraction.secondBoardObject && boardObjectInteraction.secondBoardObject.ContainsAddition(out PassiveLightFoot passiveLightFoot))
                {
                    TrapOwnerTriggerChanceAilment ownerTriggerChanceAilment = boardObjectInteraction.firstBoardObject.ailments.Find((BaseAilment j) => j is TrapOwnerTriggerChanceAilment) as TrapOwnerTriggerChanceAilment;

                    if (ownerTriggerChanceAilment.triggerChance < passiveLightFoot.avoidChance)
                    {
                        boardObjectInteractions.RemoveAt(i);
                    }
                }

                continue;
            }
        }
    }

    /// <summary>
    /// Gives an object with PassiveReflexes a random chance to cancel a contact with any object
    /// whose relationship identifier is in the set below. On success both result lists are emptied
    /// and only Reflexed is left, on the side of the object that has the passive.
    /// </summary>
    private void FilterReflexesInteractions(List<BoardObjectInteraction> boardObjectInteractions)
    {
        List<ActionResultsIdentifier> interactions = new List<ActionResultsIdentifier>
        {
            ActionResultsIdentifier.Criminal,
            ActionResultsIdentifier.HotPotato,
            ActionResultsIdentifier.Mine,
            ActionResultsIdentifier.Assassin,
            ActionResultsIdentifier.QucikDraw,
            ActionResultsIdentifier.BearTrap,
            ActionResultsIdentifier.SkodaAssist,
            ActionResultsIdentifier.Explosive,
            ActionResultsIdentifier.ComebackStarter,
            ActionResultsIdentifier.Viking,
        };

        // Both directions are checked, and both rolls can pass. Then the second block clears the
        // first block's Reflexed from the second object's list, so the pair ends with only the
        // first object holding Reflexed.
        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction boardObjectInteraction = boardObjectInteractions[i];

            // The roll is made only when the other object's identifier is in the set and this
            // object has the passive; otherwise no random number is drawn.
            if (interactions.Contains(boardObjectInteraction.firstBoardObject.relationshipIdentifier.GetValue()) && boardObjectInteraction.secondBoardObject.ContainsAddition(out PassiveReflexes passiveReflexes))
            {
                if (BPRandom.PassedRandomCheck(passiveReflexes.reflexChance))
                {
                    boardObjectInteraction.interactionResults.resultsFirstWithSecond.Clear();
                    boardObjectInteraction.interactionResults.resultsSecondWithFirst.Clear();
                    boardObjectInteraction.interactionResults.resultsSecondWithFirst.Add(ActionSettingsIdentifier.Reflexed);
                }
            }

            if (interactions.Contains(boardObjectInteraction.secondBoardObject.relationshipIdentifier.GetValue()) && boardObjectInteraction.firstBoardObject.ContainsAddition(out PassiveReflexes passiveReflexes2))
            {
                if (BPRandom.PassedRandomCheck(passiveReflexes2.reflexChance))
                {
                    boardObjectInteraction.interactionResults.resultsFirstWithSecond.Clear();
                    boardObjectInteraction.interactionResults.resultsSecondWithFirst.Clear();
                    boardObjectInteraction.interactionResults.resultsFirstWithSecond.Add(ActionSettingsIdentifier.Reflexed);
                }
            }
        }
    }

    /// <summary>
    /// An object with PassiveThickSkin that has an Attack result against an Explosive object gets a
    /// random survival check. On success both lists are emptied and only SurvivedExplosion is kept,
    /// on the side of the object that has the passive. Both directions are checked, as in the
    /// reflexes filter.
    /// </summary>
    private void FilterDeathByExplosiveInteractions(List<BoardObjectInteraction> boardObjectInteractions)
    {
        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction boardObjectInteraction = boardObjectInteractions[i];

            if (boardObjectInteraction.firstBoardObject.relationshipIdentifier.GetValue() == ActionResultsIdentifier.Explosive &&
                boardObjectInteraction.interactionResults.resultsSecondWithFirst.Contains(ActionSettingsIdentifier.Attack) &&
                boardObjectInteraction.secondBoardObject.ContainsAddition(out PassiveThickSkin passiveThickSkin))
            {
                if (BPRandom.PassedRandomCheck(passiveThickSkin.survivalChance))
                {
                    boardObjectInteraction.interactionResults.resultsFirstWithSecond.Clear();
                    boardObjectInteraction.interactionResults.resultsSecondWithFirst.Clear();
                    boardObjectInteraction.interactionResults.resultsSecondWithFirst.Add(ActionSettingsIdentifier.SurvivedExplosion);
                }
            }

            if (boardObjectInteraction.secondBoardObject.relationshipIdentifier.GetValue() == ActionResultsIdentifier.Explosive &&
                boardObjectInteraction.interactionResults.resultsFirstWithSecond.Contains(ActionSettingsIdentifier.Attack) &&
                boardObjectInteraction.firstBoardObject.ContainsAddition(out PassiveThickSkin passiveThickSkin2))
            {
                if (BPRandom.PassedRandomCheck(passiveThickSkin2.survivalChance))
                {
                    boardObjectInteraction.interactionResults.resultsFirstWithSecond.Clear();
                    boardObjectInteraction.interactionResults.resultsSecondWithFirst.Clear();
                    boardObjectInteraction.interactionResults.resultsFirstWithSecond.Add(ActionSettingsIdentifier.SurvivedExplosion);
                }
            }
        }
    }

    /// <summary>
    /// Settles pairs where both objects push each other. Their Push results are taken out, objects
    /// linked by such pairs are grouped, and each group gets one random winner among the strongest.
    /// The winner then gets a new interaction with each loser, with Push in the winner's list and
    /// Struggle in the loser's.
    /// </summary>
    private void FilterCoinflipPushInteractions(List<BoardObjectInteraction> boardObjectInteractions)
    {
        List<BoardObjectInteraction> coinflipPushInteractions = new List<BoardObjectInteraction>();

        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction boardObjectInteraction = boardObjectInteractions[i];
            int firstSecondIndex = boardObjectInteraction.interactionResults.resultsFirstWithSecond.IndexOf(ActionSettingsIdentifier.Push);
            int secondFirstIndex = boardObjectInteraction.interactionResults.resultsSecondWithFirst.IndexOf(ActionSettingsIdentifier.Push);

            // Only one Push is removed from each side; any other results of the pair stay and are
            // still applied.
            if (firstSecondIndex >= 0 && secondFirstIndex >= 0)
            {
                boardObjectInteraction.interactionResults.resultsFirstWithSecond.RemoveAt(firstSecondIndex);
                boardObjectInteraction.interactionResults.resultsSecondWithFirst.RemoveAt(secondFirstIndex);
                coinflipPushInteractions.Add(boardObjectInteraction);
            }
        }

        // A pair joins the first group that already holds either of its objects, or starts a new
        // group. Each object is added once, so A–B followed by B–C gives the group [A, B, C].
        List<List<BoardObject>> strugglingBoardObjects = new List<List<BoardObject>>();

        foreach (BoardObjectInteraction coinflipInteraction in coinflipPushInteractions)
        {
            List<BoardObject> list = strugglingBoardObjects.Find((List<BoardObject> i) => i.Contains(coinflipInteraction.firstBoardObject) || i.Contains(coinflipInteraction.secondBoardObject));

            if (list == null)
            {
                list = new List<BoardObject>();
                strugglingBoardObjects.Add(list);
            }

            if (!list.Contains(coinflipInteraction.firstBoardObject))
            {
                list.Add(coinflipInteraction.firstBoardObject);
            }

            if (!list.Contains(coinflipInteraction.secondBoardObject))
            {
                list.Add(coinflipInteraction.secondBoardObject);
            }
        }

        foreach (List<BoardObject> boardObjects in strugglingBoardObjects)
        {
            // Starting at int.MinValue lets any strugglePower, negative ones included, become the
            // highest. Each group holds at least the two objects of one pair, so a winner is
            // always found.
            int highestPower = int.MinValue;

            foreach (BoardObject boardObject in boardObjects)
            {
                if (highestPower < boardObject.strugglePower)
                {
                    highestPower = boardObject.strugglePower;
                }
            }

            // Ties at the top are broken at random. For example, powers A=3, B=5 and C=5 give
            // candidates [B, C]; if C is drawn, A and B each get a new interaction with C as the
            // winner.
            List<BoardObject> candidates = boardObjects.WhereSafeList((BoardObject i) => i.strugglePower == highestPower);
            int winnerIndex = BPRandom.Next(0, candidates.Count);
            BoardObject winner = candidates[winnerIndex];

            for (int i = 0; i < boardObjects.Count; i++)
            {
                if (boardObjects[i] == candidates[winnerIndex])
                {
                    // The win is only counted in the player's match data when the board is not
                    // running from save data.
                    if (boardObjects[i] is PlayerObject playerObject && !SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
                    {
                        playerObject.playerData.MatchResolveData.OnWinStruggle();
                    }

                    continue;
                }

                BoardObject loser = boardObjects[i];
                // New interactions are appended after the backward scan, so this filter never
                // looks at them again, but the filters after it do.
                boardObjectInteractions.Add(new BoardObjectInteraction(winner, loser, new InteractionResults(new List<ActionSettingsIdentifier>{ActionSettingsIdentifier.Push}, new List<ActionSettingsIdentifier>{ActionSettingsIdentifier.Struggle})));
            }
        }
    }

    /// <summary>
    /// Works like the push coinflip, but on pairs where both sides hold Struggling. Each loser gets
    /// an interaction in which the winner's list holds Push and ScorePoints and the loser's holds
    /// DidPush.
    /// </summary>
    private void FilterCoinflipStruggleDeathInteractions(List<BoardObjectInteraction> boardObjectInteractions)
    {
        List<BoardObjectInteraction> coinflipPushInteractions = new List<BoardObjectInteraction>();

        for (int i = boardObjectInteractions.Count - 1; i >= 0; i--)
        {
            BoardObjectInteraction boardObjectInteraction = boardObjectInteractions[i];
            int firstSecondIndex = boardObjectInteraction.interactionResults.resultsFirstWithSecond.IndexOf(ActionSettingsIdentifier.Struggling);
            int secondFirstIndex = boardObjectInteraction.interactionResults.resultsSecondWithFirst.IndexOf(ActionSettingsIdentifier.Struggling);

            // One Struggling is removed from each side, and the pair's other results stay.
            if (firstSecondIndex >= 0 && secondFirstIndex >= 0)
            {
                boardObjectInteraction.interactionResults.resultsFirstWithSecond.RemoveAt(firstSecondIndex);
                boardObjectInteraction.interactionResults.resultsSecondWithFirst.RemoveAt(secondFirstIndex);
                coinflipPushInteractions.Add(boardObjectInteraction);
            }
        }

        List<List<BoardObject>> strugglingBoardObjects = new List<List<BoardObject>>();

        foreach (BoardObjectInteraction coinflipInteraction in coinflipPushInteractions)
        {
            List<BoardObject> list = strugglingBoardObjects.Find((List<BoardObject> i) => i.Contains(coinflipInteraction.firstBoardObject) || i.Contains(coinflipInteraction.secondBoardObject));

            if (list == null)
            {
                list = new List<BoardObject>();
                strugglingBoardObjects.Add(list);
            }

            if (!list.Contains(coinflipInteraction.firstBoardObject))
            {
                list.Add(coinflipInteraction.firstBoardObject);
            }

            if (!list.Contains(coinflipInteraction.secondBoardObject))
            {
                list.Add(coinflipInteraction.secondBoardObject);
            }
        }

        foreach (List<BoardObject> boardObjects in strugglingBoardObjects)
        {
            int highestPower = int.MinValue;

            foreach (BoardObject boardObject in boardObjects)
            {
                if (highestPower < boardObject.strugglePower)
                {
                    highestPower = boardObject.strugglePower;
                }
            }

            // Ties at the highest strugglePower are broken at random, exactly as in the push
            // coinflip.
            List<BoardObject> candidates = boardObjects.WhereSafeList((BoardObject i) => i.strugglePower == highestPower);
            int winnerIndex = BPRandom.Next(0, candidates.Count);
            BoardObject winner = candidates[winnerIndex];

            for (int i = 0; i < boardObjects.Count; i++)
            {
                if (boardObjects[i] == candidates[winnerIndex])
                {
                    if (boardObjects[i] is PlayerObject playerObject && !SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
                    {
                        playerObject.playerData.MatchResolveData.OnWinStruggle();
                    }

                    continue;
                }

                BoardObject loser = boardObjects[i];
                boardObjectInteractions.Add(new BoardObjectInteraction(winner, loser, new InteractionResults(new List<ActionSettingsIdentifier>{ActionSettingsIdentifier.Push, ActionSettingsIdentifier.ScorePoints}, new List<ActionSettingsIdentifier>{ActionSettingsIdentifier.DidPush})));
            }
        }
    }

    /// <summary>
    /// Applies the filtered results. Results are first grouped per target object and per result
    /// identifier, with the objects that caused them. Each target's identifiers are then merged
    /// into categories by interaction order and category type. Finally all categories from every
    /// target are sorted by order and handed to their targets, so a lower-order result is applied
    /// on every object before any higher-order one.
    /// </summary>
    private void HandleInteractions(List<BoardObjectInteraction> boardObjectResults)
    {
        // One InteractionCollection per target object; FindSafe is used to look up the existing
        // entry so each object gets exactly one.
        List<InteractionCollection> interactionCollection = new List<InteractionCollection>();

        foreach (BoardObjectInteraction boardObjectInteraction in boardObjectResults)
        {
            BoardObject firstBoardObject = boardObjectInteraction.firstBoardObject;
            BoardObject secondBoardObject = boardObjectInteraction.secondBoardObject;
            List<ActionSettingsIdentifier> firstSecondInteractions = boardObjectInteraction.interactionResults.resultsFirstWithSecond;
            List<ActionSettingsIdentifier> secondFirstInteractions = boardObjectInteraction.interactionResults.resultsSecondWithFirst;
            // Both objects of a pair get a collection, even when one of them ends up with no
            // results.
            InteractionCollection firstInteractionCollection = interactionCollection.FindSafe((i) => i.target == firstBoardObject);
            InteractionCollection secondInteractionCollection = interactionCollection.FindSafe((i) => i.target == secondBoardObject);

            if (firstInteractionCollection == null)
            {
                firstInteractionCollection = new InteractionCollection(firstBoardObject);
                interactionCollection.Add(firstInteractionCollection);
            }

            if (secondInteractionCollection == null)
            {
                secondInteractionCollection = new InteractionCollection(secondBoardObject);
                interactionCollection.Add(secondInteractionCollection);
            }

            // A result listed for the first object is filed under the first object as target, with
            // the second object as the interactor, and the loop below does the reverse. Nothing
            // and Invalid entries are skipped.
            foreach (ActionSettingsIdentifier identifier in firstSecondInteractions)
            {
                if (identifier == ActionSettingsIdentifier.Nothing)
                {
                    continue;
                }

                if (identifier == ActionSettingsIdentifier.Invalid)
                {
                    continue;
                }

                // Repeated identifiers from different pairs are merged, so one identifier entry
                // collects every interactor that caused it.
                InteractionIdentifierCollection knownIdentifier = firstInteractionCollection.interactionData.FindSafe((i) => i.actionIdentifier == identifier);

                if (knownIdentifier == null)
                {
                    // The order is read once, when an identifier is first seen for this target.
                    int interactionOrder = DataManager.ActionSettingsModel.GetInteractionOrder(identifier);
                    knownIdentifier = new InteractionIdentifierCollection(identifier, interactionOrder);
                    firstInteractionCollection.interactionData.Add(knownIdentifier);
                }

                // Every identifier entry gets at least one interactor here, which the category
                // step relies on when it reads interactorsToHandle[0].
                knownIdentifier.interactors.Add(secondBoardObject);
            }

            foreach (ActionSettingsIdentifier identifier in secondFirstInteractions)
            {
                if (identifier == ActionSettingsIdentifier.Nothing)
                {
                    continue;
                }

                if (identifier == ActionSettingsIdentifier.Invalid)
                {
                    continue;
                }

                InteractionIdentifierCollection knownIdentifier = secondInteractionCollection.interactionData.FindSafe((i) => i.actionIdentifier == identifier);

                if (knownIdentifier == null)
                {
                    int interactionOrder = DataManager.ActionSettingsModel.GetInteractionOrder(identifier);
                    knownIdentifier = new InteractionIdentifierCollection(identifier, interactionOrder);
                    secondInteractionCollection.interactionData.Add(knownIdentifier);
                }

                knownIdentifier.interactors.Add(firstBoardObject);
            }
        }

        List<InteractionCategory> interactionCategories = new List<InteractionCategory>();

        foreach(InteractionCollection collection in interactionCollection)
        {
            List<InteractionIdentifierCollection> sortedIdentifiers = collection.interactionData;
            // Sorts the target's own list in place by interaction order; List.Sort is not stable,
            // so identifiers with the same order can end up in any order.
            sortedIdentifiers.Sort();
            List<InteractorCollectionData> interactorsToHandle = new List<InteractorCollectionData>();

            for (int i = 0; i < sortedIdentifiers.Count; i++)
            {
                InteractionIdentifierCollection identifierCollection = sortedIdentifiers[i];
                CategoryDetails categoryDetails = DataManager.ActionSettingsModel.GetCategoryDetails(identifierCollection.actionIdentifier);

                for (int j = 0; j < identifierCollection.interactors.Count; j++)
                {
                    interactorsToHandle.Add(new InteractorCollectionData(identifierCollection.interactors[j], categoryDetails));
                }

                // Neighbouring identifiers are merged into one category while the next one has the
                // same interaction order and the same category type. For example, orders 3, 3, 5
                // where both order-3 entries share a type give two categories: one with the
                // interactors of both order-3 entries and one with the order-5 interactors.
                bool end = true;

                if (i + 1 < sortedIdentifiers.Count && sortedIdentifiers[i + 1].interactionOrder == identifierCollection.interactionOrder)
                {
                    CategoryDetails nextCategoryDetails = DataManager.ActionSettingsModel.GetCategoryDetails(sortedIdentifiers[i + 1].actionIdentifier);

                    if (categoryDetails.categoryType == nextCategoryDetails.categoryType)
                    {
                        end = false;
                    }
                }

                if (end)
                {
                    // The category type and order come from the entry that closes the batch;
                    // merging only happens when both match, so every entry in the batch agrees.
                    CategoryType category = interactorsToHandle[0].categoryDetails.categoryType;
                    List<InteractionData> interactionDataLisst = new List<InteractionData>();

                    foreach (InteractorCollectionData data in interactorsToHandle)
                    {
                        interactionDataLisst.Add(new InteractionData(data.interacter, data.categoryDetails.actionSettingsIdentifier, data.categoryDetails.extraData));
                    }

                    interactionCategories.Add(new InteractionCategory(collection.target, category, identifierCollection.interactionOrder, interactionDataLisst));
                    // The buffer is emptied after each category so the next batch starts fresh for
                    // the same target.
                    interactorsToHandle.Clear();
                }
            }
        }

        // Sorting across all targets decides the order in which the categories are applied;
        // categories with the same order can be applied in any order.
        interactionCategories.Sort();

        foreach (InteractionCategory interactionCategory in interactionCategories)
        {
            interactionCategory.target.HandleInteraction(interactionCategory.category, interactionCategory.interactionData);
        }

        // Objects changed by the handling are recalculated right away so the quick acts and the
        // next priority pair see current values.
        foreach (BoardObject boardObject2 in this.MarkedRecalculate)
        {
            boardObject2.Recalculate();
        }

        this.MarkedRecalculate.Clear();
    }

    /// <summary>
    /// Applies interactions queued directly on the extra interaction manager. Each becomes a
    /// category of its own with one interactor, and they are applied in interaction order. Any
    /// quick acts this creates are then run.
    /// </summary>
    private void HandleExtraInteractions()
    {
        List<InteractionCategory> interactionCategories = new List<InteractionCategory>();
        List<ExtraInteractionData> extraInteractions = SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.extraInteractions;

        // The category details and the interaction order are both read from the action settings
        // model for each queued identifier.
        foreach (ExtraInteractionData extraInteraction in extraInteractions)
        {
            CategoryDetails categoryAndOrderData = DataManager.ActionSettingsModel.GetCategoryDetails(extraInteraction.actionIdentifier);
            int interactionOrder = DataManager.ActionSettingsModel.GetInteractionOrder(extraInteraction.actionIdentifier);
            InteractionData interactionData = new InteractionData(extraInteraction.interactor, extraInteraction.actionIdentifier, categoryAndOrderData.extraData);
            InteractionCategory interactionCategoryType = new InteractionCategory(extraInteraction.target, categoryAndOrderData.categoryType, interactionOrder, new List<InteractionData>
            {
                interactionData
            });
            interactionCategories.Add(interactionCategoryType);
        }

        // The queue is reset before anything is handled, so extra interactions queued while these
        // run wait for the next call, in a later priority.
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.ResetData();
        interactionCategories.Sort();

        foreach (InteractionCategory interactionCategory in interactionCategories)
        {
            interactionCategory.target.HandleInteraction(interactionCategory.category, interactionCategory.interactionData);
        }

        // Quick acts created by the extra interactions run now, through DoBoardActs, before
        // PostPriority.
        List<NewBoardAct> boardActs = SingleSceneSingleton<BoardManager>.Instance.quickActManager.GetBoardActs();
        SingleSceneSingleton<BoardManager>.Instance.quickActManager.ResetActs();
        this.DoBoardActs(boardActs);
    }

    /// <summary>
    /// Spawns the objects that the spawner has set for the next turn, plays their spawn effect, and
    /// gives a random facing to each spawned object that has no look-at tile yet. It then resolves
    /// them against whatever is already on their tiles.
    /// </summary>
    private void CalculateNPCSpawns()
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        MapObjectSpawner mapObjectSpawner = SingleSceneSingleton<BoardManager>.Instance.MapObjectSpawner;
        int currentTurn = SingleSceneSingleton<BoardManager>.Instance.CurrentTurn;
        // Spawns are asked for currentTurn + 1, because NextInternalTurn runs only after this.
        List<BoardObject> spawnedComputers = mapObjectSpawner.SpawnObjectsForTurn(mapData, currentTurn + 1);

        foreach (BoardObject computer in spawnedComputers)
        {
            EffectsEvent.SpecialSpawn((int)computer, computer.currentPosition.GetValue(), true, true);

            // Objects that already have a look-at tile keep it and get no random facing.
            if (computer.lookAtTile != null)
            {
                continue;
            }

            // A random tile from the radius-1 neighbourhood of the spawn tile is picked for the
            // facing.
            List<Tile> tilesInRadius = computer.currentPosition.GetValue().GetTilesInRadius(1, false);
            Tile lookAtTile = tilesInRadius[BPRandom.Next(tilesInRadius.Count)];
            EffectsEvent.LookAt((int)computer, lookAtTile, true);
        }

        // currentIteration is not reset here, so this call goes on from the last priority's
        // counter and does not clear latestIteration.
        this.HandleResolveData();
    }

    /// <summary>
    /// Each of these accessors gives null when no BoardManager exists, so it is only valid while
    /// the board scene is loaded. Callers in this class use the result without a null check.
    /// </summary>
    private List<BoardObject> MarkedRecalculate
    {
        get
        {
            return (!SingleSceneSingleton<BoardManager>.Exists) ? null : SingleSceneSingleton<BoardManager>.Instance.MarkedRecalculate;
        }
    }

    private List<Action> FinalizeCallbacks
    {
        get
        {
            return (!SingleSceneSingleton<BoardManager>.Exists) ? null : SingleSceneSingleton<BoardManager>.Instance.FinalizeCallbacks;
        }
    }

    private EffectsCollector AnimationCollector
    {
        get
        {
            return (!SingleSceneSingleton<BoardManager>.Exists) ? null : SingleSceneSingleton<BoardManager>.Instance.AnimationCollector;
        }
    }

    private ResolveTileCollector ResolveBoardObjectCollector
    {
        get
        {
            return (!SingleSceneSingleton<BoardManager>.Exists) ? null : SingleSceneSingleton<BoardManager>.Instance.ResolveTileCollector;
        }
    }

    /// <summary>
    /// Writes warnings for suspect stored acts and changes nothing. It flags null entries, acts
    /// whose uniqueIndex matches no board object (spawn acts are allowed, since their player is not
    /// on the board yet), and a player object that has more than one act.
    /// </summary>
    private void LogPotentialIssuesWithActs(List<NewSaveableBoardAct> saveableActs)
    {
        // Keyed by the player's uniqueIdentifier and holding that player's first act, so the
        // warning for a repeated act can name both acts.
        Dictionary<short, NewSaveableBoardAct> previousPlayerObjectToActs = new Dictionary<short, NewSaveableBoardAct>();

        foreach (NewSaveableBoardAct saveableAct in saveableActs)
        {
            if (saveableAct == null)
            {
                Debug.LogWarning("CalculationPhase: NULL act found!");
                continue;
            }

            string actLog = string.Format("( id: {0}, type: {1})", saveableAct.uniqueIndex, saveableAct.GetType().ToString());
            BoardObject boardObject = SingleSceneSingleton<BoardManager>.Instance.MapData.GetBoardObject(saveableAct.uniqueIndex);

            if (boardObject == null)
            {
                if (saveableAct is SaveableSpawnPlayerAct)
                {
                    continue;
                }

                Debug.LogWarning("CalculationPhase: Found act with uniqueIndex of boardobject that (no longer?) exists! " + actLog);
                continue;
            }

            // Acts tied to objects that are not players are never checked for duplicates.
            if (!(boardObject is PlayerObject playerObject))
            {
                continue;
            }

            // Only the first act is stored, so a third act for the same player is again compared
            // with the first.
            if (previousPlayerObjectToActs.ContainsKey(playerObject.uniqueIdentifier))
            {
                NewSaveableBoardAct previousSaveableAct = previousPlayerObjectToActs[playerObject.uniqueIdentifier];
                string previousActLog = string.Format("( id: {0}, type: {1})", previousSaveableAct.uniqueIndex, previousSaveableAct.GetType().ToString());
                Debug.LogWarning("CalculationPhase: Found playerObject that has submitted multiple acts! First act: " + previousActLog + ", second act:" + actLog);
                continue;
            }

            previousPlayerObjectToActs.Add(playerObject.uniqueIdentifier, saveableAct);
        }
    }

    /// <summary>
    /// Counts the HandleResolveData calls within the current priority; CalculatePriorityEvents sets
    /// it to 1, and it is compared with each object's latestIteration.
    /// </summary>
    private int currentIteration = 1;
    /// <summary>
    /// Set when the score manager reports a winner; ExecuteRoutine checks it after each priority.
    /// </summary>
    private bool stopCalculations;
    /// <summary>
    /// The priority being calculated, kept so HandleResolveData can pass it to MidPriority.
    /// </summary>
    private Priority currentPriority;

    /// <summary>
    /// Holds the pairs built for one (first priority, second priority) combination in
    /// HandleResolveData.
    /// </summary>
    private class PriorityCollection
    {
        public PriorityCollection(int priorityOne, int priorityTwo)
        {
            this.priorityOne = priorityOne;
            this.priorityTwo = priorityTwo;
            this.priorityInteractions = new List<PriorityInteractions>();
        }

        public int priorityOne;
        public int priorityTwo;
        public List<PriorityInteractions> priorityInteractions;
    }

    /// <summary>
    /// One resolving object, the tile it was on when pairing started, and the objects of the second
    /// priority found on that tile.
    /// </summary>
    private class PriorityInteractions
    {
        public PriorityInteractions(BoardObject interactor, Tile interactionTile)
        {
            this.interactor = interactor;
            this.interactionTile = interactionTile;
            this.others = new List<BoardObject>();
        }

        public BoardObject interactor;
        public Tile interactionTile;
        public List<BoardObject> others;
    }

    /// <summary>
    /// One interactor together with the category details of the identifier it caused, buffered
    /// until a category closes.
    /// </summary>
    public class InteractorCollectionData
    {
        public InteractorCollectionData(BoardObject interacter, CategoryDetails categoryDetails)
        {
            this.interacter = interacter;
            this.categoryDetails = categoryDetails;
        }

        public BoardObject interacter;
        public CategoryDetails categoryDetails;
    }

    /// <summary>
    /// All results aimed at one target object, grouped by identifier.
    /// </summary>
    public class InteractionCollection
    {
        public InteractionCollection(BoardObject target)
        {
            this.target = target;
            this.interactionData = new List<InteractionIdentifierCollection>();
        }

        public BoardObject target;
        public List<InteractionIdentifierCollection> interactionData;
    }

    /// <summary>
    /// One result identifier for a target, its interaction order, and every object that caused it.
    /// </summary>
    public class InteractionIdentifierCollection : IComparable<InteractionIdentifierCollection>
    {
        public InteractionIdentifierCollection(ActionSettingsIdentifier actionIdentifier, int interactionOrder)
        {
            this.actionIdentifier = actionIdentifier;
            this.interactionOrder = interactionOrder;
            this.interactors = new List<BoardObject>();
        }

        /// <summary>
        /// Compares by interaction order alone, so the identifier does not affect sorting.
        /// </summary>
        public int CompareTo(InteractionIdentifierCollection other)
        {
            return this.interactionOrder.CompareTo(other.interactionOrder);
        }

        public ActionSettingsIdentifier actionIdentifier;
        public int interactionOrder;
        public List<BoardObject> interactors;
    }

    /// <summary>
    /// A batch of interactions of one category type for one target, applied together through
    /// HandleInteraction.
    /// </summary>
    private class InteractionCategory : IComparable<InteractionCategory>
    {
        public InteractionCategory(BoardObject target, CategoryType category, int interactionOrder, List<InteractionData> interactionData)
        {
            this.target = target;
            this.category = category;
            this.interactionOrder = interactionOrder;
            this.interactionData = interactionData;
        }

        /// <summary>
        /// Compares by interaction order alone, so a lower order is applied earlier no matter which
        /// target it belongs to.
        /// </summary>
        public int CompareTo(InteractionCategory other)
        {
            return this.interactionOrder.CompareTo(other.interactionOrder);
        }

        public BoardObject target;
        public CategoryType category;
        public int interactionOrder;
        public List<InteractionData> interactionData;
    }

    /// <summary>
    /// One pair of objects with both directions of results. The filters read it into a local copy,
    /// but the result lists are List objects, so edits made through the copy reach the stored
    /// entry.
    /// </summary>
    private struct BoardObjectInteraction
    {
        public BoardObjectInteraction(BoardObject firstBoardObject, BoardObject secondBoardObject, InteractionResults interactionResults)
        {
            this.firstBoardObject = firstBoardObject;
            this.secondBoardObject = secondBoardObject;
            this.interactionResults = interactionResults;
        }

        public BoardObject firstBoardObject;
        public BoardObject secondBoardObject;
        public InteractionResults interactionResults;
    }
}
