/*
 * Lets a player choose and submit a normal walking route, and lets the AI pick one. The human
 * route lives in targetedTiles, whose first entry is always the player's current tile.
 * SetInitialSelection seeds it, RespondDrag grows or trims it while keeping the step count within
 * the movement stat, and GetBoardAct turns the entries after the first into a SaveableMoveAct.
 * TilesInRange fills the shared tilesInRange field with a depth-ordered flood fill.
 * SetInitialSelection reads that field without refilling it, so a TilesInRange call, through
 * AllowAction or GetDragRespondingTiles, has to come first. The AI weights reachable destinations
 * that are not dangerous and asks PathCalculator for a route to the chosen one.
 */
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;

/// <summary>
/// Move action, for player's normal movement.
/// </summary>
public class StandardMoveAction : PlayerAction
{
    /// <summary>
    /// List of currently targeted tiles.
    /// </summary>
    private List<TileMove> targetedTiles;

    public StandardMoveAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveAction)
    {
        targetedTiles = new List<TileMove>();
        tilesInRange = new List<Tile>();
    }

    #region AI
    /// <summary>
    /// Scores each reachable destination left after the danger filter, picks one by weighted
    /// chance, then builds its route step by step. It returns false with an empty AIAct when
    /// nothing is reachable, no weight was added, or no route is found.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        Tile current = playerObject.currentPosition.GetValue();

        Dictionary<Tile, List<List<Tile>>> pathsPerDestination = GetTilePaths(
            current,
            playerObject.moveableHeight.GetValue(),
            false,
            playerObject.movement.GetValue());

        List<Tile> dangerousTiles = mapData.GetDangerousTiles(playerObject);
        FilterTilePaths(pathsPerDestination, dangerousTiles);
        // Standing on a dangerous tile marks the resulting act as one to prioritize.
        bool shouldPrioritize = dangerousTiles.Contains(current);

        if (pathsPerDestination.Count == 0)
        {
            aiAct = new AIAct();
            return false;
        }

        Dictionary<Tile, double> unsafeTiles = mapData.GetUnsafeTiles(playerObject);

        WeightedDoubleRandomizer<Tile> randomTile = new WeightedDoubleRandomizer<Tile>();

        var averageDistancePerPlayerPerDestination = mapData.GetAverageDistanceToOtherPlayersPerTile(pathsPerDestination.Keys.ToListSafe(), playerObject);

        double maxRange = playerObject.maxRange.GetValue();

        foreach (var destination in averageDistancePerPlayerPerDestination)
        {
            double weight = 1;

            foreach (int averageDistance in destination.Value.Values)
            {
                // Each other player's average distance d scales the weight by 1/((d - maxRange)^2
                // + 1), so distances near maxRange are favored. With maxRange 3, d = 3 keeps the
                // factor at 1, while d = 5 gives 1/5.
                weight *= 1 / ((averageDistance - maxRange) * (averageDistance - maxRange) + 1);
            }

            if (unsafeTiles.TryGetValue(destination.Key, out double unsafeScore))
            {
                // An unsafe score scales the weight by 1 - score/2: a score of 1 halves it, and a
                // score of 0.4 leaves 0.8.
                weight *= 1 - unsafeScore * 0.5;
            }

            randomTile.AddElement(destination.Key, weight);
        }

        if (randomTile.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile target = randomTile.GetRandomElement(true);

        PathCalculator pathCalculator = new PathCalculator();

        // The route is searched again here rather than taken from pathsPerDestination, with the
        // same false flag passed to GetTilePaths above.
        if (!pathCalculator.TryGetPathInList(current,
            target,
            playerObject.moveableHeight.GetValue(),
            false,
            out List<NodeInfo> path))
        {
            aiAct = new AIAct();
            return false;
        }

        List<TileMove> saveablePath = new List<TileMove>();
        // path[0] is the current tile, so only the following nodes become steps, each recorded as
        // a plain move with no jump.
        for (int i = 0; i < path.Count - 1; i++)
        {
            saveablePath.Add(new TileMove(path[i + 1].node as Tile, false));
        }

        aiAct = new AIAct()
        {
            boardAct = new SaveableMoveAct(playerObject, saveablePath),
            prioritize = shouldPrioritize
        };
        return true;
    }
    #endregion

    /// <summary>
    /// Entry 0 of targetedTiles is the start tile, so with no further entries the player's own
    /// position is the target.
    /// </summary>
    public override Tile GetMainTargetedTile()
    {
        if (targetedTiles.Count <= 1)
        {
            return playerObject.currentPosition.GetValue();
        }
        return targetedTiles[targetedTiles.Count - 1].toTile;
    }

    public override List<Tile> GetDragRespondingTiles(MapData mapData)
    {
        // Refills the shared tilesInRange field, which SetInitialSelection later copies.
        return TilesInRange(mapData);
    }

    public override bool AllowSubmit()
    {
        // Submitting needs at least one step past the start tile.
        if (targetedTiles.Count < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Position and stats come from this action's own player, while dangerous tiles are looked up
    /// for the playerObject argument. The result is every destination left after filtering.
    /// </summary>
    public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
    {
        Tile current = this.playerObject.currentPosition.GetValue();
        Dictionary<Tile, List<List<Tile>>> pathsPerDestination = GetTilePaths(current,
            this.playerObject.moveableHeight.GetValue(),
            false,
            this.playerObject.movement.GetValue());

        List<Tile> dangerousTiles = mapData.GetDangerousTiles(playerObject);
        FilterTilePaths(pathsPerDestination, dangerousTiles);

        return pathsPerDestination.Keys.ToListSafe();
    }

    /// <summary>
    /// List of tiles that are within movement range.
    /// </summary>
    private List<Tile> tilesInRange;

    /// <summary>
    /// Writes the start tile, and every tile reachable in at most movement steps through
    /// non-blocking tiles, into the reused tilesInRange list. The list is cleared first and is
    /// itself returned, so a list held by an earlier caller changes too.
    /// </summary>
    private List<Tile> TilesInRange(MapData mapData)
    {
        tilesInRange.Clear();

        List<Tile> visitedTiles = new List<Tile>();
        List<TileDepth> tilesToVisit = new List<TileDepth>();

        Tile current = playerObject.currentPosition.GetValue();
        // Marking the start tile visited keeps its neighbors from queuing it again.
        visitedTiles.Add(current);
        tilesToVisit.Add(new TileDepth(current, 0, -1));

        int movement = playerObject.movement.GetValue();
        int height = playerObject.moveableHeight.GetValue();

        while (tilesToVisit.Count != 0)
        {
            // The list is kept sorted by descending depth, so taking the last entry expands the
            // shallowest pending tile first, as in a breadth-first search.
            TileDepth tile = tilesToVisit[tilesToVisit.Count - 1];
            tilesToVisit.RemoveAt(tilesToVisit.Count - 1);
            tilesInRange.Add(tile.tile);

            // Tiles at a depth equal to movement are in range but are not expanded. With movement
            // 2, a neighbor's neighbor is included, but its own neighbors are not.
            if (tile.depth < movement)
            {
                foreach (Tile t in tile.tile.neighboringTiles)
                {
                    if (visitedTiles.Contains(t))
                    {
                        continue;
                    }

                    // A tile is marked visited before the blocking test, so a blocked tile is
                    // rejected once and never reconsidered from another side.
                    visitedTiles.Add(t);
                    if (t.IsBlocking(height))
                    {
                        continue;
                    }

                    tilesToVisit.Add(new TileDepth(t, tile.depth + 1, tile.depth));
                }
                QuickSort(tilesToVisit, 0, tilesToVisit.Count - 1);
            }
        }

        return tilesInRange;
    }

    #region Quicksort
    /// <summary>
    /// Recursive quicksort that orders entries from low to high inclusive by descending depth.
    /// </summary>
    private static void QuickSort(List<TileDepth> input, int low, int high)
    {
        int partition = 0;
        if (low < high)
        {
            partition = Partition(input, low, high);
            QuickSort(input, low, partition - 1);
            QuickSort(input, partition + 1, high);
        }
    }

    private static int Partition(List<TileDepth> input, int low, int high)
    {
        // The pivot is the last element's depth. Elements at or beyond that value move toward the
        // front.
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
        // Placing the pivot right after the last greater-or-equal entry leaves deeper entries
        // before the returned index and shallower ones after it.
        Swap(input, i + 1, high);
        return (i + 1);
    }

    private static void Swap(List<TileDepth> ar, int a, int b)
    {
        TileDepth temp = ar[a];
        ar[a] = ar[b];
        ar[b] = temp;
    }
    #endregion

    /// <summary>
    /// The visualizer's extra-effect updating stays locked for all the select and unselect calls
    /// HandleDrag makes.
    /// </summary>
    public override void RespondDrag(Tile fromTile, Tile toTile)
    {
        actionVisualizer.LockExtraEffectUpdating();
        HandleDrag(fromTile, toTile);
        actionVisualizer.UnlockExtraEffectUpdating();
    }

    /// <summary>
    /// First trims targetedTiles when the drag starts on the path. It then tries routes to toTile
    /// from the latest path entry back toward the start, and appends the first one that fits the
    /// movement budget and crosses no earlier entry. If none fits, the path stays as trimmed.
    /// </summary>
    private void HandleDrag(Tile fromTile, Tile toTile)
    {
        //Check if the dragged from tile is part of the current path
        int fromTargetedIndex = targetedTiles.FindIndex(i => i.toTile == fromTile);

        //Get targeted tile index to check if the drag is going backwards
        int toTargetedIndex = targetedTiles.FindIndex(i => i.toTile == toTile);

        if (fromTargetedIndex >= 0)
        {
            //  If so, check if dragged backwards
            //  And remove any target tiles that are not on that part of the path
            if (toTargetedIndex < fromTargetedIndex && toTargetedIndex >= 0)
            {
                if (toTargetedIndex > 0)
                {
                    while (targetedTiles.Count > toTargetedIndex + 1)
                    {
                        actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                }
                else
                {
                    while (targetedTiles.Count > 1)
                    {
                        actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                }
            }
            else if (fromTargetedIndex > 0)
            {
                while (targetedTiles.Count > fromTargetedIndex + 1)
                {
                    actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
            }
            else
            {
                while (targetedTiles.Count > 1)
                {
                    actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
            }
        }

        for (int i = targetedTiles.Count - 1; i >= 0; i--)
        {
            PathCalculator pathCalculator = new PathCalculator();

            NodeInfo selectPath = pathCalculator.GetPath(targetedTiles[i].toTile, toTile, playerObject.moveableHeight.GetValue(), false);

            // i also counts the steps already spent, since each entry after the start is one step.
            // With movement 4 and i = 2, a route of length 2 fits but one of length 3 does not. A
            // null result means no route was found.
            if (selectPath != null && selectPath.length + i <= playerObject.movement.GetValue())
            {
                List<Node> nodePath = new List<Node>();
                // previousNode links run backward, so nodePath lists toTile first and the route's
                // origin last.
                while (selectPath != null)
                {
                    nodePath.Add(selectPath.node);
                    selectPath = selectPath.previousNode;
                }

                //Check for intersections, and if they exist, try the next possible path
                bool intersects = false;
                for (int j = 0; j < i; j++)
                {
                    // Only entries before i are compared; entry i is where the new route starts.
                    if (nodePath.AnySafe(k => k as Tile == targetedTiles[j].toTile))
                    {
                        intersects = true;
                        break;
                    }
                }
                if (intersects)
                {
                    continue;
                }

                // Entry i is removed as well, because the chain is re-added in full, from its last
                // previousNode up to toTile.
                while (i < targetedTiles.Count)
                {
                    actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }

                //Set the tiles of the new path
                for (int j = nodePath.Count - 1; j >= 0; j--)
                {
                    Tile tile = nodePath[j] as Tile;

                    targetedTiles.Add(new TileMove(tile, false));
                    actionVisualizer.SelectTile(tile, true);
                }
                // Only the first fitting route is used, which favors extending from the most
                // recent path entry.
                break;
            }
        }
    }

    /// <summary>
    /// Resets the path to just the current tile. It copies tilesInRange as the last TilesInRange
    /// call left it, so that call must come earlier.
    /// </summary>
    public override void SetInitialSelection()
    {
        Tile current = playerObject.currentPosition.GetValue();
        targetedTiles.Clear();
        targetedTiles.Add(new TileMove(current, false));
        actionVisualizer.SetSelectableTiles(mapData, new List<Tile>(tilesInRange));
        actionVisualizer.SelectTile(current, false);
    }

    /// <summary>
    /// Entry 0 is the start tile and is left out; with no steps there is no act, and null is
    /// returned.
    /// </summary>
    public override NewSaveableBoardAct GetBoardAct()
    {
        if (targetedTiles.Count <= 1)
        {
            return null;
        }
        List<TileMove> path = new List<TileMove>();
        for (int i = 1; i < targetedTiles.Count; i++)
        {
            path.Add(targetedTiles[i]);
        }
        return new SaveableMoveAct(playerObject, path);
    }

    /// <summary>
    /// The range check refills tilesInRange as a side effect, which SetInitialSelection relies on.
    /// </summary>
    public override bool AllowAction()
    {
        if (!playerObject.canMove.GetValue())
        {
            return false;
        }
        List<Tile> tiles = TilesInRange(mapData);
        if (tiles.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Focus is released only while the path holds just the start tile.
    /// </summary>
    public override bool KeepFocus()
    {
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

    /// <summary>
    /// Flood-fill queue entry; depth is the number of steps from the start tile.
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
}

/// <summary>
/// Contains information about a move on a tile.
/// </summary>
public struct TileMove
{
    /// <summary>
    /// The tile moved on.
    /// </summary>
    public Tile toTile;
    /// <summary>
    /// If the motion necessitates a jump.
    /// </summary>
    public bool jump;

    public TileMove(Tile toTile, bool jump)
    {
        this.toTile = toTile;
        this.jump = jump;
    }
}
