/*
 * Builds a move action for one player that can also lay a mine, either chosen at random for an AI
 * or assembled from the human's drags. For the AI, TryGetAIActSub weights each remaining
 * destination by its distances to other players and by unsafeness, picks one stored path to it,
 * and rolls whether to lay a mine. For the human, SetInitialSelection seeds targetedTiles with the
 * current tile, HandleDrag trims and extends that list as a path whose cost counts jumps double,
 * RespondSelect toggles layingMine, and GetBoardAct turns every entry after the first into the
 * saved act. TilesInRange is a depth-limited flood fill over neighboring tiles that backs the drag
 * targets, the selectable tiles and AllowAction.
 */
using System.Collections.Generic;
using LinqExtensions;
using System;

public class TrapperMoveAction : PlayerAction
{
    /// <summary>
    /// Path built by drags: entry 0 is the player's starting tile, and each later entry is one step
    /// whose jump flag is set when it is not a neighbor of the entry before it.
    /// </summary>
    private List<TileMove> targetedTiles;
    /// <summary>
    /// Reused result list of TilesInRange; it is cleared on every call, so a list returned earlier
    /// changes when the search runs again.
    /// </summary>
    private List<Tile> tilesInRange;

    /// <summary>
    /// Changed only by RespondSelect and Reset; it is copied into the saved act and picks the
    /// action icon.
    /// </summary>
    public bool layingMine;
    /// <summary>
    /// Typed view of the base visualizer, set by InstantiateActionVisualizer; it stays null until
    /// that runs, so SetInitialSelection and the drag and select handlers need that call first.
    /// </summary>
    public MineLayingActionVisualizer actionVisualizer;
    
