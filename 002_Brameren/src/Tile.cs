/*
 * Represents one board tile as a pathfinding node, holding its board objects, six direction links
 * and a separate neighbour list. The direction links drive straight-line walks, border distances,
 * neighbour picks and spawn-link scoring, and most of these skip tiles flagged as ghost unless
 * told otherwise. The neighboringTiles list instead drives radius searches, pathfinding
 * connections and local spawn scores. Each tile decides whether it blocks by checking its board
 * objects against a moveable height, and pathfinding asks each tile for its connections through
 * InsertConnectedNodes. Nearest-player lookups run a PathCalculator from this tile to each player
 * and break ties at random.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using LinqExtensions;

public class Tile : Node
{
    /// <summary>
    /// Starting spawn score of a tile before penalties; the spawn scoring callers treat a local
    /// score of exactly 0 as disqualifying.
    /// </summary>
    public const int C_TileSpawnScore = 100;

    /// <summary>
    /// Spawn penalties, both multiplied by the layout's tile count: the edge cost applies once to a
    /// tile with fewer than six neighbours, and the neighbour cost applies once per blocking or
    /// occupied neighbour.
    /// </summary>
    private static readonly int C_TileScoreEdgeCost = 20;
    private static readonly int C_TileScoreNeighbourCost = 25;

    public TileLocation tileLocation;

    /// <summary>
    /// Objects on this tile; any one of them can make the tile blocking or vision blocking, and any
    /// object at all gives the tile a local spawn score of 0.
    /// </summary>
    public List<BoardObject> boardObjects;

    /// <summary>
    /// Position handed to the pathfinding base class through GetLocation.
    /// </summary>
    public Vector2 pathFindingLocation;

    private bool playerSpawn;

    /// <summary>
    /// When set, direction lookups and neighbour helpers skip this tile unless their
    /// includeGhostTile argument is true.
    /// </summary>
    private bool ghostTile;

    /// <summary>
    /// Adjacency list kept apart from the six direction links; radius search, pathfinding
    /// connections and local spawn scores read this list, not the links.
    /// </summary>
    public List<Tile> neighboringTiles;
    public List<Tile> neighboringGhostTiles;

    /// <summary>
    /// Direction links; a null link means no tile lies that way, and every directional walk ends
    /// there.
    /// </summary>
    public Tile leftTile;
    public Tile rightTile;
    public Tile upLeftTile;
    public Tile upRightTile;
    public Tile downLeftTile;
    public Tile downRightTile;

    /// <summary>
    /// Starts with empty object and neighbour lists and null direction links, so links and
    /// neighbours have to be filled in after construction before any walk or search finds other
    /// tiles.
    /// </summary>
    public Tile(
        TileLocation tileLocation,
        Vector2 pathFindingLocation,
        bool playerSpawn,
        bool ghostTile
    )
    {
        this.tileLocation = tileLocation;
        this.playerSpawn = playerSpawn;
        this.ghostTile = ghostTile;
        this.pathFindingLocation = pathFindingLocation;

        boardObjects = new List<BoardObject>();
        neighboringTiles = new List<Tile>();
        neighboringGhostTiles = new List<Tile>();
    }

    /// <summary>
    /// Walks from this tile in one direction, counting steps, until it reaches the given tile
    /// (returns true, with distance as its step count) or hits a missing or ghost link (returns
    /// false). For example, a target two tiles to the right with direction Right yields distance 2.
    /// On false, distance holds the number of steps walked before the walk ended.
    /// </summary>
    public bool TryGetTileDistanceStraight(Tile tile, TileDirection tileDirection, out int distance)
    {
        distance = 0;

        Tile currentTile = this;
        while (currentTile.TryGetTileFromDirection(tileDirection, out currentTile))
        {
            distance++;
            if (currentTile == tile)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tries each TileDirection in enum order and outputs the first one along which the tile lies;
    /// this walk passes through ghost tiles. When no direction matches, it returns false and
    /// outputs Left.
    /// </summary>
    public bool TryGetTileDirectionStraight(Tile tile, out TileDirection tileDirection)
    {
        foreach (TileDirection item in Enum.GetValues(typeof(TileDirection)))
        {
            if (IsTileInDirection(tile, item))
            {
                tileDirection = item;
                return true;
            }
        }

        tileDirection = TileDirection.Left;
        return false;
    }

    /// <summary>
    /// Collects the tiles reached by walking in one direction, keeping those whose step count lies
    /// between minRange and maxRange inclusive. Steps start at 1, so a minRange of 0 acts like 1.
    /// For example, minRange 2 and maxRange 3 skip the first tile, keep the second and third, and
    /// stop at step 4. The walk also stops at a missing or ghost link.
    /// </summary>
    public List<Tile> GetTilesInStraightLine(
        TileDirection tileDirection,
        int minRange = 0,
        int maxRange = int.MaxValue,
        bool includeGhostTile = false
    )
    {
        int range = 0;
        var tiles = new List<Tile>();
        Tile selectedTile = this;
        while (true)
        {
            range++;
            // A failed step ends the line; if it fails before minRange is reached, the result is
            // empty.
            if (!selectedTile.TryGetTileFromDirection(tileDirection, out selectedTile))
            {
                break;
            }

            if (range >= minRange)
            {
                if (range <= maxRange)
                {
                    tiles.Add(selectedTile);
                    continue;
                }
                break;
            }
        }
        return tiles;
    }

    /// <summary>
    /// Returns this tile and every tile reachable through neighboringTiles within radius steps,
    /// ordered by step count from this tile. It works as a breadth-first search whose frontier list
    /// is kept sorted by descending depth, so the shallowest entry is always at the end. A radius
    /// of 0 returns only this tile.
    /// </summary>
    public List<Tile> GetTilesInRadius(int radius, bool includeGhostTile = false)
    {
        var tiles = new List<Tile>();
        var tempSearchedTiles = new List<Tile>();
        var tempSearchTiles = new List<TileDepth>();
        tempSearchTiles.Add(new TileDepth(this, 0, -1));
        // The start tile is marked as seen up front so no neighbour can queue it again.
        tempSearchedTiles.Add(this);

        while (tempSearchTiles.Count != 0)
        {
            // Takes the last entry, which after the sort below has the lowest depth.
            var currentTileDepth = tempSearchTiles[tempSearchTiles.Count - 1];
            tempSearchTiles.RemoveAt(tempSearchTiles.Count - 1);
            tiles.Add(currentTileDepth.tile);

            // Tiles at exactly the radius are kept in the result but not expanded.
            if (currentTileDepth.depth >= radius)
            {
                continue;
            }

            foreach (var tile in currentTileDepth.tile.neighboringTiles)
            {
                if (tempSearchedTiles.Contains(tile))
                {
                    continue;
                }

                // Tiles are marked when they are queued, not when they are taken, so each tile
                // enters the frontier and the result once.
                tempSearchedTiles.Add(tile);
                tempSearchTiles.Add(new TileDepth(tile, currentTileDepth.depth + 1, currentTileDepth.depth));
            }

            // Re-sorts the whole frontier after each expansion to keep it in descending depth
            // order.
            QuickSort(tempSearchTiles, 0, tempSearchTiles.Count - 1);
        }
        return tiles;
    }
    /// <summary>
    /// Frontier entry pairing a tile with its step count from the start tile.
    /// </summary>
    struct TileDepth
    {
        public int fromDepth;
        public int depth;
        public Tile tile;
        public TileDepth(Tile tile, int depth, int fromDepth) {
            this.tile = tile;
            this.depth = depth;
            this.fromDepth = fromDepth;
        }
    }
    /// <summary>
    /// Recursive quicksort over an inclusive index range; together with Partition it orders entries
    /// by descending depth, and a range of one entry or none is left unchanged.
    /// </summary>
    private static void QuickSort(List<TileDepth> input, int low, int high) {
        int pi = 0;
        if (low < high) {
            pi = Partition(input, low, high);
            QuickSort(input, low, pi - 1);
            QuickSort(input, pi + 1, high);
        }
    }

    /// <summary>
    /// Moves entries whose depth is at least the last entry's depth in front of the pivot slot.
    /// Returns the pivot's final index.
    /// </summary>
    private static int Partition(List<TileDepth> input, int low, int high) {
        float pivot = input[high].depth; 
        int i = (low - 1);
        for (int j = low; j < high; j++) {
            if (input[j].depth >= pivot) {
                i++;
                Swap(input, i, j);
            }
        }

        Swap(input, i + 1, high);
        return (i + 1);
    }

    /// <summary>
    /// Swaps two TileDepth values; because TileDepth is a struct, each list read gives a copy, so
    /// both slots have to be written back.
    /// </summary>
    private static void Swap(List<TileDepth> ar, int a, int b)
    {
	    TileDepth temp = ar[a];
	    ar[a] = ar[b];
	    ar[b] = temp;
    }

    /// <summary>
    /// Reports whether the tile lies anywhere along a straight walk from this tile; the walk passes
    /// through ghost tiles and stops only at a missing link.
    /// </summary>
    private bool IsTileInDirection(Tile tile, TileDirection tileDirection)
    {
        Tile selectedTile = this;

        while (selectedTile.TryGetTileFromDirection(tileDirection, out selectedTile, true))
        {
            if (selectedTile == tile)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resolves one direction to its link. Returns false when the link is null, or when it leads to
    /// a ghost tile and includeGhostTile is false.
    /// </summary>
    public bool TryGetTileFromDirection(
        TileDirection tileDirection,
        out Tile tile,
        bool includeGhostTile = false
    )
    {
        tile = null;

        switch (tileDirection)
        {
            case TileDirection.UpLeft:
                tile = upLeftTile;
                break;
            case TileDirection.UpRight:
                tile = upRightTile;
                break;
            case TileDirection.Left:
                tile = leftTile;
                break;
            case TileDirection.Right:
                tile = rightTile;
                break;
            case TileDirection.DownLeft:
                tile = downLeftTile;
                break;
            case TileDirection.DownRight:
                tile = downRightTile;
                break;
            default:
                break;
        }

        if (tile == null)
        {
            return false;
        }

        // In the ghost case the tile is already set, so on false the output can still hold that
        // ghost tile; callers have to go by the return value.
        if (includeGhostTile == false && tile.ghostTile)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Finds the tile that mirrors the given tile across this one. It takes the direction and step
    /// count from the given tile to this one, then walks the same number of steps further on. For
    /// example, a tile two steps left of this one gives the tile two steps right of it. Returns
    /// false when the tiles are not in line, when a ghost tile or missing link breaks either walk,
    /// or when the board ends first.
    /// </summary>
    public bool TryGetOppositeTile(Tile tile, out Tile oppositeTile)
    {
        if (!tile.TryGetTileDirectionStraight(this, out TileDirection tileDirection))
        {
            oppositeTile = null;
            return false;
        }

        if (!tile.TryGetTileDistanceStraight(this, tileDirection, out int distance))
        {
            oppositeTile = null;
            return false;
        }

        Tile currentTile = this;

        for (int i = 0; i < distance; i++)
        {
            if (!currentTile.TryGetTileFromDirection(tileDirection, out currentTile))
            {
                oppositeTile = null;
                return false;
            }
        }

        oppositeTile = currentTile;
        return true;
    }

    /// <summary>
    /// True when the tile is one of the six direction links; ghost tiles count here because no
    /// ghost check is made.
    /// </summary>
    public bool IsSurroundingTile(Tile tile)
    {
        if (leftTile == tile)
        {
            return true;
        }

        if (rightTile == tile)
        {
            return true;
        }

        if (upLeftTile == tile)
        {
            return true;
        }

        if (upRightTile == tile)
        {
            return true;
        }

        if (downLeftTile == tile)
        {
            return true;
        }

        if (downRightTile == tile)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Collects the non-null direction links, skipping ghost tiles unless they are included, and
    /// picks one with BPRandom; returns false with a null tile when none qualify.
    /// </summary>
    public bool TryGetRandomNeighboringTile(out Tile tile, bool includeGhostTile = false)
    {
        tile = null;

        List<Tile> tiles = new List<Tile>();
        AddToList(leftTile, tiles, includeGhostTile);
        AddToList(rightTile, tiles, includeGhostTile);
        AddToList(upLeftTile, tiles, includeGhostTile);
        AddToList(upRightTile, tiles, includeGhostTile);
        AddToList(downLeftTile, tiles, includeGhostTile);
        AddToList(downRightTile, tiles, includeGhostTile);

        if (tiles.Count == 0)
        {
            return false;
        }

        tile = tiles[BPRandom.Next(0, tiles.Count)];
        return true;
    }

    /// <summary>
    /// Works like GetNearestPlayerObject, but a player holding PassiveAnimalWhisperer or
    /// PassiveEagleFeather may be skipped. Each ability gets its own random roll against its
    /// preventChance on every call. Returns null when every player is skipped or there are no
    /// players.
    /// </summary>
    public PlayerObject GetNearestPlayerObjectIgnoringAnimalWhisperer(MapData mapData)
    {
        PathCalculator pathCalculator = new PathCalculator();

        var minDistance = int.MaxValue;
        var tileDistances = new List<KeyValuePair<NodeInfo, PlayerObject>>();

        foreach (var player in mapData.playerObjects)
        {
            if (player.ContainsAddition(out PassiveAnimalWhisperer passiveAnimalWhisperer))
            {
                if (BPRandom.PassedRandomCheck(passiveAnimalWhisperer.preventChance))
                {
                    continue;
                }
            }

            if (player.ContainsAddition(out PassiveEagleFeather passiveEagleFeather))
            {
                if (BPRandom.PassedRandomCheck(passiveEagleFeather.preventChance))
                {
                    continue;
                }
            }

            // A player's distance is the length of the path PathCalculator finds from this tile to
            // that player's current position.
            var nodeInfo = pathCalculator.GetPath(this, player.currentPosition.GetValue(), 1000);

            // A shorter path empties the tie list before the player is added below; for example,
            // lengths 5, 3 and 3 leave the last two players tied for the random pick.
            if (nodeInfo.length < minDistance)
            {
                minDistance = nodeInfo.length;
                tileDistances = new List<KeyValuePair<NodeInfo, PlayerObject>>();
            }

            if (nodeInfo.length == minDistance)
            {
                tileDistances.Add(new KeyValuePair<NodeInfo, PlayerObject>(nodeInfo, player));
            }
        }

        if (tileDistances.Count == 0)
        {
            return null;
        }

        var index = BPRandom.Next(0, tileDistances.Count);
        return tileDistances[index].Value;
    }

    /// <summary>
    /// Returns the player with the shortest path length from this tile, choosing at random among
    /// equal lengths, or null when mapData holds no players.
    /// </summary>
    public PlayerObject GetNearestPlayerObject(MapData mapData)
    {
        PathCalculator pathCalculator = new PathCalculator();

        var minDistance = int.MaxValue;
        var tileDistances = new List<KeyValuePair<NodeInfo, PlayerObject>>();

        foreach (var player in mapData.playerObjects)
        {
            var nodeInfo = pathCalculator.GetPath(this, player.currentPosition.GetValue(), 1000);

            if (nodeInfo.length < minDistance)
            {
                minDistance = nodeInfo.length;
                tileDistances = new List<KeyValuePair<NodeInfo, PlayerObject>>();
            }

            if (nodeInfo.length == minDistance)
            {
                tileDistances.Add(new KeyValuePair<NodeInfo, PlayerObject>(nodeInfo, player));
            }
        }

        if (tileDistances.Count == 0)
        {
            return null;
        }

        var index = BPRandom.Next(0, tileDistances.Count);
        return tileDistances[index].Value;
    }

    /// <summary>
    /// Returns true as soon as any of the six direction links passes IsFree, checking them in the
    /// same order as FreeNeighboringTiles.
    /// </summary>
    public bool ContainsFreeNeighboringTile(
        int moveableHeight,
        bool includeGhostTile = false
    )
    {
        if (IsFree(leftTile, moveableHeight, includeGhostTile))
        {
            return true;
        }

        if (IsFree(rightTile, moveableHeight, includeGhostTile))
        {
            return true;
        }

        if (IsFree(upLeftTile, moveableHeight, includeGhostTile))
        {
            return true;
        }

        if (IsFree(upRightTile, moveableHeight, includeGhostTile))
        {
            return true;
        }

        if (IsFree(downLeftTile, moveableHeight, includeGhostTile))
        {
            return true;
        }

        if (IsFree(downRightTile, moveableHeight, includeGhostTile))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts the direction links that pass IsFree, giving a value from 0 to 6.
    /// </summary>
    public int FreeNeighboringTiles(
        int moveableHeight,
        bool includeGhostTile = false
    )
    {
        var freeTiles = 0;
        if (IsFree(leftTile, moveableHeight, includeGhostTile))
        {
            freeTiles++;
        }

        if (IsFree(rightTile, moveableHeight, includeGhostTile))
        {
            freeTiles++;
        }

        if (IsFree(upLeftTile, moveableHeight, includeGhostTile))
        {
            freeTiles++;
        }

        if (IsFree(upRightTile, moveableHeight, includeGhostTile))
        {
            freeTiles++;
        }

        if (IsFree(downLeftTile, moveableHeight, includeGhostTile))
        {
            freeTiles++;
        }

        if (IsFree(downRightTile, moveableHeight, includeGhostTile))
        {
            freeTiles++;
        }

        return freeTiles;
    }

    /// <summary>
    /// Picks a random direction link among those that pass the same checks as IsFree; returns false
    /// with a null tile when none is free.
    /// </summary>
    public bool TryGetRandomFreeNeighboringTile(
        int moveableHeight,
        out Tile tile,
        bool includeGhostTile = false
    )
    {
        tile = null;

        List<Tile> tiles = new List<Tile>();

        AddToListIfFree(leftTile, tiles, moveableHeight, includeGhostTile);
        AddToListIfFree(rightTile, tiles, moveableHeight, includeGhostTile);
        AddToListIfFree(upLeftTile, tiles, moveableHeight, includeGhostTile);
        AddToListIfFree(upRightTile, tiles, moveableHeight, includeGhostTile);
        AddToListIfFree(downLeftTile, tiles, moveableHeight, includeGhostTile);
        AddToListIfFree(downRightTile, tiles, moveableHeight, includeGhostTile);

        if (tiles.Count == 0)
        {
            return false;
        }

        tile = tiles[BPRandom.Next(0, tiles.Count)];
        return true;
    }

    private void AddToList(Tile tile, List<Tile> tiles, bool includeGhostTile)
    {
        if (tile == null)
        {
            return;
        }

        if (includeGhostTile == false && tile.ghostTile)
        {
            return;
        }

        tiles.Add(tile);
    }

    /// <summary>
    /// A tile is free when it exists, does not block at the given moveable height, and is not a
    /// ghost tile unless ghost tiles are included.
    /// </summary>
    private bool IsFree(Tile tile, int moveableHeight, bool includeGhostTile)
    {
        if (tile == null)
        {
            return false;
        }

        if (tile.IsBlocking(moveableHeight))
        {
            return false;
        }

        if (includeGhostTile == false && tile.ghostTile)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Applies the same three checks as IsFree before adding the tile.
    /// </summary>
    private void AddToListIfFree(
        Tile tile,
        List<Tile> tiles,
        int moveableHeight,
        bool includeGhostTile
    )
    {
        if (tile == null)
        {
            return;
        }

        if (tile.IsBlocking(moveableHeight))
        {
            return;
        }

        if (includeGhostTile == false && tile.ghostTile)
        {
            return;
        }

        tiles.Add(tile);
    }

    public string TileLocationToString()
    {
        return $"{tileLocation.x}.{tileLocation.y}";
    }

    public bool IsGhostTile()
    {
        return ghostTile;
    }

    public bool IsPlayerSpawn()
    {
        return playerSpawn;
    }

    /// <summary>
    /// True when any object on the tile reports vision blocking; an empty tile never blocks vision.
    /// </summary>
    public bool IsVisionBlocking()
    {
        foreach (var boardObject in boardObjects)
        {
            if (boardObject.IsVisionBlocking())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any object's blocking height is at least moveableHeight. With the default of 0,
    /// any object with a non-negative blocking height blocks; with moveableHeight 2, an object of
    /// blocking height 1 does not. A tile with no objects never blocks.
    /// </summary>
    public bool IsBlocking(int moveableHeight = 0)
    {
        foreach (var boardObject in boardObjects)
        {
            if (boardObject.blockingHeight.GetValue() >= moveableHeight)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends this tile's pathfinding connections to nodes without clearing the list. Each
    /// non-blocking neighbour costs 1. When jumping, a blocking neighbour that holds an obstacle,
    /// resolve or player object can be jumped over: the tiles beyond it, straight on and to either
    /// side of that line, are added at cost 2 if they exist, are not ghost tiles and do not block.
    /// The same landing tile can be added more than once through different neighbours.
    /// </summary>
    public override void InsertConnectedNodes(
        List<NodeConnection> nodes,
        int moveableHeight,
        bool jumping
    )
    {
        foreach (var tile in neighboringTiles)
        {
            if (!tile.IsBlocking(moveableHeight))
            {
                nodes.Add(new NodeConnection(tile, 1));
                continue;
            }

            if (!jumping)
            {
                continue;
            }

            if (!tile.boardObjects.AnySafe(i =>
                i is ObstacleObject ||
                i is ResolveObject ||
                i is PlayerObject))
            {
                continue;
            }

            // The direction from this tile to the neighbour sets the jump line; if no straight
            // direction is found, the output falls back to Left.
            TryGetTileDirectionStraight(tile, out TileDirection tileDirection);

            TileDirection tileDirectionLeft = tileDirection.RotateLeft();
            TileDirection tileDirectionRight = tileDirection.RotateRight();

            if (tile.TryGetTileFromDirection(tileDirection, out Tile nextTile)
                && !nextTile.IsBlocking(moveableHeight)
            )
            {
                nodes.Add(new NodeConnection(nextTile, 2));
            }

            if (tile.TryGetTileFromDirection(tileDirectionLeft, out nextTile)
                && !nextTile.IsBlocking(moveableHeight)
            )
            {
                nodes.Add(new NodeConnection(nextTile, 2));
            }

            if (tile.TryGetTileFromDirection(tileDirectionRight, out nextTile)
                && !nextTile.IsBlocking(moveableHeight)
            )
            {
                nodes.Add(new NodeConnection(nextTile, 2));
            }
        }
    }

    /// <summary>
    /// True when the border lies within outsideDistance steps in any of the six directions; for
    /// example, an edge tile with distance 0 to the left counts as outside for any outsideDistance
    /// of 0 or more.
    /// </summary>
    public bool IsOutsideTile(int outsideDistance, bool includeGhostTiles = false)
    {
        int distance = DistanceToBorder(TileDirection.Left, includeGhostTiles);
        if (distance <= outsideDistance)
        {
            return true;
        }

        distance = DistanceToBorder(TileDirection.Right, includeGhostTiles);
        if (distance <= outsideDistance)
        {
            return true;
        }

        distance = DistanceToBorder(TileDirection.UpLeft, includeGhostTiles);
        if (distance <= outsideDistance)
        {
            return true;
        }

        distance = DistanceToBorder(TileDirection.UpRight, includeGhostTiles);
        if (distance <= outsideDistance)
        {
            return true;
        }

        distance = DistanceToBorder(TileDirection.DownLeft, includeGhostTiles);
        if (distance <= outsideDistance)
        {
            return true;
        }

        distance = DistanceToBorder(TileDirection.DownRight, includeGhostTiles);
        if (distance <= outsideDistance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when the border is at least insideDistance steps away in all six directions; with
    /// the same ghost setting, IsInsideTile(n + 1) always equals !IsOutsideTile(n).
    /// </summary>
    public bool IsInsideTile(int insideDistance, bool includeGhostTiles = false)
    {
        int distance = DistanceToBorder(TileDirection.Left, includeGhostTiles);
        if (distance < insideDistance)
        {
            return false;
        }

        distance = DistanceToBorder(TileDirection.Right, includeGhostTiles);
        if (distance < insideDistance)
        {
            return false;
        }

        distance = DistanceToBorder(TileDirection.UpLeft, includeGhostTiles);
        if (distance < insideDistance)
        {
            return false;
        }

        distance = DistanceToBorder(TileDirection.UpRight, includeGhostTiles);
        if (distance < insideDistance)
        {
            return false;
        }

        distance = DistanceToBorder(TileDirection.DownLeft, includeGhostTiles);
        if (distance < insideDistance)
        {
            return false;
        }

        distance = DistanceToBorder(TileDirection.DownRight, includeGhostTiles);
        if (distance < insideDistance)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Counts the tiles between this one and the border in one direction, where the border is a
    /// missing link, or a ghost tile unless ghost tiles are included. An edge tile gives 0, and the
    /// tile one step further in gives 1.
    /// </summary>
    private int DistanceToBorder(TileDirection tileDirection, bool includeGhostTiles = false)
    {
        // Starts at -1 because the loop also counts the failing step; with one tile to the left,
        // the first pass moves and gives 0, and the second pass fails and gives 1.
        int distance = -1;
        Tile tile = this;
        while (tile != null)
        {
            if (!tile.TryGetTileFromDirection(tileDirection, out tile, includeGhostTiles))
            {
                // Needed because a failed lookup can still output a ghost tile, which would keep
                // the loop running past the border.
                tile = null;
            }
            distance++;
        }
        return distance;
    }

    public override Vector2 GetLocation()
    {
        return pathFindingLocation;
    }

    /// <summary>
    /// Scores this tile as part of a spawn layout of tileCount tiles. The score is 0 when the tile
    /// holds any object. Otherwise it is 100, minus 20 times tileCount if the tile has fewer than
    /// six neighbours, minus 25 times tileCount for each neighbour that blocks or holds objects.
    /// For example, tileCount 3 with four neighbours, one of them occupied, gives 100 - 60 - 75 =
    /// -35. The result can be negative, and callers treat only exactly 0 as disqualifying.
    /// </summary>
    private int CalculateLocalSpawnScore(int tileCount)
    {
        if (IsBlocking(0))
        {
            return 0;
        }

        if (boardObjects.Count > 0)
        {
            return 0;
        }

        int score = C_TileSpawnScore;

        if (neighboringTiles.Count < 6)
        {
            score -= C_TileScoreEdgeCost * tileCount;
        }

        foreach (var neighboringTile in neighboringTiles)
        {
            if (neighboringTile.IsBlocking(0) || neighboringTile.boardObjects.Count > 0)
            {
                score -= C_TileScoreNeighbourCost * tileCount;
            }
        }

        return score;
    }

    /// <summary>
    /// Sums the local spawn scores of the tiles along one link, from curDepth up to link.depth
    /// steps away, recursing one tile at a time. It returns 0 for the whole link when any of those
    /// tiles scores exactly 0, and the sum stops early at a missing or ghost link.
    /// </summary>
    public int GetAllScoresForLink(TileLink link, int tileCount, int curDepth)
    {
        int score = 0;
        // Each recursion level repeats this check on the tiles still ahead of it.
        if (GetAllTilesForLink(link, curDepth).Any(t => t.CalculateLocalSpawnScore(tileCount) == 0))
        {
            return 0;
        }
        if (link.depth >= curDepth)
        {
            if (TryGetTileFromDirection(link.direction, out Tile tile))
            {
                var localScore = tile.CalculateLocalSpawnScore(tileCount);
                if (localScore == 0)
                {
                    return 0;
                }

                score += localScore;
                score += tile.GetAllScoresForLink(link, tileCount, curDepth: curDepth + 1);
            }
        }
        return score;
    }

    /// <summary>
    /// Returns this tile followed by the tiles along each link in turn; overlapping links can list
    /// a tile more than once.
    /// </summary>
    public Tile[] GetAllTilesWithLink(TileLink[] links)
    {
        List<Tile> tiles = new List<Tile>();
        tiles.Add(this);

        for (int i = 0; i < links.Length; i++)
        {
            tiles.AddRange(GetAllTilesForLink(links[i], 1));
        }
        return tiles.ToArray();
    }

    /// <summary>
    /// Returns up to link.depth - curDepth + 1 tiles walked in the link's direction, so with
    /// curDepth 1 a link of depth 3 gives up to three tiles; a missing or ghost link cuts the list
    /// short.
    /// </summary>
    private List<Tile> GetAllTilesForLink(TileLink link, int curDepth)
    {
        var tiles = new List<Tile>();

        if (link.depth >= curDepth)
        {
            if (TryGetTileFromDirection(link.direction, out Tile tile))
            {
                curDepth++;

                tiles.Add(tile);
                tiles.AddRange(tile.GetAllTilesForLink(link, curDepth));
            }
        }
        return tiles;
    }

    /// <summary>
    /// Averages the spawn score over a layout. The tile count is this tile plus each link's depth,
    /// and the local score and per-link scores are summed and integer-divided by that count. For
    /// example, one link of depth 1 over two empty tiles, each with six empty neighbours, scores
    /// (100 + 100) / 2 = 100. A link containing a tile that scores 0 adds 0 rather than zeroing the
    /// total, and an empty layout gives a tile count of 1 and returns the local score.
    /// </summary>
    public int CalculateTotalSpawnScore(TileLink[] layout)
    {
        var tileCount = 1;
        for (int i = 0; i < layout.Length; i++)
        {
            tileCount += layout[i].depth;
        }

        var score = CalculateLocalSpawnScore(tileCount);
        for (int i = 0; i < layout.Length; i++)
        {
            score += GetAllScoresForLink(layout[i], tileCount, 1);
        }
        return score / tileCount;
    }

    /// <summary>
    /// Gives the BoardManager's ResolveTileCollector when a BoardManager singleton exists in the
    /// scene, and null otherwise.
    /// </summary>
    ResolveTileCollector ResolveTileCollector
    {
        get
        {
            if (SingleSceneSingleton<BoardManager>.Exists)
            {
                return SingleSceneSingleton<BoardManager>.Instance.ResolveTileCollector;
            }
            else
            {
                return null;
            }
        }
    }
}
