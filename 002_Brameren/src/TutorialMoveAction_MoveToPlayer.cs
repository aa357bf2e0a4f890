/*
 * Drives a move action for a tutorial: the AI version heads for the human-controlled player, and
 * the human version builds a step path by dragging, checked against the current tutorial step on
 * submit. TryGetAIActSub keeps only destinations whose path to the human player is shortest,
 * weights them by distance to other players and by unsafeness, picks one at random and asks
 * PathCalculator for a fresh path to it. For the human, SetInitialSelection seeds targetedTiles
 * with the current tile, HandleDrag trims and extends it counting every step as 1, and GetBoardAct
 * saves every entry after the first. TilesInRange is a depth-limited flood fill whose shared
 * result list SetInitialSelection copies rather than recomputes.
 */
using System.Collections.Generic;
using LinqExtensions;
using System;

public class TutorialMoveAction_MoveToPlayer : PlayerAction
{
    /// <summary>
    /// Drag-built path: entry 0 is the starting tile and every later entry is a step, always stored
    /// with jump false.
    /// </summary>
    private List<TileMove> targetedTiles;
    /// <summary>
    /// Shared result of TilesInRange, cleared on each search; SetInitialSelection copies whatever
    /// the last search left here, so a search must run before it or the selectable set is empty.
    /// </summary>
    private List<Tile> tilesInRange;

    public TutorialMoveAction_MoveToPlayer(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveAction)
    {
        this.targetedTiles = new List<TileMove>();
        this.tilesInRange = new List<Tile>();
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        Tile currentTile = playerObject.currentPosition.GetValue();
        Dictionary<Tile, List<List<Tile>>> tilePaths = GetTilePaths(currentTile, playerObject.moveableHeight.GetValue(), false, playerObject.movement.GetValue());
        
        List<Tile> dangerousTiles = mapData.GetDangerousTiles(playerObject);

        FilterTilePaths(tilePaths, dangerousTiles);

        // Without a human player no nearest-path filter is applied, and the AI picks among all
        // remaining destinations.
        PlayerObject humanPlayerObject = mapData.playerObjects.FindSafe(i => !i.playerData.aiControlled);

        if (humanPlayerObject != null)
        {
            FilterClosestPathsToTarget(tilePaths, humanPlayerObject);
        }
        
        Dictionary<Tile, double> unsafeTiles = mapData.GetUnsafeTiles(playerObject);
            
        WeightedDoubleRandomizer<Tile> tileRandomizer = new WeightedDoubleRandomizer<Tile>();
        Dictionary<Tile, Dictionary<PlayerObject, int>> distanceDictionary = mapData.GetAverageDistanceToOtherPlayersPerTile(tilePaths.Keys.ToListSafe(), playerObject);
        
        double maxRange = playerObject.maxRange.GetValue();

        foreach (KeyValuePair<Tile, Dictionary<PlayerObject, int>> kvp in distanceDictionary)
        {
            double weight = 1;

            foreach (double distance in kvp.Value.Values)
            {
                // The factor for each other player peaks at 1 when the distance equals maxRange:
                // maxRange 2 with distance 4 gives 1/(4+1) = 0.2.
                weight *= 1 / ((distance - maxRange) * (distance - maxRange) + 1);
            }

            if (unsafeTiles.TryGetValue(kvp.Key, out double unsafeness))
            {
                // An unsafeness u scales the weight by 1 - u/2, so 0.6 gives 0.7.
                weight *= 1 - (unsafeness * 0.5);    
            }

            tileRandomizer.AddElement(kvp.Key, weight);
        }

        if (tileRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }

        Tile targetTile = tileRandomizer.GetRandomElement(true);
        
        PathCalculator path = new PathCalculator();

        // The stored paths to the chosen tile are not used; a new path is computed, and finding
        // none means no act.
        if (!path.TryGetPathInList(currentTile, targetTile, playerObject.moveableHeight.GetValue(), false, out List<NodeInfo> tempTileResults))
        {
            aiAct = new AIAct();
            return false;
        }
        
        List<TileMove> foundMoveTiles = new List<TileMove>();
        
        // Entry 0 of the result is skipped, and each later node becomes a non-jump move.
        for (int i = 0; i < tempTileResults.Count - 1; i++)
        {
            foundMoveTiles.Add(new TileMove(tempTileResults[i + 1].node as Tile, false));
        }

        aiAct = new AIAct()
        {
            boardAct = new SaveableMoveAct(playerObject, foundMoveTiles),
            prioritize = false
        };
        return true;
    }