    public TrapperMoveAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveLayMineAction)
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

        // The act is flagged as priority when the player currently stands on a tile listed as
        // dangerous.
        bool prioritize = dangerousTiles.Contains(currentTile);

        // With no destination left there is no AI act, and the returned AIAct is only a default
        // value.
        if (tilePaths.Count == 0)
        {
            aiAct = new AIAct();
            return false;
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
                // Each other player multiplies in a factor that peaks at 1 when the distance
                // equals maxRange: with maxRange 3, distance 3 gives 1 and distance 5 gives
                // 1/(4+1) = 0.2, so tiles keeping every opponent near maxRange score highest.
                weight *= 1 / ((distance - maxRange) * (distance - maxRange) + 1);
            }

            if (unsafeTiles.TryGetValue(kvp.Key, out double unsafeness))
            {
                // Unsafe tiles lose up to half their weight: unsafeness 0.4 gives a factor of 0.8,
                // and unsafeness 1 gives 0.5.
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
        List<List<Tile>> pathsToTile = tilePaths[targetTile];
        // One of the stored paths to the chosen tile is taken at random.
        List<Tile> randomPath = pathsToTile[BPRandom.Next(pathsToTile.Count)];
        
        List<TileMove> foundMoveTiles = new List<TileMove>();
        
        // The path's first entry is not stored as a move; each step stores its arrival tile and is
        // flagged as a jump when that tile is not a neighbor of the one before it.
        for (int i = 0; i < randomPath.Count - 1; i++)
        {
            Tile from = randomPath[i];
            Tile to = randomPath[i + 1];
            bool jump = !from.neighboringTiles.Contains(to);
            
            foundMoveTiles.Add(new TileMove(to, jump));
        }

        // These distances are measured from the current tile, not from the chosen destination, and
        // only the smallest one is used.
        Dictionary<PlayerObject, int> distances = mapData.GetAverageDistanceToOtherPlayersPerTile(currentTile, playerObject);

        //Find player target with lowest distance
        int lowestDistance = int.MaxValue;

        foreach (int distance in distances.Values)
        {
            if (lowestDistance > distance)
            {
                lowestDistance = distance;
            }
        }

        double mineLayingChance;
        // The chance is the inverse of the nearest distance, so 4 gives 0.25 and 1 gives 1, while
        // 0 or below forces 1; with no other players lowestDistance stays int.MaxValue and the
        // chance is close to zero.
        if (lowestDistance > 0)
        {
            mineLayingChance = 1.0 / lowestDistance;
        }
        else
        {
            mineLayingChance = 1;
        }

        // Without ammo no mine is laid and no random number is drawn.
        bool layMine = playerObject.ammo.GetValue() > 0 ? BPRandom.NextDouble() <= mineLayingChance : false;

        aiAct = new AIAct()
        {
            boardAct = new SaveableTrapperMoveAct(playerObject, layMine, foundMoveTiles),
            prioritize = prioritize
        };
        return true;
    }

    public override Tile GetMainTargetedTile()
    {
        // One entry or fewer means only the start tile is selected, so the main target is where
        // the player already stands.
        if (targetedTiles.Count <= 1)
        {
            return playerObject.currentPosition.GetValue();
        }

        return targetedTiles[targetedTiles.Count - 1].toTile;
    }

    public override void InstantiateActionVisualizer()
    {
        base.InstantiateActionVisualizer();
        // The as-cast yields null if the base visualizer is of another type.
        actionVisualizer = base.actionVisualizer as MineLayingActionVisualizer;
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        List<Tile> respondingTiles = base.GetSelectRespondingTiles(mapData);
        
        // The current tile is offered as a mine target only with ammo and only when no board
        // object other than this player with blockingHeight 0 or more is on it.
        if (playerObject.ammo.GetValue() > 0)
        {
            var currentTile = playerObject.currentPosition.GetValue();
            if (!currentTile.boardObjects.Exists((BoardObject bo) =>
                    bo.blockingHeight.GetValue() >= 0 && bo != playerObject))
            {
                respondingTiles.Add(currentTile);
            }            
        }
        
        return respondingTiles;
    }

    public override List<Tile> GetDragRespondingTiles(MapData mapData)
    {
        // A player that cannot move gets no drag targets at all.
        if (!playerObject.canMove.GetValue())
        {
            return new List<Tile>();
        }

        List<Tile> respondingTiles = TilesInRange(mapData);

        return respondingTiles;
    }

    /// <summary>
    /// Stack entry for the range search; fromDepth is the depth of the tile it was reached from,
    /// and the sort orders entries by depth.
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
    /// Pops the entry at the end of tileDepths; the sort after each expansion keeps the lowest
    /// depths last, so tiles come out in order of step count, like a breadth-first search. Example
    /// with movement 2: the start is depth 0, its open neighbors are depth 1, their new neighbors
    /// are depth 2, and depth-2 tiles are listed but not expanded.
    /// </summary>
    private List<Tile> TilesInRange(MapData mapData)
    {
        tilesInRange.Clear();

        // Local visited set: a tile marked here is not queued again, and blocking neighbors are
        // marked but neither queued nor returned.
        List<Tile> tileInRange = new List<Tile>();

        List<TileDepth> tileDepths = new List<TileDepth>();

        tileDepths.Add(new TileDepth(playerObject.currentPosition.GetValue(), 0, -1));

        int movement = playerObject.movement.GetValue();

        int moveableHeight = playerObject.moveableHeight.GetValue();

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
    /// Recursive quicksort over the inclusive range low..high; ranges of zero or one entry return
    /// at once.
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
        // The pivot and the compared elements both use depth, so lower depths end up last.
        float pivot = input[high].depth;
        int i = (low - 1);
        // Entries with depth at or above the pivot are swapped to the front, then the pivot is
        // placed right after them at index i + 1, which is returned.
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
    
    /// <summary>
    /// Trims the path according to where the drag started and ended, then extends it from the
    /// latest entry that can still reach toTile within movement.
    /// </summary>
    private void HandleDrag(Tile fromTile, Tile toTile)
    {
        var targetedIndex = targetedTiles.FindIndex((TileMove i) => i.toTile == fromTile);
        var newIndex = targetedTiles.FindIndex((TileMove i) => i.toTile == toTile);

        // Dragging from a tile on the path: dropping onto an earlier entry cuts the path after
        // that entry, otherwise it is cut after the dragged-from tile, or back to the start when
        // the drag began at entry 0; a drag from a tile off the path trims nothing.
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

        // Each entry from the last back to the start is tried as the point to continue from; the
        // first that fits wins and the method returns, and if none fits the path stays as trimmed.
        for (int i = targetedTiles.Count - 1; i >= 0; i--)
        {
            PathCalculator path = new PathCalculator();
            
            NodeInfo pathInfo = path.GetPath(targetedTiles[i].toTile, toTile, playerObject.moveableHeight.GetValue(), false);
            
            int offset = 0;

            // offset is the cost of entries 1..i, with a jump costing 2 and a step 1: for [start,
            // A, B reached by jump] and i = 2 it is 1 + 2 = 3, so with movement 5 the new path
            // from B may be at most 2 long.
            for (int j = i; j > 0; j--)
            {
                offset += targetedTiles[j].jump ? 2 : 1;
            }

            if (pathInfo != null && pathInfo.length + offset <= playerObject.movement.GetValue())
            {
                List<Node> list = new List<Node>();
        
                // Following previousNode from the end collects the path from toTile back toward
                // the tile the search began from.
                while (pathInfo != null)
                {
                    list.Add(pathInfo.node);
                    pathInfo = pathInfo.previousNode;
                }

                bool overlap = false;
                                    
                // A new path that touches any entry before i would cross the existing path, so
                // this entry is skipped and an earlier one is tried.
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

                // Entry i and everything after it are unselected and dropped, then the list is
                // appended in reverse so the path runs toward toTile.
                while (i < targetedTiles.Count)
                {
                    actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
                
                for (int j = list.Count - 1; j >= 0; j--)
                {
                    Tile t = list[j] as Tile;

                    bool jump;

                    // Each appended tile is a jump when it is not a neighbor of the last entry;
                    // when the list was emptied (i = 0) the first one cannot be a jump.
                    if (targetedTiles.Count > 0)
                    {
                        jump = !targetedTiles[targetedTiles.Count - 1].toTile.neighboringTiles.Contains(t);
                    }
                    else
                    {
                        jump = false;
                    }
                    
                    targetedTiles.Add(new TileMove(t, jump));
                    actionVisualizer.SelectTile(t, true);
                }

                return;
            }
        }
    }

    public override void RespondSelect(Tile tile)
    {
        // Each select toggles mine laying and the mark on the given tile; the tile itself is not
        // stored, since the saved act carries only the flag.
        if (layingMine)
        {
            layingMine = false;
            actionVisualizer.UnSelectMineLayTile(tile);
        }else
        {
            layingMine = true;
            actionVisualizer.SelectMineLayTile(tile);
        }
    }

    public override void Reset()
    {
        // Only the mine flag is cleared; targetedTiles is rebuilt by SetInitialSelection.
        layingMine = false;
    }

    public override void SetInitialSelection()
    {
        // Resets the path to just the current tile, then gives the visualizer a fresh range search
        // and the mine targets from GetSelectRespondingTiles.
        Tile currentTile = playerObject.currentPosition.GetValue();
        this.targetedTiles.Clear();
        this.targetedTiles.Add(new TileMove(currentTile, false));

        actionVisualizer.SetSelectableTiles(mapData, TilesInRange(mapData));
        actionVisualizer.SelectTile(currentTile, false);
        actionVisualizer.SetMineLayingTiles(GetSelectRespondingTiles(mapData));
    }

    public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
    {
        return TilesInRange(mapData);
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

    public override NewSaveableBoardAct GetBoardAct()
    {
        // Without a step beyond the start there is nothing to save.
        if (targetedTiles.Count <= 1)
        {
            return null;
        }

        List<TileMove> moveTiles = new List<TileMove>();

        // Entry 0 is the start tile, so only the steps go into the act.
        for (int i = 1; i < targetedTiles.Count; i++)
        {
            moveTiles.Add(targetedTiles[i]);
        }

        return new SaveableTrapperMoveAct(playerObject, layingMine, moveTiles);
    }

    public override bool AllowSubmit()
    {
        // At least one step beyond the start is required, so a mine toggle alone cannot be
        // submitted.
        if (targetedTiles.Count < 2)
        {
            return false;
        }
        
        return true;
    }

    public override bool KeepFocus()
    {
        return true;
    }

    public override ActionIconType GetActionIconType()
    {
        if (!layingMine)
        {
            return ActionIconType.Move;
        }
        else
        {
            return ActionIconType.Mine;
        }
    }
}
