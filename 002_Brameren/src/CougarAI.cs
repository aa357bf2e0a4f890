/*
 * Drives a cougar that, on each Move priority, either rests while eating, heads for the nearest
 * meat slab anywhere on the map, or hunts prey within distanceForTarget tiles. When none of these
 * applies it wanders randomly. A CustomTrigger interaction starts an eating spell lasting
 * turnsEating Move phases. The prey search floods outward one ring at a time through TilesAtRange,
 * and the first ring holding a prey tile wins. Each chosen goal becomes a single one-tile
 * PriorityBoardAct step along the path from PathCalculator.
 */
using LinqExtensions;
using System.Collections.Generic;
using UnityEngine;

public class CougarAI : HazardAIAction
{
    /// <summary>
    /// Deepest ring searched for prey; with 3, rings 1, 2 and 3 are tried in that order.
    /// </summary>
    public short distanceForTarget;
    public short turnsEating;
    /// <summary>
    /// Counts down once per Move phase; while it is above zero the cougar does nothing else in that
    /// phase.
    /// </summary>
    public short eatingTurnsLeft;

    public CougarAI(
        MapData mapData,
        HazardObject hazardObject,
        short distanceForTarget,
        short turnsEating)
            : base(
                mapData,
                hazardObject)
    {
        this.distanceForTarget = distanceForTarget;
        this.turnsEating = turnsEating;
        this.eatingTurnsLeft = 0;
    }

    public CougarAI(
        MapData mapData,
        HazardObject hazardObject,
        CougarAISaveData saveData)
            : base(
                  mapData,
                  hazardObject,
                  saveData)
    {
        this.distanceForTarget = saveData.distanceForTarget;
        this.turnsEating = saveData.turnsEating;
        this.eatingTurnsLeft = saveData.eatingTurnsLeft;
    }

    public override void HandleInteraction(
        BoardObject interactor,
        CategoryType categoryType,
        List<InteractionData> interactionData)
    {
        if (categoryType != CategoryType.CustomTrigger)
        {
            return;
        }
        // Resets the count rather than adding to it, so a second trigger mid-meal restarts at
        // turnsEating. With turnsEating 2, the next two Move phases are skipped.
        this.eatingTurnsLeft = this.turnsEating;
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.Move)
        {
            return;
        }
        if(this.eatingTurnsLeft > 0)
        {
            --this.eatingTurnsLeft;
            return;
        }

        PathCalculator pathCalculator = new PathCalculator();
        Tile startPosition = this.target.currentPosition.GetValue();

        // first attempt to target any biosphere meatslab
        List<BoardObject> nearestMeat = new List<BoardObject>();
        int pathLengthBanana = int.MaxValue;

        PassiveMeatSlab passive;
        // Meat slabs are board objects carrying a PassiveMeatSlab addition; when any exist they
        // take precedence over prey.
        List<BoardObject> meatslabs = this.mapData.boardObjects.
            WhereSafeList(i => i.ContainsAddition(out passive));

        if (meatslabs.Count > 0)
        {
            foreach (BoardObject meatslab in meatslabs)
            {
                Tile targetTile = meatslab.currentPosition.GetValue();

                // Distances are measured with int.MaxValue in the slot where the final path call
                // passes the cougar's moveableHeight.
                NodeInfo meatInfo = pathCalculator.GetPath(startPosition, targetTile, int.MaxValue, false);
                // Keeps every slab tied at the shortest length: for lengths 5, 3 and 3 the list
                // ends with the two at 3, and one of them is picked at random. The first slab
                // always enters, because no length exceeds int.MaxValue, so the list is never
                // empty here.
                if (meatInfo.length > pathLengthBanana)
                {
                    continue;
                }
                if (meatInfo.length < pathLengthBanana)
                {
                    pathLengthBanana = meatInfo.length;
                    nearestMeat.Clear();
                }
                nearestMeat.Add(meatslab);
            }

            BoardObject trulyNearestMeat = nearestMeat[BPRandom.Next(nearestMeat.Count)];
            NodeInfo nodeInfo = pathCalculator.GetPath(
                this.target.currentPosition.GetValue(),
                trulyNearestMeat.currentPosition.GetValue(),
                this.target.moveableHeight.GetValue(),
                false);

            // Walks back from the goal to the node whose predecessor is the start, which is the
            // first step: for path A, B, C it stops at B. A single-node path leaves the current
            // tile as the destination.
            while (nodeInfo.previousNode != null && nodeInfo.previousNode.previousNode != null)
            {
                nodeInfo = nodeInfo.previousNode;
            }

            Tile newPosition = nodeInfo.node as Tile;

            PriorityBoardAct meaty = new PriorityBoardAct((int)this.target, Priority.Move, false);
            meaty.SetPreventivePreset_Move(this.target.currentPosition.GetValue(), newPosition);
            new AdjustValueEffects(meaty,
                target.currentPosition.CreateValueChangeObject(newPosition));
            new PlayAnimationEffects(meaty, EffectsEvent.Move((int) this.target, newPosition));

            return;
        }

