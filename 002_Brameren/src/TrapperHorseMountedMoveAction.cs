/*
 * Lets a mounted trapper plan a move that can hop over obstacles and optionally lay a mine, both
 * for a human player and for the AI. It keeps the same targetedTiles path scheme as the standard
 * move action. Its flood fill can land beyond blocked obstacle tiles, its AI path lookup and drag
 * routing pass true to the path searches, and steps onto a non-neighbor tile are marked as jumps
 * that cost two movement. Mine laying is a toggle held in layingMine, switched by RespondSelect
 * and cleared by Reset, and both GetBoardAct and the AI pack it into a SaveableTrapperMoveAct. The
 * typed actionVisualizer field is set only in InstantiateActionVisualizer, which has to run before
 * any method that draws through it.
 */
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;

/// <summary>
/// Move action, for move lay mine action.
/// </summary>
public class TrapperHorseMountedMoveAction : PlayerAction
{
    /// <summary>
    /// List of currently targeted tiles.
    /// </summary>
    private List<TileMove> targetedTiles;

    public TrapperHorseMountedMoveAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveLayMineAction)
    {
        targetedTiles = new List<TileMove>();
        tilesInRange = new List<Tile>();
    }

    #region AI
    /// <summary>
    /// Scores destinations as the standard move does, but takes a stored path instead of searching
    /// again, flags jump steps, and rolls whether to lay a mine.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        Tile current = playerObject.currentPosition.GetValue();

        Dictionary<Tile, List<List<Tile>>> pathsPerDestination = GetTilePaths(
            current,
            playerObject.moveableHeight.GetValue(),
            true,
            playerObject.movement.GetValue());

        List<Tile> dangerousTiles = mapData.GetDangerousTiles(playerObject);
        FilterTilePaths(pathsPerDestination, dangerousTiles);
        // Standing on a dangerous tile marks the act for priority.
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
                // Per other player, the factor is 1/((d - maxRange)^2 + 1), so with maxRange 3 a
                // distance of 4 gives 1/2.
                weight *= 1 / ((averageDistance - maxRange) * (averageDistance - maxRange) + 1);
            }

            if (unsafeTiles.TryGetValue(destination.Key, out double unsafeScore))
            {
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

        // One of the stored paths to the chosen destination is picked at random.
        List<List<Tile>> possiblePaths = pathsPerDestination[target];
        List<Tile> path = possiblePaths[BPRandom.Next(possiblePaths.Count)];

        List<TileMove> saveablePath = new List<TileMove>();
        for (int i = 0; i < path.Count - 1; i++)
        {
            Tile from = path[i];
            Tile to = path[i + 1];

            // A step to a tile that is not a neighbor of the previous one is recorded as a jump.
            bool jump = !from.neighboringTiles.Contains(to);

            saveablePath.Add(new TileMove(to, jump));
        }

        // The closest other player, by average distance from the current tile, sets the mine
        // chance.
        Dictionary<PlayerObject, int> distancePerPlayer = mapData.GetAverageDistanceToOtherPlayersPerTile(
            current,
            playerObject);
        int closestPlayerDistance = int.MaxValue;
        foreach (int distance in distancePerPlayer.Values)
        {
            if (closestPlayerDistance > distance)
            {
                closestPlayerDistance = distance;
            }
        }

        double mineLayingChance;
        // The chance is 1/distance, so a closest player 4 tiles away gives 0.25. A distance of 0
        // or less sets it to 1, and with no other players the int.MaxValue start leaves it almost
        // zero.
        if (closestPlayerDistance > 0)
        {
            mineLayingChance = 1d / closestPlayerDistance;
        }
        else
        {
            mineLayingChance = 1;
        }
        // The mine is laid when the NextDouble roll falls at or below the chance.
        bool layingMine = BPRandom.NextDouble() <= mineLayingChance;

        aiAct = new AIAct()
        {
            boardAct = new SaveableTrapperMoveAct(playerObject, layingMine, saveablePath),
            prioritize = shouldPrioritize
        };
        return true;
    }
    #endregion

    public override Tile GetMainTargetedTile()
    {
        if (targetedTiles.Count <= 1)
        {
            return playerObject.currentPosition.GetValue();
        }
        return targetedTiles[targetedTiles.Count - 1].toTile;
    }

    /// <summary>
    /// actionVisualizer here is this class's own field, which hides the base one. The as cast
    /// leaves it null if the base visualizer is not a MineLayingActionVisualizer.
    /// </summary>
    public override void InstantiateActionVisualizer()
    {
        base.InstantiateActionVisualizer();

        actionVisualizer = base.actionVisualizer as MineLayingActionVisualizer;
    }

    /// <summary>
    /// Adds the player's own tile as selectable only when ammo remains and no other board object
    /// with a blocking height of 0 or more shares it.
    /// </summary>
    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        List<Tile> tilesOutsideRange = base.GetSelectRespondingTiles(mapData);

        if (playerObject.ammo.GetValue() > 0)
        {
            Tile currentTile = playerObject.currentPosition.GetValue();

            if (!currentTile.boardObjects.Exists((BoardObject bo) => bo.blockingHeight.GetValue() >= 0 && bo != playerObject))
            {
                tilesOutsideRange.Add(currentTile);
            }
        }

        return tilesOutsideRange;
    }

    public override List<Tile> GetDragRespondingTiles(MapData mapData)
    {
        // A player who cannot move gets no drag targets.
        if(!playerObject.canMove.GetValue())
        {
            return new List<Tile>();
        }

        List<Tile> tilesInRange = TilesInRange(mapData);

        return tilesInRange;
    }

    /// <summary>
    /// List of tiles that are within movement range.
    /// </summary>
    private List<Tile> tilesInRange;

    /// <summary>
    /// A flood fill like the standard move's, except that a blocked neighbor can be jumped. The
    /// tiles beyond it, straight ahead and one rotation to either side, are queued at two more than
    /// the current depth.
    /// </summary>
    private List<Tile> TilesInRange(MapData mapData)
    {
        tilesInRange.Clear();

        List<Tile> visitedTiles = new List<Tile>();
        List<TileDepth> tilesToVisit = new List<TileDepth>();

        tilesToVisit.Add(new TileDepth(playerObject.currentPosition.GetValue(), 0, -1));

        int movement = playerObject.movement.GetValue();
        int height = playerObject.moveableHeight.GetValue();

        while (tilesToVisit.Count != 0)
        {
            TileDepth tile = tilesToVisit[tilesToVisit.Count - 1];
            tilesToVisit.RemoveAt(tilesToVisit.Count - 1);
            tilesInRange.Add(tile.tile);

            if (tile.depth < movement)
            {
                foreach (Tile t in tile.tile.neighboringTiles)
                {
                    if (visitedTiles.Contains(t))
                    {
                        continue;
                    }

                    visitedTiles.Add(t);
                    if (t.IsBlocking(height))
                    {
                        // A jump costs two, so at least two movement must remain. With movement 3,
                        // a jump works from depth 1 but not from depth 2.
                        if (tile.depth + 1 >= movement)
                        {
                            continue;
                        }
                        // Only a blocked tile holding an ObstacleObject or ResolveObject can be
                        // jumped over; other blocking tiles just stop the fill there.
                        if (!t.boardObjects.AnySafe(i => i is ObstacleObject || i is ResolveObject))
                        {
                            continue;
                        }

                        // dir points from the current tile to the blocked neighbor, and the
                        // landing candidates are looked up from that neighbor.
                        tile.tile.TryGetTileDirectionStraight(t, out TileDirection dir);

                        TileDirection tdCounterClockWise = dir.RotateLeft();
                        TileDirection tdClockwise = dir.RotateRight();

                        if (t.TryGetTileFromDirection(dir, out Tile t2, false))
                        {
                            if (!t2.IsBlocking(height))
                            {
                                tilesToVisit.Add(new TileDepth(t2, tile.depth + 2, tile.depth));
                            }
                        }
                        if (t.TryGetTileFromDirection(tdCounterClockWise, out t2, false))
                        {
                            if (!t2.IsBlocking(height))
                            {
                                tilesToVisit.Add(new TileDepth(t2, tile.depth + 2, tile.depth));
                            }
                        }
                        if (t.TryGetTileFromDirection(tdClockwise, out t2, false))
                        {
                            if (!t2.IsBlocking(height))
                            {
                                tilesToVisit.Add(new TileDepth(t2, tile.depth + 2, tile.depth));
                            }
                        }
                    }
                    else
                    {
                        tilesToVisit.Add(new TileDepth(t, tile.depth + 1, tile.depth));
                    }
                }
                // Sorting by descending depth keeps the shallowest pending tile at the end, so it
                // is expanded next even while jump entries two levels deeper wait in the list.
                QuickSort(tilesToVisit, 0, tilesToVisit.Count - 1);
            }
        }

        return tilesInRange;
    }

    /// <summary>
    /// Reachable tiles here include jump landings and are not filtered for danger.
    /// </summary>
    public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
    {
        return TilesInRange(mapData);
    }

    /// <summary>
    /// A player whose relationship identifier is HorseMounted gets no unsafe tiles from this
    /// action; for anyone else, the whole movement range counts.
    /// </summary>
    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
    {
        if(playerObject.relationshipIdentifier.GetValue() == ActionResultsIdentifier.HorseMounted)
        {
            return new List<Tile>();
        }

        return TilesInRange(mapData);
    }

    #region Quicksort
    /// <summary>
    /// The same descending-depth quicksort as in the standard move action.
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
    /// Keeps extra visual effects locked while HandleDrag selects and unselects tiles.
    /// </summary>
    public override void RespondDrag(Tile fromTile, Tile toTile)
    {
        actionVisualizer.LockExtraEffectUpdating();
        HandleDrag(fromTile, toTile);
        actionVisualizer.UnlockExtraEffectUpdating();
    }

    /// <summary>
    /// Uses the same trim-then-reroute scheme as the standard move, with a budget that counts jumps
    /// as two.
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

            NodeInfo selectPath = pathCalculator.GetPath(targetedTiles[i].toTile, toTile, playerObject.moveableHeight.GetValue(), true);

            // jumpCost is the movement already spent on entries 1 to i; entry 0, the start tile,
            // is free. With entry 1 a step and entry 2 a jump, i = 2 costs 3, so under movement 4
            // a route of length 1 still fits.
            int jumpCost = 0;
            for (int j = i; j > 0; j--)
            {
                jumpCost += targetedTiles[j].jump ? 2 : 1;
            }

            if (selectPath != null && selectPath.length + jumpCost <= playerObject.movement.GetValue())
            {
                List<Node> nodePath = new List<Node>();
                while (selectPath != null)
                {
                    nodePath.Add(selectPath.node);
                    selectPath = selectPath.previousNode;
                }

                //Check for intersections, and if they exist, try the next possible path
                bool intersects = false;
                for (int j = 0; j < i; j++)
                {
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

                    bool jump;
                    // Each appended tile is a jump when it is not a neighbor of the entry before
                    // it; the first tile added to an empty list is never a jump.
                    if((targetedTiles.Count > 0))
                    {
                        jump = !targetedTiles[targetedTiles.Count - 1].toTile.neighboringTiles.Contains(tile);
                    }
                    else
                    {
                        jump = false;
                    }

                    targetedTiles.Add(new TileMove(tile, jump));
                    actionVisualizer.SelectTile(tile, true);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Flips mine laying on or off and updates the mine marker on the selected tile.
    /// </summary>
    public override void RespondSelect(Tile tile)
    {
        if(layingMine)
        {
            layingMine = false;
            actionVisualizer.UnSelectMineLayTile(tile);
        }
        else
        {
            layingMine = true;
            actionVisualizer.SelectMineLayTile(tile);
        }
    }

    /// <summary>
    /// Only the mine toggle is cleared here; the path is cleared by SetInitialSelection.
    /// </summary>
    public override void Reset()
    {
        layingMine = false;
    }

    /// <summary>
    /// Whether the planned move also lays a mine; GetBoardAct and GetActionIconType read it.
    /// </summary>
    public bool layingMine;

    /// <summary>
    /// Hides the base class field of the same name, so calls in this class go through this typed
    /// reference.
    /// </summary>
    public MineLayingActionVisualizer actionVisualizer;

    /// <summary>
    /// Unlike the standard move, this recomputes the range, and it passes the shared tilesInRange
    /// list itself rather than a copy.
    /// </summary>
    public override void SetInitialSelection()
    {
        Tile current = playerObject.currentPosition.GetValue();

        targetedTiles.Clear();
        targetedTiles.Add(new TileMove(current, false));

        actionVisualizer.SetSelectableTiles(mapData, TilesInRange(mapData));

        actionVisualizer.SelectTile(current, false);

        actionVisualizer.SetMineLayingTiles(GetSelectRespondingTiles(mapData));
    }

    /// <summary>
    /// A single reachable tile is just the start tile, so there is nowhere to move.
    /// </summary>
    public override bool AllowAction()
    {
        if (!playerObject.canMove.GetValue())
        {
            return false;
        }

        List<Tile> movementTiles = TilesInRange(mapData);
        if (movementTiles.Count == 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Skips the start tile and carries the mine toggle into the act; returns null when no step was
    /// planned.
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
        return new SaveableTrapperMoveAct(playerObject, layingMine, path);
    }

    public override bool AllowSubmit()
    {
        if (targetedTiles.Count < 2)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unlike the standard move, focus is kept even when the path holds only the start tile.
    /// </summary>
    public override bool KeepFocus()
    {
        return true;
    }

    /// <summary>
    /// The icon switches to the mine icon while mine laying is toggled on.
    /// </summary>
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

    /// <summary>
    /// depth counts the movement spent from the start tile, with each jump adding two.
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