    /// <summary>
    /// Removes from paths every destination whose path length to the given player's tile is longer
    /// than the shortest one; ties are kept, so lengths 3, 3 and 5 leave both 3s. Destinations with
    /// no path to that tile stay in place. Here playerObject is the parameter, the target player,
    /// not this action's own player.
    /// </summary>
    private void FilterClosestPathsToTarget(Dictionary<Tile, List<List<Tile>>> paths, PlayerObject playerObject)
    {
        Tile playerTile = playerObject.currentPosition.GetValue();
        int height = playerObject.blockingHeight.GetValue() + 1;
        PathCalculator path = new PathCalculator();

        int lowestDistance = int.MaxValue;

        List<TileDistance> tileDistances = new List<TileDistance>();

        foreach (Tile tile in paths.Keys)
        {
            NodeInfo nodeInfo = path.GetPath(tile, playerTile, height, false);

            if (nodeInfo == null)
            {
                continue;
            }

            if (nodeInfo.length < lowestDistance)
            {
                lowestDistance = nodeInfo.length;
            }

            tileDistances.Add(new TileDistance()
            {
                tile = tile,
                distance = nodeInfo.length
            });
        }

        foreach (TileDistance tileDistance in tileDistances)
        {
            if (tileDistance.distance != lowestDistance)
            {
                paths.Remove(tileDistance.tile);
            }
        }
    }

    public override Tile GetMainTargetedTile()
    {
        // Only the start tile selected means the target is the player's own tile.
        if (targetedTiles.Count <= 1)
        {
            return playerObject.currentPosition.GetValue();
        }

        return targetedTiles[targetedTiles.Count - 1].toTile;
    }

    public override List<Tile> GetDragRespondingTiles(MapData mapData)
    {
        return TilesInRange(mapData);
    }

    public override bool AllowSubmit()
    {
        if(targetedTiles.Count < 2)
        {
            return false;
        }
        
        // When the current tutorial step names this player by nickname, the step's tile must
        // appear somewhere in the path; otherwise any path with at least one step is accepted.
        if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMoveActionData(out MoveActionData moveActionData) && moveActionData.nickName == playerObject.playerData.nickName)
        {
            Tile moveTile = mapData.GetTile(moveActionData.tileLocation);

            if(!targetedTiles.AnySafe(i => i.toTile == moveTile))
            {
                return false;
            }
        }

