/*
 * Builds the hex-style tile grid for a map from its generation data. CreateMap spawns the playable
 * tiles first, then a one-tile ring around them as ghost tiles. The playable set serves as an
 * exclusion list, so no position is created twice. It then merges the playable tiles into the
 * ghost dictionary and links every tile to its up to six neighbours in that combined set. Even
 * rows are shifted half a tile left in world space, and the row and column bounds depend on the
 * map's X and Y positioning settings.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static class MapGeneration
{
    public static TileCollection CreateMap(MapIdentifier mapIdentifier)
    {
        MapGenerationData mapGenerationData = DataManager.MapModel.GetMapGenerationData(mapIdentifier);
        Dictionary<TileLocation, Tile> tiles = new Dictionary<TileLocation, Tile>();
        Dictionary<TileLocation, Tile> ghostTiles = new Dictionary<TileLocation, Tile>();

        // Playable tiles are spawned first because the ghost pass below needs them as its
        // checkTiles, so it only fills positions outside the playable area.
        SpawnTiles(ref tiles, mapGenerationData, 0, 0, false);
        SpawnTiles(ref ghostTiles, mapGenerationData, 1, 1, true, tiles);

        // Merged after both spawns so ghostTiles ends up as the full grid. The neighbour pass runs
        // over it, so ring tiles get links too.
        foreach (var keyValuePair in tiles)
        {
            ghostTiles.Add(keyValuePair.Key, keyValuePair.Value);
        }

        SetNeighboringTiles(mapGenerationData, ghostTiles);

        return new TileCollection(tiles, ghostTiles);
    }

    private static void SetNeighboringTiles(MapGenerationData mapGenerationData, Dictionary<TileLocation, Tile> tiles)
    {
        foreach (KeyValuePair<TileLocation, Tile> keyValuePair in tiles)
        {
            // Neighbours in the rows above and below sit at x + boost and x + boost + 1. On even
            // rows boost is −1, so tile (3,2) links up to (2,3) and (3,3). On odd rows boost is 0,
            // so tile (3,3) links up to (3,4) and (4,4). This matches CreateTile shifting even
            // rows half a tile left.
            short boost = (short)(keyValuePair.Key.y % 2 == 1 ? 0 : -1);

            TileLocation tileLocation = keyValuePair.Key;
            tileLocation.x++;
            Tile tileCandidate;
            if (tiles.TryGetValue(tileLocation, out tileCandidate))
            {
                keyValuePair.Value.rightTile = tileCandidate;
                // Every neighbour goes into neighboringGhostTiles, but only non-ghost neighbours
                // go into neighboringTiles.
                keyValuePair.Value.neighboringGhostTiles.Add(tileCandidate);
                if (!tileCandidate.IsGhostTile())
                {
                    keyValuePair.Value.neighboringTiles.Add(tileCandidate);
                }
            }
            tileLocation = keyValuePair.Key;
            tileLocation.x--;
            if (tiles.TryGetValue(tileLocation, out tileCandidate))
            {
                keyValuePair.Value.leftTile = tileCandidate;
                keyValuePair.Value.neighboringGhostTiles.Add(tileCandidate);
                if (!tileCandidate.IsGhostTile())
                {
                    keyValuePair.Value.neighboringTiles.Add(tileCandidate);
                }
            }

            tileLocation = keyValuePair.Key;
            tileLocation.y++;
            tileLocation.x += boost;
            if (tiles.TryGetValue(tileLocation, out tileCandidate))
            {
                keyValuePair.Value.upLeftTile = tileCandidate;
                keyValuePair.Value.neighboringGhostTiles.Add(tileCandidate);
                if (!tileCandidate.IsGhostTile())
                {
                    keyValuePair.Value.neighboringTiles.Add(tileCandidate);
                }
            }
            tileLocation = keyValuePair.Key;
            tileLocation.y++;
            tileLocation.x += (short)(boost + 1);
            if (tiles.TryGetValue(tileLocation, out tileCandidate))
            {
                keyValuePair.Value.upRightTile = tileCandidate;
                keyValuePair.Value.neighboringGhostTiles.Add(tileCandidate);
                if (!tileCandidate.IsGhostTile())
                {
                    keyValuePair.Value.neighboringTiles.Add(tileCandidate);
                }
            }

            tileLocation = keyValuePair.Key;
            tileLocation.y--;
            tileLocation.x += boost;
            if (tiles.TryGetValue(tileLocation, out tileCandidate))
            {
                keyValuePair.Value.downLeftTile = tileCandidate;
                keyValuePair.Value.neighboringGhostTiles.Add(tileCandidate);
                if (!tileCandidate.IsGhostTile())
                {
                    keyValuePair.Value.neighboringTiles.Add(tileCandidate);
                }
            }
            tileLocation = keyValuePair.Key;
            tileLocation.y--;
            tileLocation.x += (short)(boost + 1);
            if (tiles.TryGetValue(tileLocation, out tileCandidate))
            {
                keyValuePair.Value.downRightTile = tileCandidate;
                keyValuePair.Value.neighboringGhostTiles.Add(tileCandidate);
                if (!tileCandidate.IsGhostTile())
                {
                    keyValuePair.Value.neighboringTiles.Add(tileCandidate);
                }
            }
        }
    }

    private static void SpawnTiles(ref Dictionary<TileLocation, Tile> tiles, MapGenerationData mapGenerationData, int extraWidth, int extraHeight, bool ghostTile)
    {
        SpawnTiles(ref tiles, mapGenerationData, extraWidth, extraHeight, ghostTile, new Dictionary<TileLocation, Tile>());
    }

    private static void SpawnTiles(ref Dictionary<TileLocation, Tile> tiles, MapGenerationData mapGenerationData, int extraWidth, int extraHeight, bool ghostTile, Dictionary<TileLocation, Tile> checkTiles)
    {
        // Open and Closed maps start the main loop one row higher because row 1 is built
        // separately below with its own width rules.
        int maxHeigth;
        if(mapGenerationData.tilePositioningY == TilePositioningY.Closed || mapGenerationData.tilePositioningY == TilePositioningY.Open)
        {
            maxHeigth = 2;
        }
        else
        {
            maxHeigth = 1;
        }

        int lowestHeight;
        // Closed and ClosedBottom stop one row short because the highest row (y = height) is built
        // by the last block with its own width rules.
        if(mapGenerationData.tilePositioningY == TilePositioningY.Closed || mapGenerationData.tilePositioningY == TilePositioningY.ClosedBottom)
        {
            lowestHeight = mapGenerationData.height - 1;
        }
        else
        {
            lowestHeight = mapGenerationData.height;
        }

        // extraHeight and extraWidth widen every range by that amount on each side. With 1 this
        // yields the ghost ring, while CreateTile skips positions already in checkTiles.
        for (int i = maxHeigth - extraHeight; i <= lowestHeight + extraHeight; i++)
        {
            bool tileHeightEvenOrOdd = i % 2 == 0;

            int maxWidth;
            int lowestWidth;
            // Only even rows vary by X setting. With width 5, Thick gives x 1..6, Open gives x
            // 2..6 and Thin gives x 2..5. Odd rows, and even rows under any other setting, give x
            // 1..5.
            if (tileHeightEvenOrOdd && mapGenerationData.tilePositioningX == TilePositioningX.Open)
            {
                maxWidth = 1;
                lowestWidth = 2;
            }
            else if(tileHeightEvenOrOdd && mapGenerationData.tilePositioningX == TilePositioningX.Thick)
            {
                maxWidth = 1;
                lowestWidth = 1;
            }
            else if(tileHeightEvenOrOdd && mapGenerationData.tilePositioningX == TilePositioningX.Thin)
            {
                maxWidth = 0;
                lowestWidth = 2;
            }
            else
            {
                maxWidth = 0;
                lowestWidth = 1;
            }
            for (int j = lowestWidth - extraWidth; j <= mapGenerationData.width + maxWidth + extraWidth; j++)
            {
                CreateTile(ref tiles, mapGenerationData, j, i, ghostTile, checkTiles);
            }
        }

        if(mapGenerationData.tilePositioningY == TilePositioningY.Open || mapGenerationData.tilePositioningY == TilePositioningY.Closed)
        {
            int maxWidth;
            int lowestWidth;
            // True when row 1 − extraHeight is even. That is the ghost pass, where this row is row
            // 0; the real pass builds row 1 through the other branches. For example, with width 5
            // and Thin on the real pass, x runs 2..4.
            bool tileHeightEvenOrOdd = !(extraHeight % 2 == 0);
            if (tileHeightEvenOrOdd)
            {
                if(mapGenerationData.tilePositioningX == TilePositioningX.Thick)
                {
                    maxWidth = 0;
                    lowestWidth = 1;
                }
                else
                {
                    maxWidth = 0;
                    lowestWidth = 2;
                }
            }
            else if(mapGenerationData.tilePositioningX == TilePositioningX.Open)
            {
                maxWidth = 0;
                lowestWidth = 2;
            }
            else if(mapGenerationData.tilePositioningX == TilePositioningX.Thick)
            {
                maxWidth = 0;
                lowestWidth = 1;
            }
            else if(mapGenerationData.tilePositioningX == TilePositioningX.Thin)
            {
                maxWidth = -1;
                lowestWidth = 2;
            }
            else
            {
                maxWidth = -1;
                lowestWidth = 1;
            }

            for (int i = lowestWidth - extraWidth; i <= mapGenerationData.width + maxWidth + extraWidth; i++)
            {
                CreateTile(ref tiles, mapGenerationData, i, 1 - extraHeight, ghostTile, checkTiles);
            }
        }

        // Only maps taller than one row get this extra row at y = height + extraHeight.
        bool lastLineNecessary = mapGenerationData.height > 1;
        if (lastLineNecessary)
        {
            if(mapGenerationData.tilePositioningY == TilePositioningY.ClosedBottom || mapGenerationData.tilePositioningY == TilePositioningY.Closed)
            {
                int maxWidth;
                int lowestWidth;
                // True when that highest row is even, in which case x runs 2..width regardless of
                // the X setting.
                bool tileHeightEvenOrOdd = (mapGenerationData.height + extraHeight) % 2 == 0;
                if (tileHeightEvenOrOdd)
                {
                    maxWidth = 0;
                    lowestWidth = 2;
                }
                else if(mapGenerationData.tilePositioningX == TilePositioningX.Open)
                {
                    maxWidth = 0;
                    lowestWidth = 2;
                }
                else if(mapGenerationData.tilePositioningX == TilePositioningX.Thick)
                {
                    maxWidth = 0;
                    lowestWidth = 1;
                }
                else if(mapGenerationData.tilePositioningX == TilePositioningX.Thin)
                {
                    maxWidth = -1;
                    lowestWidth = 2;
                }
                else
                {
                    maxWidth = -1;
                    lowestWidth = 1;
                }

                for (int i = lowestWidth - extraWidth; i <= mapGenerationData.width + maxWidth + extraWidth; i++)
                {
                    CreateTile(ref tiles, mapGenerationData, i, mapGenerationData.height + extraHeight, ghostTile, checkTiles);
                }
            }
        }
    }

    private static void CreateTile(ref Dictionary<TileLocation, Tile> tiles, MapGenerationData mapGenerationData, int x, int y, bool ghostTile, Dictionary<TileLocation, Tile> checkTiles)
    {
        // A tile is a spawn point when any playerSpawnLocations entry has the same grid x and y.
        // The check runs for every created tile, ring tiles included.
        bool isSpawn = Array.Exists(mapGenerationData.playerSpawnLocations, item => item.x == x && item.y == y);
        TileLocation tileLocation = new TileLocation((short)x, (short)y);
        // For world position, x stays as is except that even rows move 0.5 left, and y is halved.
        // So grid (3,2) lands at (2.5, 1) and grid (3,3) at (3, 1.5).
        float worldPositionX = x;
        if (y % 2 == 0)
        {
            worldPositionX -= 0.5f;
        }
        float worldPositionY = y / 2f;
        Vector2 worldPosition = new Vector2(worldPositionX, worldPositionY);
        // The first tile created at a location wins. Later attempts, including those from
        // overlapping row ranges, are ignored, and positions in checkTiles are never created here.
        if (!tiles.ContainsKey(tileLocation) && !checkTiles.ContainsKey(tileLocation))
        {
            Tile tile = new Tile(tileLocation, worldPosition, isSpawn, ghostTile);
            tiles.Add(tile.tileLocation, tile);
        }
    }
}
