/*
 * Lets a unit plan a multi-tile move, either by dragging a route across the board or by having the
 * AI choose one. targetedTiles holds the planned route with the unit's own tile at index 0, so
 * SetInitialSelection must seed it before drags are handled. HandleDrag trims and extends the
 * route, and GetBoardAct turns every entry after the first into a SaveableMoveAct. TilesInRange
 * floods outward from the unit to find the tiles within its movement and keeps the result in
 * tilesInRange, which SetInitialSelection reads without recomputing. TryGetAIActSub builds its own
 * move by weighting candidate tiles and walking a path to a randomly picked one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;

public class GhostMoveAction : PlayerAction
{
    /// <summary>
    /// Planned route: index 0 is the unit's starting tile and each later entry is one step, so
    /// Count - 1 is the number of steps chosen.
    /// </summary>
    List<TileMove> targetedTiles;
    /// <summary>
    /// Reused result list of TilesInRange; every call clears and refills this same instance, so a
    /// list returned earlier changes on the next call.
    /// </summary>
    List<Tile> tilesInRange;

    public GhostMoveAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveAction)
    {
        this.targetedTiles = new List<TileMove>();
        this.tilesInRange = new List<Tile>();
    }

    /// <summary>
    /// Returns false with an empty AIAct when no candidate tile is left, when none gets a weight,
    /// or when no path is found. Otherwise the act is a move along the path to a destination drawn
    /// at random by weight.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        Tile currentTile = this.playerObject.currentPosition.GetValue();
        int playerHeight = this.playerObject.moveableHeight.GetValue();
        int playerMovement = this.playerObject.movement.GetValue();

        Dictionary<Tile, List<List<Tile>>> tilePaths = GetTilePaths(currentTile, playerHeight, false, playerMovement);

        List<Tile> dangerousTiles = this.mapData.GetDangerousTiles(this.playerObject);

        FilterTilePaths(tilePaths, dangerousTiles);

        List<Tile> targetableTiles = tilePaths.Keys.ToListSafe();

        // Walks a separate list of the keys, so removing tiles that hold an ObstacleObject doesn't
        // change the dictionary while it is being enumerated.
        for (int i = 0; i < targetableTiles.Count; i++)
        {
            Tile tile = targetableTiles[i];
            if (tile.boardObjects.AnySafe(bo => bo is ObstacleObject))
            {
                tilePaths.Remove(tile);
            }
        }

        // The move is flagged as a priority when the unit's current tile is among the dangerous
        // ones.
        bool prioritizeMove = dangerousTiles.Contains(currentTile);

        if (tilePaths.Count == 0)
        {
            aiAct = new AIAct();
            return false;
        }

        Dictionary<Tile, double> unsafeTiles = this.mapData.GetUnsafeTiles(this.playerObject);

        WeightedDoubleRandomizer<Tile> tileRandomizer = new WeightedDoubleRandomizer<Tile>();

        Dictionary<Tile, Dictionary<PlayerObject, int>> tilePlayerDistances = this.mapData.GetAverageDistanceToOtherPlayersPerTile(tilePaths.Keys.ToListSafe(), this.playerObject);

        double maxRange = this.playerObject.maxRange.GetValue();

        // Each tile starts at weight 1 and is multiplied by 1/((d - maxRange)^2 + 1) for each
        // other player's distance d, so tiles that put players exactly at maxRange score highest:
        // with maxRange 3, d = 3 gives 1, and d = 5 or d = 1 gives 1/5.
        foreach (KeyValuePair<Tile, Dictionary<PlayerObject, int>> tileDistances in tilePlayerDistances)
        {
            double weight = 1;
            foreach (double distance in tileDistances.Value.Values)
            {
                weight *= (1 / ((distance - maxRange) * (distance - maxRange) + 1));
            }
            // Unsafe tiles are scaled by 1 - factor/2; for example, a factor of 0.4 multiplies the
            // weight by 0.8.
            if (unsafeTiles.TryGetValue(tileDistances.Key, out double tileUnsafeFactor))
            {
                weight *= (1 - (tileUnsafeFactor * 0.5));
            }
            tileRandomizer.AddElement(tileDistances.Key, weight);
        }

        if (tileRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }

        Tile walkToTile = tileRandomizer.GetRandomElement(true);

        PathCalculator pathCalculator = new PathCalculator();
        if (!pathCalculator.TryGetPathInList(currentTile, walkToTile, playerHeight, false, out var path))
        {
            aiAct = new AIAct();
            return false;
        }

        // path[0] is not turned into a move; each later node becomes one TileMove, so a path of 4
        // nodes yields 3 moves.
        List<TileMove> moves = new List<TileMove>();
        for (int i = 0; i < path.Count - 1; i++)
        {
            moves.Add(new TileMove(path[i + 1].node as Tile, false));
        }

        aiAct = new AIAct()
        {
            boardAct = new SaveableMoveAct(this.playerObject, moves),
            prioritize = prioritizeMove
        };
        return true;
    }

    /// <summary>
    /// While the route holds only its start entry, the unit's own tile is returned; otherwise the
    /// route's last tile is returned.
    /// </summary>
    public override Tile GetMainTargetedTile()
    {
        if (this.targetedTiles.Count <= 1)
        {
            return this.playerObject.currentPosition.GetValue();
        }
        return this.targetedTiles[this.targetedTiles.Count - 1].toTile;
    }

    public override List<Tile> GetDragRespondingTiles(MapData mapData)
    {
        return this.TilesInRange(mapData);
    }

    /// <summary>
    /// Submitting needs at least one step beyond the start entry at index 0.
    /// </summary>
    public override bool AllowSubmit()
    {
        if (this.targetedTiles.Count < 2)
        {
            return false;
        }
        return true;
    }

    public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
    {
        return this.TilesInRange(mapData);
    }

    /// <summary>
    /// Flood from the current tile up to movement steps, nearest first, skipping tiles that block at
    /// the unit's moveable height. Each tile is visited once, on the first path found to it, which
    /// is why the stack is re-sorted after every expansion.
    /// </summary>
    private List<Tile> TilesInRange(MapData mapData)
    {
        this.tilesInRange.Clear();
        List<Tile> analysedTiles = new List<Tile>();
        List<TileDepth> stack = new List<TileDepth>();

        Tile currentTile = this.playerObject.currentPosition.GetValue();
        // Marking the start as analysed keeps it from being pushed again from one of its
        // neighbours.
        analysedTiles.Add(currentTile);

        stack.Add(new TileDepth(currentTile, 0, -1));
        int movement = this.playerObject.movement.GetValue();

        int moveableHeight = this.playerObject.moveableHeight.GetValue();

        // Only tiles whose depth is below movement are expanded, so with movement 2 the result
        // holds the start (depth 0) and the tiles at depths 1 and 2.
        while (stack.Count != 0)
        {
            TileDepth tileDepth = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);

            this.tilesInRange.Add(tileDepth.tile);

            if (tileDepth.depth < movement)
            {
                for (int i = 0; i < tileDepth.tile.neighboringTiles.Count; i++)
                {
                    Tile t = tileDepth.tile.neighboringTiles[i];
                    if (!analysedTiles.Contains(t))
                    {
                        // A tile is marked as analysed even when it blocks, so a blocking tile is
                        // skipped from then on and never lands in the result.
                        analysedTiles.Add(t);
                        if (!t.IsBlocking(moveableHeight))
                        {
                            stack.Add(new TileDepth(t, tileDepth.depth + 1, tileDepth.depth));
                        }
                    }
                }
                // Reorders the stack by depth, deepest first, so that the entry popped next is the
                // shallowest one left.
                QuickSort(stack, 0, stack.Count - 1);
            }
        }

        return this.tilesInRange;
    }

    /// <summary>
    /// Recursive quicksort over input[low..high] inclusive; an empty or one-element range (low
    /// &gt;= high) is left as it is.
    /// </summary>
    private static void QuickSort(List<TileDepth> input, int low, int high)
    {
        int partInd = 0;
        if (low < high)
        {
            partInd = Partition(input, low, high);

            QuickSort(input, low, partInd - 1);
            QuickSort(input, partInd + 1, high);
        }
    }

    private static int Partition(List<TileDepth> input, int low, int high)
    {
        // The pivot is the depth of the last element, and it is compared against the depth of the
        // other elements.
        float pivot = input[high].depth;
        // Elements whose depth is at or above the pivot are moved to the front, then the pivot is
        // placed after them and its index is returned. For example, depths [1, 3, 2] with pivot 2
        // become [3, 2, 1] and 1 is returned.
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

    /// <summary>
    /// Pairs a tile with its step count from the unit's tile; fromDepth records the depth of the
    /// tile it was reached from.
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
    /// Every unselect and select that HandleDrag makes falls between the visualizer's lock and
    /// unlock of extra-effect updating.
    /// </summary>
    public override void RespondDrag(Tile fromTile, Tile toTile)
    {
        this.actionVisualizer.LockExtraEffectUpdating();

        this.HandleDrag(fromTile, toTile);

        this.actionVisualizer.UnlockExtraEffectUpdating();
    }

    /// <summary>
    /// Works in two stages. If the drag starts on a route tile, the route is first cut back so it
    /// ends at toTile when toTile lies earlier on the route, or at fromTile otherwise; then the
    /// route is extended to toTile. For example, with route [S, A, B, C], dragging from B to A
    /// leaves [S, A], and dragging from B to an unlisted tile leaves [S, A, B] before extending.
    /// </summary>
    private void HandleDrag(Tile fromTile, Tile toTile)
    {
        int fromIndex = this.targetedTiles.FindIndex(i => i.toTile == fromTile);
        int toIndex = this.targetedTiles.FindIndex(i => i.toTile == toTile);
        if (fromIndex >= 0)
        {
            if (toIndex < fromIndex && toIndex >= 0)
            {
                if (toIndex > 0)
                {
                    while (this.targetedTiles.Count > toIndex + 1)
                    {
                        this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
                        this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
                    }
                }
                else
                {
                    while (this.targetedTiles.Count > 1)
                    {
                        this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
                        this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
                    }
                }
            }
            else
            {
                if (fromIndex > 0)
                {
                    while (this.targetedTiles.Count > fromIndex + 1)
                    {
                        this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
                        this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
                    }
                }
                else
                {
                    while (this.targetedTiles.Count > 1)
                    {
                        this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
                        this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
                    }
                }
            }
        }

        //check if at end of the line that there's actually too much content, empty out and reconsider
        for (int i = this.targetedTiles.Count - 1; i >= 0; i--)
        {
            // Entries are tried from the last back to the start, so the first accepted entry keeps
            // the longest existing prefix of the route.
            PathCalculator pathCalculator = new PathCalculator();
            NodeInfo nodeInfo = pathCalculator.GetPath(this.targetedTiles[i].toTile, toTile, this.playerObject.moveableHeight.GetValue(), false);
            // Index i equals the steps already spent, since index 0 is the start, so a path is
            // accepted when its length plus i fits within movement: with movement 3 and i = 1, a
            // path of length 2 passes (1 + 2 = 3).
            if (nodeInfo != null && nodeInfo.length + i <= this.playerObject.movement.GetValue())
            {
                List<Node> path = new List<Node>();
                // Following the previousNode links yields the nodes from toTile back toward the
                // path's origin, so path is in reverse walking order.
                while (nodeInfo != null)
                {
                    path.Add(nodeInfo.node);
                    nodeInfo = nodeInfo.previousNode;
                }
                bool inconsistentPath = false;
                // A path that crosses any route entry before i would revisit a tile already on the
                // route, so this entry is skipped and an earlier one is tried.
                for (int j = 0; j < i; j++)
                {

                    if (path.AnySafe(k => k as Tile == this.targetedTiles[j].toTile))
                    {
                        inconsistentPath = true;
                        break;
                    }
                }
                if (inconsistentPath)
                {
                    continue;
                }
                // Entry i and everything after it are removed, then the path is appended from its
                // last node to its first, in walking order.
                while (i < this.targetedTiles.Count)
                {
                    this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
                    this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
                }
                for (int j = path.Count - 1; j >= 0; j--)
                {
                    Tile tile = path[j] as Tile;
                    this.targetedTiles.Add(new TileMove(tile, false));
                    this.actionVisualizer.SelectTile(tile, true);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Seeds the route with the unit's own tile. The selectable tiles come from a copy of
    /// tilesInRange as the most recent TilesInRange call left it, so that list must already be
    /// filled, for example by AllowAction or GetMoveTiles.
    /// </summary>
    public override void SetInitialSelection()
    {
        this.targetedTiles.Clear();
        this.targetedTiles.Add(new TileMove(this.playerObject.currentPosition.GetValue(), false));

        this.actionVisualizer.SetSelectableTiles(this.mapData, new List<Tile>(this.tilesInRange));
        this.actionVisualizer.SelectTile(this.playerObject.currentPosition.GetValue(), false);
    }

    /// <summary>
    /// Returns null while there are no steps; otherwise every entry after the start entry becomes
    /// one move of the act.
    /// </summary>
    public override NewSaveableBoardAct GetBoardAct()
    {
        if (this.targetedTiles.Count <= 1)
        {
            return null;
        }
        List<TileMove> targetArray = new List<TileMove>();
        for (int i = 1; i < this.targetedTiles.Count; i++)
        {
            targetArray.Add(this.targetedTiles[i]);
        }
        return new SaveableMoveAct(this.playerObject, targetArray);
    }

    /// <summary>
    /// Calling this refills tilesInRange, the list that SetInitialSelection reads.
    /// </summary>
    public override bool AllowAction()
    {
        if (!this.playerObject.canMove.GetValue())
        {
            return false;
        }

        List<Tile> tiles = this.TilesInRange(mapData);
        if (tiles.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Focus is released only when the route holds just its start entry.
    /// </summary>
    public override bool KeepFocus()
    {
        if (this.targetedTiles.Count == 1)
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