        // target animals
        for (int depth = 1; depth <= distanceForTarget; depth++)
        {
            // Collects the tiles first reached exactly depth steps out; the first depth with any
            // prey tile decides the move.
            List<Tile> tiles = TilesAtRange(this.mapData, depth);
            List<Tile> goodTiles = new List<Tile>();
            foreach (Tile challenger in tiles)
            {
                if (TileContainsTarget(challenger))
                {
                    goodTiles.Add(challenger);
                }
            }

            if (goodTiles.Count == 0)
            {
                continue;
            }

            // One prey tile at this depth is chosen at random, and only the first step of the path
            // toward it is queued.
            int randomPick = BPRandom.Next(0, goodTiles.Count);
            NodeInfo nodeInfo = pathCalculator.GetPath(
                target.currentPosition.GetValue(),
                goodTiles[randomPick],
                this.target.moveableHeight.GetValue(),
                false);
            while(nodeInfo.previousNode != null && nodeInfo.previousNode.previousNode != null)
            {
                nodeInfo = nodeInfo.previousNode;
            }

            Tile newPosition = nodeInfo.node as Tile;

            PriorityBoardAct waaagh = new PriorityBoardAct((int)this.target, Priority.Move, false);
            waaagh.SetPreventivePreset_Move(this.target.currentPosition.GetValue(), newPosition);
            new AdjustValueEffects(waaagh,
                target.currentPosition.CreateValueChangeObject(newPosition));
            new PlayAnimationEffects(waaagh, EffectsEvent.Move((int) this.target, newPosition));
            return;
        }

        // cant find target nearby

        TryMoveNeighbouringTile();
    }

    /// <summary>
    /// Queues a Move-priority step to a random free neighbour; it returns false and queues nothing
    /// when no neighbour is free.
    /// </summary>
    private bool TryMoveNeighbouringTile()
    {
        Tile newPositionTile;
        if (!target.currentPosition.GetValue().TryGetRandomFreeNeighboringTile(
            this.target.moveableHeight.GetValue(), out newPositionTile))
        {
            return false;
        }

        PriorityBoardAct bah = new PriorityBoardAct((int)this.target, Priority.Move, false);
        bah.SetPreventivePreset_Move(this.target.currentPosition.GetValue(), newPositionTile);
        new AdjustValueEffects(bah,
            target.currentPosition.CreateValueChangeObject(newPositionTile));
        new PlayAnimationEffects(bah, EffectsEvent.Move((int) this.target, newPositionTile));

        return true;
    }
    /// <summary>
    /// A tile holds prey if any object on it passes the prey test in ActionResultsModel. The animal
    /// whisperer and the eagle feather each give an object a chance to be skipped, rolled anew on
    /// every call.
    /// </summary>
    private bool TileContainsTarget(Tile tile)
    {
        foreach (BoardObject bo in tile.boardObjects)
        {
            PassiveAnimalWhisperer whisper;
            if (bo.ContainsAddition(out whisper))
            {
                if(BPRandom.PassedRandomCheck(whisper.preventChance))
                {
                    continue;
                }
            }

            PassiveEagleFeather eagle;
            if (bo.ContainsAddition(out eagle))
            {
                if(BPRandom.PassedRandomCheck(eagle.preventChance))
                {
                    continue;
                }
            }
            // The prey decision comes from the object's relationship identifier, not from its
            // type.
            ActionResultsIdentifier id = bo.relationshipIdentifier.GetValue();
            if (DataManager.ActionResultsModel.IsCougarPrey(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Floods outward from the cougar's tile with a pending list kept sorted by depth, and returns
    /// the tiles reached at exactly depth. Neighbours are marked touched when first seen, blocking
    /// ones included, so a tile is queued from at most one route. Blocking tiles are marked but
    /// never queued, so the search cannot pass through them.
    /// </summary>
    private List<Tile> TilesAtRange(MapData mapData, int depth)
    {
        List<Tile> chickenDinner = new List<Tile>();
        List<Tile> touchedTiles = new List<Tile>();
        List<TileDepth> nextTiles = new List<TileDepth>();
        nextTiles.Add(new TileDepth(target.currentPosition.GetValue(), 0, -1));
        while (nextTiles.Count != 0)
        {
            TileDepth next = nextTiles[nextTiles.Count - 1];
            nextTiles.RemoveAt(nextTiles.Count - 1);
            // For depth 1 this yields the non-blocking direct neighbours.
            if (next.depth == depth)
            {
                chickenDinner.Add(next.tile);
            }
            // Tiles at the requested depth are not expanded, so the search never goes past it.
            if (next.depth < depth)
            {
                foreach (Tile nei in next.tile.neighboringTiles)
                {
                    if (touchedTiles.Contains(nei))
                    {
                        continue;
                    }
                    touchedTiles.Add(nei);
                    if (nei.IsBlocking(this.target.moveableHeight.GetValue()))
                    {
                        continue;
                    }
                    nextTiles.Add(new TileDepth(nei, next.depth + 1, next.depth));
                }

                // Reorders the pending stack by depth so the shallowest tile is taken next; the order
                // decides which route reaches a tile first.
                QuickSort(nextTiles, 0, nextTiles.Count - 1);
            }
        }

        return chickenDinner;
    }

    /// <summary>
    /// Search entry holding a tile, its step count from the start and its parent's depth.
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
    /// Recursive in-place quicksort over the range from low to high; an empty or one-element range
    /// is left unchanged.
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

    /// <summary>
    /// Lomuto partition with the comparison reversed: entries whose depth is at or above the pivot
    /// go left, which gives descending order. For example, depths 1, 2, 1 end as 2, 1, 1.
    /// </summary>
    private static int Partition(List<TileDepth> input, int low, int high)
    {
        float pivot = (float)input[high].depth;
        int i = low - 1;
        for (int j = low; j < high; j++)
        {
            if ((float)input[j].depth >= pivot)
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

    public override HazardAISaveData CreateSaveDataSub()
    {
        return new CougarAISaveData(this);
    }
}
