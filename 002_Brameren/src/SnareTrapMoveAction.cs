/*
 * Builds a move path for a player by dragging across tiles, and lets the player toggle laying a
 * mine on the tile they stand on; both are then packed into a SaveableSnareTrapMoveAct.
 * InstantiateActionVisualizer has to run first, because every visualizer call here goes through
 * the typed field it sets. SetInitialSelection then seeds targetedTiles with the player's tile and
 * highlights the reachable and mine-layable tiles. Drags reshape targetedTiles through HandleDrag,
 * selecting a tile flips layingMine, and GetBoardAct turns the path after the start tile into the
 * saved act. TilesInRange fills a reused field list, so every caller gets the same instance, and
 * the next call clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;

public class SnareTrapMoveAction : PlayerAction
{

    /// <summary>
    /// Selected path: after SetInitialSelection, index 0 holds the player's tile. Later entries are
    /// steps or jumps, and HandleDrag counts each jump as two movement.
    /// </summary>
    private List<TileMove> targetedTiles;
    /// <summary>
    /// Reused by TilesInRange and returned to callers as is, so a list a caller received changes on
    /// the next call.
    /// </summary>
    private List<Tile> tilesInRange;
    /// <summary>
    /// Toggled by RespondSelect, sent with the path in GetBoardAct, and used to pick the action
    /// icon.
    /// </summary>
    public bool layingMine;
    /// <summary>
    /// Hides the base visualizer field with a MineLayingActionVisualizer view of it. It stays null
    /// until InstantiateActionVisualizer runs, and also when the base visualizer is of another
    /// type.
    /// </summary>
    public MineLayingActionVisualizer actionVisualizer;
    private int gearIndex;

    public SnareTrapMoveAction(MapData mapData, PlayerObject playerObject, int gearIndex) : base(mapData, playerObject, ActionVisualReferencer.MoveLayMineAction)
    {
        this.targetedTiles = new List<TileMove>();
        this.tilesInRange = new List<Tile>();
        this.gearIndex = gearIndex;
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

    public override void InstantiateActionVisualizer()
    {
        base.InstantiateActionVisualizer();
        this.actionVisualizer = base.actionVisualizer as MineLayingActionVisualizer;
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        List<Tile> result = base.GetSelectRespondingTiles(mapData);
        if (playerObject.ammo.GetValue() > 0)
        {
            Tile currentPosition = playerObject.currentPosition.GetValue();
            // The current tile is offered only when the player has ammo and no other board object
            // on it has a blockingHeight of 0 or more. The player is excluded by reference, so its
            // own presence never blocks it.
            if (!currentPosition.boardObjects.Exists((bo) => bo.blockingHeight.GetValue() >= 0 && !ReferenceEquals(bo,playerObject)))
            {
                result.Add(currentPosition);
            }
        }
        return result;
    }

    public override List<Tile> GetDragRespondingTiles(MapData mapData)
    {
        // A player that cannot move gets no drag targets, so no path can be built.
        if (!playerObject.canMove.GetValue())
        {
            return new List<Tile>();
        }
        List<Tile> result = TilesInRange(mapData);
        return result;
    }

    /// <summary>
    /// Expands outward from the player's tile in order of depth. The pending list is kept sorted
    /// greatest depth first, so removing the last entry takes a shallowest one. Each step adds one
    /// depth, and tiles whose depth equals movement are included but not expanded. With movement 2,
    /// the start (0), its open neighbours (1) and their open neighbours (2) end up in range.
    /// </summary>
    private List<Tile> TilesInRange(MapData mapData)
    {
        tilesInRange.Clear();
        List<Tile> tilesTraversed = new List<Tile>();

        List<TileDepth> toBeProcessed = new List<TileDepth>();
        toBeProcessed.Add(new TileDepth(playerObject.currentPosition.GetValue(), 0, -1));

        int movement = playerObject.movement.GetValue();

        int moveableHeight = playerObject.moveableHeight.GetValue();
        while (toBeProcessed.Count != 0)
        {
            TileDepth tileDepth = toBeProcessed[toBeProcessed.Count - 1];
            toBeProcessed.RemoveAt(toBeProcessed.Count - 1);
            tilesInRange.Add(tileDepth.tile);
            if (tileDepth.depth < movement)
            {
                foreach (Tile neighborTile in tileDepth.tile.neighboringTiles)
                {
                    // A neighbour is marked on first sight, even when it is blocking, so it is not
                    // queued twice. Blocking tiles never enter the range.
                    if (!tilesTraversed.Contains(neighborTile))
                    {
                        tilesTraversed.Add(neighborTile);
                        if (neighborTile.IsBlocking(moveableHeight))
                        {
                            continue;
                        }
                        toBeProcessed.Add(new TileDepth(neighborTile, tileDepth.depth + 1, tileDepth.depth));
                    }
                }
                // Re-sorts after each expansion so that the next removal is again a shallowest
                // entry.
                QuickSort(toBeProcessed, 0, toBeProcessed.Count - 1);
            }
        }
        return tilesInRange;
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
    /// Sorts in place by depth in descending order, using the last element of each range as the
    /// pivot.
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
    /// Moves every entry whose depth is at least the pivot to the front, places the pivot right
    /// after them and returns its index. For depths [1,2,1,2] the pivot 2 ends at index 1, giving
    /// [2,2,1,1].
    /// </summary>
    private static int Partition(List<TileDepth> input, int low, int high)
    {
        // The pivot is the depth of the last entry and the comparison uses each entry's depth.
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
    /// Wraps all the SelectTile and UnSelectTile calls that HandleDrag makes between a lock and an
    /// unlock of the visualizer's extra-effect updating.
    /// </summary>
    public override void RespondDrag(Tile fromTile, Tile toTile)
    {
        this.actionVisualizer.LockExtraEffectUpdating();
        HandleDrag(fromTile, toTile);
        this.actionVisualizer.UnlockExtraEffectUpdating();
    }

    /// <summary>
    /// Works in two phases. If fromTile is on the path, the path is first cut back so it ends at
    /// toTile when toTile lies earlier on it, and at fromTile otherwise. Then it looks for a new
    /// leg to toTile, starting from the latest path tile that can afford one. When no anchor fits,
    /// the path keeps only the cut.
    /// </summary>
    private void HandleDrag(Tile fromTile, Tile toTile)
    {
        int currentFrom = targetedTiles.FindIndex(i => i.toTile == fromTile);
        int currentTo = targetedTiles.FindIndex(i => i.toTile == toTile);
        if (currentFrom >= 0)
        {
            // In each pair of arms below, both arms keep the entries up to the chosen index (index
            // + 1 of them); an index of 0 leaves only the start tile.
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

        // Tries anchors from the path's end back to its start, so the longest kept prefix that can
        // still reach toTile wins.
        for (int i = targetedTiles.Count - 1; i >= 0; i--)
        {
            PathCalculator pathCalculator = new PathCalculator();
            NodeInfo result = pathCalculator.GetPath(targetedTiles[i].toTile, toTile, playerObject.moveableHeight.GetValue(), false);
            int additionalSteps = 0;
            // Sums the cost of the entries kept up to the anchor, skipping index 0: two for a jump
            // and one for a step. Anchoring at index 2 after two plain steps gives 2, so with
            // movement 4 the new leg may have a length of at most 2.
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
                // Following the previousNode links lists the new leg from toTile back toward the
                // anchor, so resultPath is in reverse order.
                while (result != null)
                {
                    resultPath.Add(result.node);
                    result = result.previousNode;
                }
                bool hasDoubles = false;
                // A leg that passes through any tile kept before the anchor would make the path
                // cross itself, so that anchor is skipped.
                for (int j = 0; j < i; j++)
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
                // Removes the anchor and everything after it, then appends the leg in forward
                // order.
                while (i < targetedTiles.Count)
                {
                    this.actionVisualizer.UnSelectTile(targetedTiles[targetedTiles.Count - 1].toTile);
                    targetedTiles.RemoveAt(targetedTiles.Count - 1);
                }
                for (int j = resultPath.Count - 1; j >= 0; j--)
                {
                    Tile addTile = resultPath[j] as Tile;
                    // A tile that is not a neighbour of the previous entry is flagged as a jump.
                    // The first tile added to an empty path is never flagged.
                    bool jump = targetedTiles.Count <= 0 ? false : !targetedTiles[targetedTiles.Count-1].toTile.neighboringTiles.Contains(addTile);
                    targetedTiles.Add(new TileMove(addTile, jump));
                    this.actionVisualizer.SelectTile(addTile, true);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Each select flips mine laying on or off and updates the given tile's mine highlight to
    /// match.
    /// </summary>
    public override void RespondSelect(Tile tile)
    {
        if (this.layingMine)
        {
            this.layingMine = false;
            this.actionVisualizer.UnSelectMineLayTile(tile);
        }
        else
        {
            this.layingMine = true;
            this.actionVisualizer.SelectMineLayTile(tile);
        }
    }

    /// <summary>
    /// Clears only the mine flag; targetedTiles and the visualizer are left as they are.
    /// </summary>
    public override void Reset()
    {
        this.layingMine = false;
    }

    public override void SetInitialSelection()
    {
        Tile currTile = playerObject.currentPosition.GetValue();
        this.targetedTiles.Clear();
        this.targetedTiles.Add(new TileMove(currTile, false));
        // Passes the shared tilesInRange list itself, which the next TilesInRange call clears and
        // refills.
        this.actionVisualizer.SetSelectableTiles(mapData, TilesInRange(mapData));
        this.actionVisualizer.SelectTile(currTile, false);
        this.actionVisualizer.SetMineLayingTiles(this.GetSelectRespondingTiles(mapData));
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
        List<Tile> tilesInRange = TilesInRange(mapData);
        if (tilesInRange.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Leaves out index 0, the tile the player already stands on, so the saved path holds only the
    /// moves. Returns null when nothing beyond the start was chosen.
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
        return new SaveableSnareTrapMoveAct(playerObject, this.gearIndex, this.layingMine, path);
    }

    public override bool AllowSubmit()
    {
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
        return this.layingMine ? ActionIconType.Mine : ActionIconType.Move;
    }

}
