/*
 * Plans a mounted unit's move along a dragged route, optionally laying a mine, and packs it into a
 * SaveableSnareTrapMoveAct that carries gearIndex and the mine flag. The range is found by a
 * nearest-first flood. A unit with at least two steps left can also hop over a blocking tile that
 * holds an ObstacleObject or ResolveObject, at a cost of two. HandleDrag keeps targetedTiles in
 * line with that cost by marking each entry that isn't adjacent to the previous one as a jump and
 * counting it double. Selecting a tile toggles layingMine, which changes the icon and the saved
 * act. InstantiateActionVisualizer must set actionVisualizer before any drag, select or initial
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;

public class SnareTrapHorseMountedMoveAction : PlayerAction
{

    /// <summary>
    /// Route with the unit's tile at index 0; later entries carry a jump flag that HandleDrag
    /// counts as two steps.
    /// </summary>
    private List<TileMove> targetedTiles;
    /// <summary>
    /// Reused result list of TilesInRange, cleared on each call; SetInitialSelection passes this
    /// same instance to the visualizer.
    /// </summary>
    private List<Tile> tilesInRange;
    /// <summary>
    /// Toggled by RespondSelect and cleared by Reset; it decides the icon and is saved in the board
    /// act.
    /// </summary>
    public bool layingMine = false;
    /// <summary>
    /// Hides the base field with the mine-laying visualizer type and stays null until
    /// InstantiateActionVisualizer runs.
    /// </summary>
    public MineLayingActionVisualizer actionVisualizer;

    /// <summary>
    /// Passed unchanged into the saved act.
    /// </summary>
    int gearIndex;

    public SnareTrapHorseMountedMoveAction(MapData mapData, int gearIndex, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveLayMineAction)
    {
        this.targetedTiles = new List<TileMove>();
        this.tilesInRange = new List<Tile>();
        this.gearIndex = gearIndex;
    }

    public override Tile GetMainTargetedTile()
    {
        if (this.targetedTiles.Count <= 1)
        {
            return this.playerObject.currentPosition.GetValue();
        }
        return this.targetedTiles[this.targetedTiles.Count - 1].toTile;
    }

    public override void InstantiateActionVisualizer()
    {
        base.InstantiateActionVisualizer();
        // The as cast leaves this field null when the base visualizer isn't a
        // MineLayingActionVisualizer.
        this.actionVisualizer = base.actionVisualizer as MineLayingActionVisualizer;
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        List<Tile> tiles = base.GetSelectRespondingTiles(mapData);

        // The unit's own tile is offered for mine laying only while the unit has ammo and no other
        // board object on the tile has a blocking height of 0 or more.
        if (this.playerObject.ammo.GetValue() > 0)
        {
            Tile tile = this.playerObject.currentPosition.GetValue();
            //checks all blocking height other then self
            if (!tile.boardObjects.Exists(bo => bo.blockingHeight.GetValue() >= 0 && bo != this.playerObject))
            {
                tiles.Add(tile);
            }
        }


        return tiles;

    }

    public override List<Tile> GetDragRespondingTiles(MapData mapData)
    {
        // A unit that can't move gets no drag targets at all.
        if (!this.playerObject.canMove.GetValue())
        {
            return new List<Tile>();
        }

        List<Tile> tiles = this.TilesInRange(mapData);

        return tiles;
    }

    private List<Tile> TilesInRange(MapData mapData)
    {
        this.tilesInRange.Clear();
        List<Tile> analysedTiles = new List<Tile>();
        List<TileDepth> stack = new List<TileDepth>();

        // The start is pushed at depth 0 and popped first, so it is the first entry of the result.
        stack.Add(new TileDepth(this.playerObject.currentPosition.GetValue(), 0, -1));
        int movement = this.playerObject.movement.GetValue();
        int moveableHeight = this.playerObject.moveableHeight.GetValue();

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
                        analysedTiles.Add(t);
                        // A blocking neighbour is only considered as something to hop over, and
                        // only with at least two steps left (depth + 1 < movement). With movement
                        // 3, a unit at depth 1 can hop and land at depth 3, while one at depth 2
                        // cannot.
                        if (t.IsBlocking(moveableHeight))
                        {
                            if (tileDepth.depth + 1 < movement)
                            {
                                if (t.boardObjects.AnySafe(bo => bo is ObstacleObject || bo is ResolveObject))
                                {
                                    //check jump over
                                    TileDirection direction;
                                    // Landing tiles lie one tile past the blocked tile: straight
                                    // on along this line, and in the directions turned left and
                                    // right of it.
                                    tileDepth.tile.TryGetTileDirectionStraight(t, out direction);

                                    TileDirection directionLeft = direction.RotateLeft();
                                    TileDirection directionRight = direction.RotateRight();

                                    if (t.TryGetTileFromDirection(direction, out Tile hopTile, false))
                                    {
                                        // The landing tile is checked against moveableHeight,
                                        // as ordinary steps are.
                                        if (!hopTile.IsBlocking(moveableHeight))
                                        {
                                            // A landing costs two steps. Landing tiles are not
                                            // entered in analysedTiles, so a landing tile can
                                            // still be reached again by another hop or an ordinary
                                            // step.
                                            stack.Add(new TileDepth(hopTile, tileDepth.depth + 2, tileDepth.depth));
                                        }
                                    }
                                    if (t.TryGetTileFromDirection(directionLeft, out hopTile, false))
                                    {
                                        if (!hopTile.IsBlocking(moveableHeight))
                                        {
                                            stack.Add(new TileDepth(hopTile, tileDepth.depth + 2, tileDepth.depth));
                                        }
                                    }
                                    if (t.TryGetTileFromDirection(directionRight, out hopTile, false))
                                    {
                                        if (!hopTile.IsBlocking(moveableHeight))
                                        {
                                            stack.Add(new TileDepth(hopTile, tileDepth.depth + 2, tileDepth.depth));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            stack.Add(new TileDepth(t, tileDepth.depth + 1, tileDepth.depth));
                        }

                    }
                }
                // Re-sorting puts the shallowest entry left, including a depth + 2 landing, at the
                // end so that it is popped next.
                QuickSort(stack, 0, stack.Count - 1);
            }
        }

        return this.tilesInRange;

    }

    public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
    {
        return this.TilesInRange(mapData);
    }

    /// <summary>
    /// Returns no tiles when the given unit is HorseMounted. Otherwise it returns this action's own
    /// range, worked out from this action's unit rather than the one passed in.
    /// </summary>
    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
    {
        if (playerObject.relationshipIdentifier.GetValue() == ActionResultsIdentifier.HorseMounted)
        {
            return new List<Tile>();
        }
        return TilesInRange(mapData);
    }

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

    public override void RespondDrag(Tile fromTile, Tile toTile)
    {
        // Every selection change that HandleDrag makes falls between the lock and unlock of
        // extra-effect updating.
        this.actionVisualizer.LockExtraEffectUpdating();

        this.HandleDrag(fromTile, toTile);

        this.actionVisualizer.UnlockExtraEffectUpdating();
    }

    /// <summary>
    /// Cuts the route back so it ends at toTile when toTile lies earlier on it, or at fromTile
    /// otherwise. It then extends the route to toTile from the latest entry whose spent steps plus
    /// path length fit within movement, with jump entries counted as two steps.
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
            // Entries are tried from the last back to the start, and the first one that fits is
            // used.
            PathCalculator pathCalculator = new PathCalculator();
            NodeInfo nodeInfo = pathCalculator.GetPath(this.targetedTiles[i].toTile, toTile, this.playerObject.moveableHeight.GetValue(), true);

            // movementLeft sums the cost of entries 1 to i, 2 for a jump and 1 otherwise, and
            // leaves out the start entry: for [S, A, J, B] with J a jump and i = 3, it is 1 + 2 +
            // 1 = 4.
            int movementLeft = 0;
            for (int e = i; e > 0; e--)
            {
                movementLeft += this.targetedTiles[e].jump ? 2 : 1;
            }

            // With movement 6, that route accepts a path of length 2 from B (4 + 2 = 6) but not
            // one of length 3.
            if (nodeInfo != null && nodeInfo.length + movementLeft <= this.playerObject.movement.GetValue())
            {
                List<Node> path = new List<Node>();
                // Following the previousNode links gives the nodes from toTile back to the path's
                // origin, so path runs in reverse order.
                while (nodeInfo != null)
                {
                    path.Add(nodeInfo.node);
                    nodeInfo = nodeInfo.previousNode;
                }
                bool inconsistentPath = false;
                // A path through any route entry before i would revisit the route, so this entry
                // is passed over and an earlier one is tried.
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
                // Entry i and all later entries are removed, then the path is appended from its
                // origin to toTile.
                while (i < this.targetedTiles.Count)
                {
                    this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
                    this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
                }
                for (int j = path.Count - 1; j >= 0; j--)
                {
                    Tile tile = path[j] as Tile;
                    TileMove tileMove;
                    // A tile is marked as a jump when it isn't a neighbour of the route's current
                    // last tile; the first tile added to an empty route never is.
                    if (this.targetedTiles.Count == 0 || this.targetedTiles[this.targetedTiles.Count - 1].toTile.neighboringTiles.Contains(tile))
                    {
                        tileMove = new TileMove(tile, false);
                    }
                    else
                    {
                        tileMove = new TileMove(tile, true);
                    }
                    this.targetedTiles.Add(tileMove);
                    this.actionVisualizer.SelectTile(tile, true);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Each select flips mine laying on or off; the tile passed in is only forwarded to the
    /// visualizer.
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
    /// Clears only the mine choice and leaves the route as it is.
    /// </summary>
    public override void Reset()
    {
        this.layingMine = false;
    }

    /// <summary>
    /// Recomputes the range and hands the visualizer the tilesInRange instance itself, then offers
    /// the mine-laying tiles from GetSelectRespondingTiles.
    /// </summary>
    public override void SetInitialSelection()
    {
        Tile tile = this.playerObject.currentPosition.GetValue();
        this.targetedTiles.Clear();
        this.targetedTiles.Add(new TileMove(tile, false));

        this.actionVisualizer.SetSelectableTiles(this.mapData, TilesInRange(mapData));
        this.actionVisualizer.SelectTile(tile, false);
        this.actionVisualizer.SetMineLayingTiles(this.GetSelectRespondingTiles(mapData));
    }

    public override bool AllowAction()
    {
        if (!this.playerObject.canMove.GetValue())
        {
            return false;
        }

        // The result starts with the unit's own tile, so a count of 1 means no other tile can be
        // reached.
        List<Tile> tiles = this.TilesInRange(mapData);
        if (tiles.Count == 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null while the route has no steps. Otherwise the entries after the start go into the
    /// act with their jump flags, along with gearIndex and layingMine.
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
        return new SaveableSnareTrapMoveAct(this.playerObject, this.gearIndex, this.layingMine, targetArray);
    }

    /// <summary>
    /// Submitting needs at least one step beyond the start entry.
    /// </summary>
    public override bool AllowSubmit()
    {
        if (this.targetedTiles.Count < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Focus is kept even before any step is chosen.
    /// </summary>
    public override bool KeepFocus()
    {
        return true;
    }

    /// <summary>
    /// The icon follows layingMine, so it changes with every select.
    /// </summary>
    public override ActionIconType GetActionIconType()
    {
        if (!this.layingMine)
        {
            return ActionIconType.Move;
        }
        else
        {
            return ActionIconType.Mine;
        }
    }

}
