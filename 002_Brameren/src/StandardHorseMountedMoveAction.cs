/*
 * Plans a move for a mounted player, either from a dragged path or from an AI choice. A move may
 * jump over a tile holding an obstacle, resolve object or player, landing beyond it or on the
 * tiles rotated left and right of that direction, at a cost of two. TilesInRange computes
 * reachable tiles into a reused field. SetInitialSelection copies that field without recomputing
 * it, so it shows whatever an earlier call from AllowAction, GetDragRespondingTiles, GetMoveTiles
 * or GetUnsafeTiles left there. Drags rebuild targetedTiles through HandleDrag, and GetBoardAct
 * turns everything after the start tile into a SaveableMoveAct. TryGetAIActSub builds the same
 * kind of act from a weighted random destination.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;

public class StandardHorseMountedMoveAction : PlayerAction
{
    /// <summary>
    /// Selected path: after SetInitialSelection, index 0 holds the player's tile. Each later entry
    /// records whether it was reached by a jump.
    /// </summary>
    private List<TileMove> targetedTiles;
    /// <summary>
    /// Filled by TilesInRange and returned as is; SetInitialSelection shows a copy of its current
    /// contents.
    /// </summary>
    private List<Tile> tilesInRange;

    public StandardHorseMountedMoveAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveAction)
    {
        this.targetedTiles = new List<TileMove>();
        this.tilesInRange = new List<Tile>();
    }

    /// <summary>
    /// Gathers paths to each reachable tile and filters them with the dangerous tiles. The act is
    /// marked prioritized when the player already stands on a dangerous tile. Fails with an empty
    /// AIAct when no destination remains or none got a weight.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        Tile currTile = playerObject.currentPosition.GetValue();
        Dictionary<Tile, List<List<Tile>>> possiblePaths = GetTilePaths(currTile, playerObject.moveableHeight.GetValue(), false, playerObject.movement.GetValue());
        List<Tile> dangerousTiles = mapData.GetDangerousTiles(playerObject);
        FilterTilePaths(possiblePaths, dangerousTiles);
        bool prioritize = dangerousTiles.Contains(currTile);
        if (possiblePaths.Count == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Dictionary<Tile, double> unsafeTiles = mapData.GetUnsafeTiles(playerObject);

        WeightedDoubleRandomizer<Tile> randomizer = new WeightedDoubleRandomizer<Tile>();

        Dictionary<Tile, Dictionary<PlayerObject, int>> distToPlayers = mapData.GetAverageDistanceToOtherPlayersPerTile(possiblePaths.Keys.ToListSafe(), playerObject);
        double playerMinRange = playerObject.maxRange.GetValue();

        // A destination's weight is a product over other players of 1 / ((distance - maxRange)^2 +
        // 1), which is highest when a player sits exactly at maxRange. With maxRange 3, a player
        // at distance 3 gives 1 and one at distance 5 gives 1/5. With an empty distance map the
        // weight stays 1.
        foreach (KeyValuePair<Tile, Dictionary<PlayerObject, int>> kvp in distToPlayers)
        {
            double value = 1;
            foreach (double dist in kvp.Value.Values)
            {
                value *= 1d / ((dist - playerMinRange) * (dist - playerMinRange) + 1d);
            }
            double available;
            // An unsafe destination is scaled by 1 - available * 0.5: a value of 1 halves its
            // weight, and 0.5 cuts it by a quarter.
            if (unsafeTiles.TryGetValue(kvp.Key, out available))
            {
                value *= 1 - available * 0.5;
            }
            randomizer.AddElement(kvp.Key, value);
        }
        if (randomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile tile = randomizer.GetRandomElement(true);
        List<List<Tile>> possibleTilePaths = possiblePaths[tile];
        // One of the stored paths to the chosen tile is picked uniformly at random.
        List<Tile> possibleTilePath = possibleTilePaths[BPRandom.Next(possibleTilePaths.Count)];
        List<TileMove> path = new List<TileMove>();
        // Turns each pair of consecutive tiles into a move, leaving out the first tile, where the
        // player stands. A pair that are not neighbours becomes a jump.
        for (int i = 0; i < possibleTilePath.Count - 1; i++)
        {
            Tile fromTile = possibleTilePath[i];
            Tile toTile = possibleTilePath[i + 1];
            bool jump = !fromTile.neighboringTiles.Contains(toTile);
            path.Add(new TileMove(toTile, jump));
        }
        aiAct = new AIAct()
        {
            boardAct = new SaveableMoveAct(playerObject, path),
            prioritize = prioritize
        };
        return true;
    }

    /// <summary>
    /// While only the start tile is selected, the target is the player's own tile; otherwise it is
    /// the path's last tile.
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
        List<Tile> result = TilesInRange(mapData);
        return result;
    }

    /// <summary>
    /// Needs at least one tile beyond the start.
    /// </summary>
    public override bool AllowSubmit()
    {
        if (targetedTiles.Count < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Expands from the player's tile in depth order, as in SnareTrapMoveAction, but the start tile
    /// is marked seen up front and some blocked neighbours can be jumped. A plain step adds one
    /// depth and a jump adds two. Tiles whose depth equals movement are kept but not expanded, and
    /// a tile's depth is fixed by whichever tile reaches it first.
    /// </summary>
    private List<Tile> TilesInRange(MapData mapData)
    {
        tilesInRange.Clear();
        List<Tile> tilesTraversed = new List<Tile>();

        List<TileDepth> toBeProcessed = new List<TileDepth>();
        Tile currTile = playerObject.currentPosition.GetValue();
        tilesTraversed.Add(currTile);
        toBeProcessed.Add(new TileDepth(currTile, 0, -1));

        int movement = playerObject.movement.GetValue();

        int moveableHeight = playerObject.moveableHeight.GetValue();
        while (toBeProcessed.Count != 0)
        {
            // The pending list is sorted greatest depth first, so taking the last entry takes a
            // shallowest one.
            TileDepth tileDepth = toBeProcessed[toBeProcessed.Count - 1];
            toBeProcessed.RemoveAt(toBeProcessed.Count - 1);
            tilesInRange.Add(tileDepth.tile);
            if (tileDepth.depth < movement)
            {
                foreach (Tile neighborTile in tileDepth.tile.neighboringTiles)
                {
                    if (tilesTraversed.Contains(neighborTile))
                    {
                        continue;
                    }
                    tilesTraversed.Add(neighborTile);
                    // Blocking neighbours are never entered themselves; at most they serve as
                    // tiles to jump over.
                    if (neighborTile.IsBlocking(moveableHeight))
                    {
                        // A jump lands two deeper, so it needs depth + 2 <= movement. With
                        // movement 2, a jump from the start (depth 0) lands at depth 2; with
                        // movement 1 it is skipped.
                        if (tileDepth.depth + 1 >= movement)
                        {
                            continue;
                        }
                        // Only a tile holding an obstacle, resolve object or player can be jumped;
                        // any other blocking tile just stops movement.
                        if (!neighborTile.boardObjects.AnySafe((i) => i is ObstacleObject || i is ResolveObject || i is PlayerObject))
                        {
                            continue;
                        }
                        // The jump runs from the current tile through the blocked one. The three
                        // landing candidates are the tile beyond it and the tiles rotated left and
                        // right of that direction from it. Landings that are blocking are still
                        // marked seen.
                        tileDepth.tile.TryGetTileDirectionStraight(neighborTile, out TileDirection direction);
                        TileDirection left = TileDirectionFunctions.RotateLeft(direction);
                        TileDirection right = TileDirectionFunctions.RotateRight(direction);
                        if (neighborTile.TryGetTileFromDirection(direction, out Tile tileResult, false) && !tilesTraversed.Contains(tileResult))
                        {
                            // An already-seen landing tile is skipped, and the side landings
                            // are still tried.
                            tilesTraversed.Add(tileResult);
                            if (!tileResult.IsBlocking(moveableHeight))
                            {
                                toBeProcessed.Add(new TileDepth(tileResult, tileDepth.depth + 2, tileDepth.depth));
                            }
                        }
                        if (neighborTile.TryGetTileFromDirection(left, out tileResult, false) && !tilesTraversed.Contains(tileResult))
                        {
                            tilesTraversed.Add(tileResult);
                            if (!tileResult.IsBlocking(moveableHeight))
                            {
                                toBeProcessed.Add(new TileDepth(tileResult, tileDepth.depth + 2, tileDepth.depth));
                            }
                        }
                        if (neighborTile.TryGetTileFromDirection(right, out tileResult, false))
                        {
                            // This continue moves on to the next neighbour, just as the continue
                            // after this block does.
                            if (tilesTraversed.Contains(tileResult))
                            {
                                continue;
                            }
                            tilesTraversed.Add(tileResult);
                            if (!tileResult.IsBlocking(moveableHeight))
                            {
                                toBeProcessed.Add(new TileDepth(tileResult, tileDepth.depth + 2, tileDepth.depth));
                            }
                        }
                        continue;
                    }
                    toBeProcessed.Add(new TileDepth(neighborTile, tileDepth.depth + 1, tileDepth.depth));
                }
                // Re-sorts so the next removal is again a shallowest entry, since depths grow by
                // one or by two.
                QuickSort(toBeProcessed, 0, toBeProcessed.Count - 1);
            }
        }
        return tilesInRange;
    }

    public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
    {
        return TilesInRange(mapData);
    }

    /// <summary>
    /// Mounted players get no unsafe tiles from this action. For any other player, the range comes
    /// from this action's own player; the parameter only chooses the case.
    /// </summary>
    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
    {
        if(playerObject.relationshipIdentifier.GetValue() == ActionResultsIdentifier.HorseMounted)
        {
            return new List<Tile>();
        }
        return TilesInRange(mapData);
    }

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
    /// Sorts in place by depth, greatest first, so [2,1,3] becomes [3,2,1].
    /// </summary>
    private static void QuickSort(List<TileDepth> input, int low, int high)
    {
        int pivot = 0;
        if (low < high)
        {
            pivot = Partition(input, low, high);
            QuickSort(input, low, pivot - 1);
            QuickSort(input, pivot + 1, high);
        }
    }

    /// <summary>
    /// Returns the pivot's final index; every entry before it has depth at least the pivot's, and
    /// every entry after it has less.
    /// </summary>
    private static int Partition(List<TileDepth> input, int low, int high)
    {
        float pivot = input[high].depth;
        int i = low - 1;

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
        TileDepth tileDepth = ar[a];
        ar[a] = ar[b];
        ar[b] = tileDepth;
    }

    /// <summary>
    /// Wraps HandleDrag's select and unselect calls between a lock and an unlock of the
    /// visualizer's extra-effect updating.
    /// </summary>
    public override void RespondDrag(Tile fromTile, Tile toTile)
    {
        this.actionVisualizer.LockExtraEffectUpdating();
        HandleDrag(fromTile, toTile);
        this.actionVisualizer.UnlockExtraEffectUpdating();
    }

    /// <summary>
    /// If fromTile is on the path, first cuts the path back to toTile when toTile lies earlier on
    /// it, and to fromTile otherwise. It then searches from the latest path tile backward for one
    /// that can reach toTile within movement without crossing the earlier path, and replaces the
    /// path after that tile with the new leg. The path query here passes true as its final
    /// argument, where SnareTrapMoveAction passes false.
    /// </summary>
    private void HandleDrag(Tile fromTile, Tile toTile)
    {
        int currentFrom = targetedTiles.FindIndex(i => i.toTile == fromTile);
        int currentTo = targetedTiles.FindIndex(i => i.toTile == toTile);
        if (currentFrom >= 0)
        {
            // Every arm keeps the entries up to the chosen index; index 0 leaves only the start
            // tile.
            if (currentTo < currentFrom && currentTo >= 0)
            {
                if (currentTo > 0)
                {
                    while (targetedTiles.Count > currentTo + 1)
                    {
                        this.actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                }
                else
                {
                    while (targetedTiles.Count > 1)
                    {
                        this.actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                }
            }
            else
            {
                if (currentFrom > 0)
                {
                    while (targetedTiles.Count > currentFrom + 1)
                    {
                        this.actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                }
                else
                {
                    while (targetedTiles.Count > 1)
                    {
                        this.actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                        targetedTiles.RemoveAt(targetedTiles.Count - 1);
                    }
                }
            }
        }

        for (int i = targetedTiles.Count - 1; i >= 0; i--)
        {
            PathCalculator pathCalculator = new PathCalculator();
            NodeInfo result = pathCalculator.GetPath(targetedTiles[i].toTile, toTile, playerObject.moveableHeight.GetValue(), true);
            int additionalSteps = 0;
            // Cost of the kept path up to the anchor, skipping the start: a jump counts two and a
            // step one, matching the depths TilesInRange uses. A kept step followed by a jump
            // gives 3, so with movement 5 the new leg may have a length of at most 2.
            for (int j = i; j > 0; j--)
            {
                if (targetedTiles[j].jump)
                {
                    additionalSteps += 2;
                }
                else
                {
                    additionalSteps += 1;
                }
            }
            if (result != null && result.length + additionalSteps <= playerObject.movement.GetValue())
            {
                List<Node> resultPath = new List<Node>();
                // The chain runs from toTile back toward the anchor, so resultPath is reversed and
                // is appended starting from its end.
                while (result != null)
                {
                    resultPath.Add(result.node);
                    result = result.previousNode;
                }
                bool hasDoubles = false;
                // Skips an anchor whose leg would revisit a tile kept before it.
                for(int j = 0; j < i; j++)
                {
                    if (resultPath.AnySafe((k) => k as Tile == targetedTiles[j].toTile))
                    {
                        hasDoubles = true;
                        break;
                    }
                }
                if (hasDoubles)
                {
                    continue;
                }
                // Removes the anchor and everything after it before the leg is appended.
                while (i < targetedTiles.Count)
                {
                    this.actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
                for (int j = resultPath.Count - 1; j >= 0; j--)
                {
                    Tile addTile = resultPath[j] as Tile;
                    // A tile that is not a neighbour of the previous entry is stored as a jump,
                    // which GetBoardAct passes on and later drags count as two.
                    bool jump = targetedTiles.Count <= 0 ? false : !targetedTiles[targetedTiles.Count-1].toTile.neighboringTiles.Contains(addTile);
                    targetedTiles.Add(new TileMove(addTile, jump));
                    this.actionVisualizer.SelectTile(addTile, true);
                }
                return;
            }
        }
    }

    public override void SetInitialSelection()
    {
        this.targetedTiles.Clear();
        this.targetedTiles.Add(new TileMove(playerObject.currentPosition.GetValue(), false));
        // Copies tilesInRange as TilesInRange last filled it, without recomputing. Because it is a
        // copy, the shown set does not change when TilesInRange later clears the field.
        this.actionVisualizer.SetSelectableTiles(mapData, new List<Tile>(tilesInRange));
        this.actionVisualizer.SelectTile(playerObject.currentPosition.GetValue(), false);
    }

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
        // Leaves out index 0, where the player already stands.
        return new SaveableMoveAct(playerObject, path);
    }

    public override bool AllowAction()
    {
        if (!playerObject.canMove.GetValue())
        {
            return false;
        }
        List<Tile> tilesInRange = TilesInRange(mapData);
        // The start tile is seen up front and is always in the range, so a count of 1 means no
        // other tile is reachable.
        if (tilesInRange.Count == 1)
        {
            return false;
        }
        return true;
    }

    public override bool KeepFocus()
    {
        // Focus is released while only the start tile is selected.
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
