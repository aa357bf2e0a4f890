/*
 * Decides once per turn how many map objects to place, which ones, and where each one fits.
 * SpawnObjectsForTurn rolls a count from chained chances, filters candidates by each object's turn
 * window and alive cap, and picks by weight. Each pick calls TrySpawnAtRandomLocation, which asks
 * TryGetRandomTilesToSpawnOn for tiles. That search scores every tile in the object's area for
 * each allowed orientation of its shape, expressed as TileLink arrays, then draws a layout and a
 * tile. Turn 0 is the initial spawn and uses its own chance table.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

public class MapObjectSpawner
{
    private MapSpawnData data;

    public MapObjectSpawner(MapSpawnData data)
    {
        this.data = data;
    }

    public List<BoardObject> SpawnObjectsForTurn(MapData mapData, int turn)
    {
        // Turn 0 skips the spawner-wide turn window so the initial spawn always gets its rolls.
        if (turn != 0)
        {
            if (turn < data.minSpawnTimer || turn > data.maxSpawnTimer)
            {
                return new List<BoardObject>();
            }
        }

        int spawnAmount = 0;
        float[] spawnChances = (turn == 0) ? data.initialSpawnChances: data.spawnChances;
        // Chances are chained: each entry is rolled only while all earlier ones succeeded, and the
        // first roll above its chance stops counting. With [0.8, 0.5], a pass then a fail gives
        // one spawn; an empty array gives none.
        for (int i = 0; i < spawnChances.Length; i++)
        {
            if (BPRandom.NextDouble() > spawnChances[i])
            {
                break;
            }
            spawnAmount++;
        }

        if (spawnAmount == 0)
        {
            return new List<BoardObject>();
        }

        List<MapSpawnObject> availableSpawns = new List<MapSpawnObject>();
        int totalWeight = 0;

        for (int i = 0; i < data.mapSpawnObjects.Length; i++)
        {
            MapSpawnObject mapSpawnObject = data.mapSpawnObjects[i];
            // Each object's own turn window applies even on turn 0, so an object needs a window
            // that includes 0 to appear in the initial spawn.
            if(turn < mapSpawnObject.spawnDetails.minSpawnTimer || turn > mapSpawnObject.spawnDetails.maxSpawnTimer)
            {
                continue;
            }

            // A maxAlive of 0 skips the cap. Otherwise the room left is maxAlive minus the
            // matching live board objects, and an object with no room is left out.
            if(mapSpawnObject.spawnDetails.maxAlive != 0)
            {
                string stringIdentifier = mapSpawnObject.GetStringIdentifier();
                int currentAmountAlive = mapData.GetBoardObjectCountOfType(mapSpawnObject.mapSpawnObjectType, stringIdentifier);
                mapSpawnObject.PossibleSpawnsLeft = mapSpawnObject.spawnDetails.maxAlive - currentAmountAlive;
                if(mapSpawnObject.PossibleSpawnsLeft <= 0)
                {
                    continue;
                }
            }

            totalWeight += mapSpawnObject.spawnDetails.weight;
            availableSpawns.Add(mapSpawnObject);
        }
        if(totalWeight == 0)
        {
            return new List<BoardObject>();
        }

        List<BoardObject> spawnedObjects = new List<BoardObject>();
        for (int i = 0; i < spawnAmount; i++)
        {
            // Cumulative weight pick: with weights 3 and 1, rolls 0–2 choose the first object and
            // a roll of 3 chooses the second.
            int randomWeightValue = BPRandom.Next(0, totalWeight);
            int currentWeightValue = 0;
            for (int j = 0; j < availableSpawns.Count; j++)
            {
                MapSpawnObject mapSpawnObject = availableSpawns[j];
                int weight = mapSpawnObject.spawnDetails.weight;
                currentWeightValue += weight;
                if (randomWeightValue < currentWeightValue)
                {
                    //spawn
                    BoardObject spawnedObject;
                    // If no tile fits, the object is dropped from the candidates and its weight
                    // subtracted for the rest of this turn only; it is considered again next turn.
                    if (TrySpawnAtRandomLocation(mapData, mapSpawnObject, turn, out spawnedObject))
                    {
                        spawnedObjects.Add(spawnedObject);
                        mapSpawnObject.PossibleSpawnsLeft -= 1;

                        // An object that reaches its cap is removed and its weight subtracted, so
                        // later picks this turn cannot choose it.
                        if (mapSpawnObject.PossibleSpawnsLeft <= 0)
                        {
                            availableSpawns.RemoveAt(j--);
                            totalWeight -= weight;
                        }
                    }
                    else
                    {
                        //failed to spawn do try next time
                        availableSpawns.RemoveAt(j--);
                        totalWeight -= weight;
                    }
                    break;
                }
            }
        }

        return spawnedObjects;
    }

    private bool TrySpawnAtRandomLocation(MapData mapData, MapSpawnObject mapSpawnObject, int turn, out BoardObject boardObject)
    {
        boardObject = null;
        Tile[] tilesToSpawnOn;

        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, mapSpawnObject.mapSpawnObjectType, null, mapSpawnObject.identifier, string.Empty);

        if(!TryGetRandomTilesToSpawnOn(mapData, boardObjectIdentifier, out tilesToSpawnOn))
        {
            return false;
        }

        boardObject = boardObjectIdentifier.CreateBoardObject(tilesToSpawnOn);
        if (boardObject == null)
        {
            return false;
        }

        // A non-zero minLifetime attaches a LimitedLifetimeAilment with a lifetime rolled from
        // minLifetime and maxLifetime. A minLifetime of 0 leaves the object without one.
        if(mapSpawnObject.spawnDetails.minLifetime != 0)
        {
            short randomLifetime = (short)BPRandom.Next(mapSpawnObject.spawnDetails.minLifetime, mapSpawnObject.spawnDetails.maxLifetime);
            new LimitedLifetimeAilment(mapData, boardObject, randomLifetime);
        }
        Debug.Log("SPAWNING " + mapSpawnObject.identifier + " at " + tilesToSpawnOn[0].tileLocation.ToString());

        return true;
    }

    public bool TryGetRandomTilesToSpawnOn(MapData mapData, BoardObjectIdentifier boardObjectIdentifier, out Tile[] tilesToSpawnOn)
    {
        // The area type selects the tile pool: insideTiles, outsideTiles, or all playable tiles
        // for any other value.
        MapAreaType mapAreaType = boardObjectIdentifier.GetMapAreaType();
        ObjectShape objectShape = boardObjectIdentifier.GetObjectShape();
        int objectSize = boardObjectIdentifier.GetObjectSize();

        // Preset so a false return still leaves a one-slot array whose entry is null.
        tilesToSpawnOn = new Tile[1];

        List<LayoutScore> availableScores = new List<LayoutScore>();

        List<Tile> possibleTiles;
        switch (mapAreaType)
        {
            case MapAreaType.Inside:
                possibleTiles = mapData.insideTiles;
                break;
            case MapAreaType.Outside:
                possibleTiles = mapData.outsideTiles;
                break;
            default:
                possibleTiles = mapData.tiles.Values.ToListSafe();
                break;
        }
        List<TileLink[]> possibleDirections = GetPossibleDirectionsForShapeSize(objectShape, objectSize);

        for (int layoutIndex = 0; layoutIndex < possibleDirections.Count; layoutIndex++)
        {
            LayoutScore layoutScore = new LayoutScore(layoutIndex, possibleDirections[layoutIndex]);

            foreach (Tile tile in possibleTiles)
            {
                // Each tile is scored against the layout's links, and only tiles scoring above 60
                // that the identifier accepts count. For example, tiles scoring 70 and 90 pass
                // while one scoring 60 does not, giving the layout a weight of 160.
                int tileTotalSpawnScore = tile.CalculateTotalSpawnScore(possibleDirections[layoutIndex]);

                int minScoreForSpawn = 60;
                if (minScoreForSpawn >= tileTotalSpawnScore)
                {
                    continue;
                }

                if (!boardObjectIdentifier.CanSpawnBoardObject(tile))
                {
                    continue;
                }

                layoutScore.totalWeight += tileTotalSpawnScore;
                layoutScore.spawnableTiles.Add(tile);
            }
            // Layouts with no qualifying tile are dropped, so the draw below only considers
            // orientations that can actually be placed.
            if (layoutScore.totalWeight > 0)
            {
                availableScores.Add(layoutScore);
            }
        }

        if (availableScores.Count == 0)
        {
            return false;
        }

        // The layout is chosen uniformly, not by its weight; the tile within it is then chosen by
        // score.
        int randomAvailableScoreIndex = BPRandom.Next(0, availableScores.Count);
        LayoutScore randomLayoutScore = availableScores[randomAvailableScoreIndex];

        int randomTileValue = BPRandom.Next(0, randomLayoutScore.totalWeight);
        int currentWeightValue = 0;
        for (int i = 0; i < randomLayoutScore.spawnableTiles.Count; i++)
        {
            Tile spawnTile = randomLayoutScore.spawnableTiles[i];
            // The score is recomputed rather than stored, so it must match the first pass for the
            // cumulative sums to reach totalWeight. With scores 70 and 90, rolls 0–69 pick the
            // first tile and 70–159 the second.
            int score = spawnTile.CalculateTotalSpawnScore(possibleDirections[randomLayoutScore.layoutIndex]);
            currentWeightValue += score;
            if (randomTileValue < currentWeightValue)
            {
                // Expands the chosen middle tile along the layout's links into the full set of
                // tiles the object covers.
                tilesToSpawnOn = spawnTile.GetAllTilesWithLink(randomLayoutScore.links);
                return true;
            }
        }

        return false;
    }

    private List<TileLink[]> GetPossibleDirectionsForShapeSize(ObjectShape shape, int size)
    {
        // A single tile needs no links; the one empty layout still lets every tile be scored.
        // Hazards report the Default shape, which is a single tile too.
        if (shape == ObjectShape.Tile || shape == ObjectShape.Default)
        {
            return new List<TileLink[]> { new TileLink[0] };
        }

        List<TileLink[]> linksPerLayoutVariant = new List<TileLink[]>();
        if (shape == ObjectShape.LineAny)
        {
            // LineAny and TriangleAny expand into all their orientations (three lines, two
            // triangles), and each orientation becomes its own layout index.
            linksPerLayoutVariant.Add(this.GetLinksForShape(ObjectShape.LineHorizontal, size));
            linksPerLayoutVariant.Add(this.GetLinksForShape(ObjectShape.LineLeft, size));
            linksPerLayoutVariant.Add(this.GetLinksForShape(ObjectShape.LineRight, size));
        }
        else if (shape == ObjectShape.TriangleAny)
        {
            linksPerLayoutVariant.Add(this.GetLinksForShape(ObjectShape.TriangleUp, size));
            linksPerLayoutVariant.Add(this.GetLinksForShape(ObjectShape.TriangleDown, size));
        }
        else
        {
            linksPerLayoutVariant.Add(this.GetLinksForShape(shape, size));
        }

        return linksPerLayoutVariant;
    }
    private TileLink[] GetLinksForShape(ObjectShape shape, int size)
    {
        //remove middle part
        size -= 1;

        int sizeFirstDirction = size / 2;
        int sizeSecondDirection = sizeFirstDirction + (size % 2);

        TileLink[] totalLinks = new TileLink[2];
        switch (shape)
        {
            case ObjectShape.TriangleUp:
                totalLinks[0] = new TileLink(TileDirection.DownLeft, sizeSecondDirection);
                totalLinks[1] = new TileLink(TileDirection.DownRight, sizeFirstDirction);
                return totalLinks;
            case ObjectShape.TriangleDown:
                totalLinks[0] = new TileLink(TileDirection.UpLeft, sizeSecondDirection);
                totalLinks[1] = new TileLink(TileDirection.UpRight, sizeFirstDirction);
                return totalLinks;
            case ObjectShape.LineHorizontal:
                totalLinks[0] = new TileLink(TileDirection.Left, sizeSecondDirection);
                totalLinks[1] = new TileLink(TileDirection.Right, sizeFirstDirction);
                return totalLinks;
            case ObjectShape.LineLeft:
                totalLinks[0] = new TileLink(TileDirection.UpLeft, sizeSecondDirection);
                totalLinks[1] = new TileLink(TileDirection.DownRight, sizeFirstDirction);
                return totalLinks;
            case ObjectShape.LineRight:
                totalLinks[0] = new TileLink(TileDirection.UpRight, sizeSecondDirection);
                totalLinks[1] = new TileLink(TileDirection.DownLeft, sizeFirstDirction);
                return totalLinks;
            default:
                // Any other shape throws. Tile and Default never reach here because
                // GetPossibleDirectionsForShapeSize returns before calling this.
                throw new Exception("Invalid shape / link count");
        }
    }

    /// <summary>
    /// Per-layout tally for TryGetRandomTilesToSpawnOn. layoutIndex points back into the
    /// possible-directions list, totalWeight is the sum of accepted tile scores, and spawnableTiles
    /// keeps those tiles in pool order for the cumulative draw.
    /// </summary>
    public class LayoutScore
    {
        public int layoutIndex;
        public int totalWeight;
        public TileLink[] links;

        public List<Tile> spawnableTiles = new List<Tile>();

        public LayoutScore(int index, TileLink[] links)
        {
            layoutIndex = index;
            this.links = links;
        }
    }

}

/// <summary>
/// One arm of a shape: a direction from the middle tile and a depth, which GetLinksForShape sets to
/// the number of tiles lying that way.
/// </summary>
public class TileLink
{
    public TileDirection direction;
    public int depth;

    public TileLink(TileDirection direction, int depth)
    {
        this.direction = direction;
        this.depth = depth;
    }
}