        return true;
    }

    public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
    {
        return TilesInRange(mapData);
    }

    /// <summary>
    /// Stack entry of the range search; the sort keys on depth, and fromDepth is only stored.
    /// </summary>
    private struct TileDepth
    {
        public int fromDepth;
        public int depth;
        public Tile tile;

        public TileDepth(Tile tile, int depth, int fromDepth)
        {
            this.tile = tile;
            this.depth = depth;
            this.fromDepth = fromDepth;
        }
    }

    /// <summary>
    /// Pairs a candidate destination with its path length to the target player.
    /// </summary>
    private struct TileDistance
    {
        public Tile tile;
        public int distance;
    }

    private List<Tile> TilesInRange(MapData mapData)
    {
        tilesInRange.Clear();

        List<Tile> tileInRange = new List<Tile>();
        List<TileDepth> tileDepths = new List<TileDepth>();

        Tile currentTile = playerObject.currentPosition.GetValue();

        // The start tile is marked visited up front, so no neighbor queues it again.
        tileInRange.Add(currentTile);
        tileDepths.Add(new TileDepth(currentTile, 0, -1));

        int movement = playerObject.movement.GetValue();
        int moveableHeight = playerObject.moveableHeight.GetValue();

        // The sort keeps the lowest depth at the end, where it is popped first, so tiles come out
        // in order of step count; tiles at depth equal to movement are listed but not expanded,
        // and blocking neighbors are marked but neither expanded nor listed.
        while (tileDepths.Count != 0)
        {
            TileDepth selectedTile = tileDepths[tileDepths.Count - 1];
            tileDepths.RemoveAt(tileDepths.Count - 1);

            tilesInRange.Add(selectedTile.tile);

            if (selectedTile.depth < movement)
            {
                foreach (Tile neighborTile in selectedTile.tile.neighboringTiles)
                {
                    if (!tileInRange.Contains(neighborTile))
                    {
                        tileInRange.Add(neighborTile);

                        if (!neighborTile.IsBlocking(moveableHeight))
                        {
                            tileDepths.Add(new TileDepth(neighborTile, selectedTile.depth + 1, selectedTile.depth));
                        }
                    }
                }

                QuickSort(tileDepths, 0, tileDepths.Count - 1);
            }
        }
        
        return tilesInRange;
    }

    /// <summary>
    /// Recursive quicksort of the inclusive range low..high; ranges of fewer than two entries are
    /// left as they are.
    /// </summary>
    private static void QuickSort(List<TileDepth> input, int low, int high)
    {
        int pi = 0;
        if (low < high)
        {
            pi = Partition(input, low, high);
            QuickSort(input, low, pi - 1);
            QuickSort(input, pi + 1, high);
        }
    }

    private static int Partition(List<TileDepth> input, int low, int high)
    {
        // Pivot and entries compare by depth with >=, so the order is descending and the lowest
        // depths end up last, where the range search pops.
        float pivot = input[high].depth;
        int i = (low - 1);
        for (int j = low; j < high; j++)
        {
            if (input[j].depth >= pivot)
            {
                i++;
                Swap(input, i, j);
            }
        }

        Swap(input, i + 1, high);
        return i + 1;
    }

    private static void Swap(List<TileDepth> ar, int a, int b)
    {
        TileDepth temp = ar[a];
        ar[a] = ar[b];
        ar[b] = temp;
    }

    public override void RespondDrag(Tile fromTile, Tile toTile)
    {
        actionVisualizer.LockExtraEffectUpdating();
        HandleDrag(fromTile, toTile);
        actionVisualizer.UnlockExtraEffectUpdating();
    }
    
    private void HandleDrag(Tile fromTile, Tile toTile)
    {
        // Trims the path first: dropping onto an earlier entry cuts after that entry, dragging
        // from a later entry cuts after it, and dragging from the start cuts back to the start; a
        // drag from a tile off the path trims nothing.
        var targetedIndex = targetedTiles.FindIndex((TileMove i) => i.toTile == fromTile);
        var newIndex = targetedTiles.FindIndex((TileMove i) => i.toTile == toTile);

        if (targetedIndex >= 0)
        {
            if (newIndex < targetedIndex && newIndex >= 0)
            {
                if (newIndex > 0)
                {
                    while (targetedTiles.Count > newIndex + 1)
                    {
                        actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                    
                }else
                {
                    while (targetedTiles.Count > 1)
                    {
                        actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                }
                
            }else if (targetedIndex > 0)
            {
                while (targetedTiles.Count > targetedIndex + 1)
                {
                    actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
                
            }else
            {
                while (targetedTiles.Count > 1)
                {
                    actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
            }
        }

        // Tries to continue from each entry, latest first; as every step costs 1, the cost so far
        // is just i, so movement 4 and i = 2 allow a new path of at most 2 to toTile. If no entry
        // fits, the path stays as trimmed.
        for (int i = targetedTiles.Count - 1; i >= 0; i--)
        {
            PathCalculator path = new PathCalculator();
            
            NodeInfo pathInfo = path.GetPath(targetedTiles[i].toTile, toTile, playerObject.moveableHeight.GetValue(), false);

            if (pathInfo != null && pathInfo.length + i <= playerObject.movement.GetValue())
            {
                List<Node> list = new List<Node>();
        
                // Following previousNode collects the path from toTile back toward the tile the
                // search began from.
                while (pathInfo != null)
                {
                    list.Add(pathInfo.node);
                    pathInfo = pathInfo.previousNode;
                }

                bool overlap = false;
                                    
                // A path touching any entry before i would cross the existing path, so an earlier
                // entry is tried instead.
                for (int j = 0; j < i; j++)
                {
                    if(list.AnySafe((Node k) => k as Tile == targetedTiles[j].toTile))
                    {
                        overlap = true;
                        break;
                    }
                }

                if (overlap)
                {
                    continue;
                }

                // Entry i and all later entries are unselected and dropped, then the list is
                // appended in reverse so the path runs toward toTile.
                while (i < targetedTiles.Count)
                {
                    actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
                
                for (int j = list.Count - 1; j >= 0; j--)
                {
                    Tile t = list[j] as Tile;
                    targetedTiles.Add(new TileMove(t, false));
                    actionVisualizer.SelectTile(t, true);
                }

                return;
            }
        }
    }

    public override void SetInitialSelection()
    {
        this.targetedTiles.Clear();
        this.targetedTiles.Add(new TileMove(playerObject.currentPosition.GetValue(), false));
        
        // Reuses tilesInRange from the last search instead of running one; the copy keeps the
        // visualizer's list apart from later searches that clear the shared one.
        actionVisualizer.SetSelectableTiles(mapData, new List<Tile>(tilesInRange));
        actionVisualizer.SelectTile(playerObject.currentPosition.GetValue(), false);
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        // Nothing is saved until a step exists; entry 0, the start, is left out of the act.
        if (targetedTiles.Count <= 1)
        {
            return null;
        }

        List<TileMove> moveTiles = new List<TileMove>();

        for (int i = 1; i < targetedTiles.Count; i++)
        {
            moveTiles.Add(targetedTiles[i]);
        }

        return new SaveableMoveAct(playerObject, moveTiles);
    }

    public override bool AllowAction()
    {
        if (!playerObject.canMove.GetValue())
        {
            return false;
        }

        List<Tile> respondingTiles = TilesInRange(mapData);
        
        if (respondingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override bool KeepFocus()
    {
        // Focus is released while only the start tile is selected and kept once a step exists.
        if (targetedTiles.Count == 1)
        {
            return false;
        }

        return true;
    }

    public override ActionIconType GetActionIconType()
    {
        return ActionIconType.Move;
    }
}
