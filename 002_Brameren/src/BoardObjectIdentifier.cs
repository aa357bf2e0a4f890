/*
 * Describes one board object to spawn before it exists: a category (objectType), a short index
 * into that category's identifier enum, an optional owner and visual override, and a unique number
 * reserved up front. The typed constructors fix the category from the enum they receive;
 * CreateBoardObject then casts the index back to that enum and builds the matching HazardObject,
 * HelperObject, ObstacleObject or ResolveObject. The other methods let spawn code query placement
 * data (allowed area, shape, size, weight, tile check) from the per-category models in DataManager
 * without creating the object first.
 */
using System;
using System.Collections.Generic;

public class BoardObjectIdentifier
{
    public MapData mapData;

    /// <summary>
    /// Selects which enum identifierIndex holds and which branch every switch below takes; the
    /// typed constructors set it to match the enum they were given, while the first constructor
    /// relies on the caller passing a matching pair.
    /// </summary>
    public MapSpawnObjectType objectType;

    /// <summary>
    /// Only the first constructor and the Resolve constructor set this, and only the Resolve branch
    /// of CreateBoardObject passes it on.
    /// </summary>
    public BoardObject owner;

    /// <summary>
    /// An enum value stored as a short so one field can hold any category's identifier; it is cast
    /// back using objectType, e.g. an identifier built from HelperIdentifier.Cannon is read back as
    /// Cannon in every Helper branch.
    /// </summary>
    public short identifierIndex;

    /// <summary>
    /// Taken from the shared BoardObject.currentUniqueIdentifier counter at construction; the
    /// post-increment keeps the current value and moves the counter on, so two identifiers built in
    /// a row get consecutive numbers. The number is used up even if no object is ever created from
    /// this identifier.
    /// </summary>
    public short reservedIdentifier;

    /// <summary>
    /// Empty means no override; CreateBoardObject only copies a non-empty value onto the created
    /// object.
    /// </summary>
    public string visualIdentifier;

    public BoardObjectIdentifier(MapData mapData,
        MapSpawnObjectType objectType,
        BoardObject owner,
        short identifierIndex,
        string visualIdentifier = "")
    {
        this.mapData = mapData;
        this.owner = owner;

        this.objectType = objectType;
        this.identifierIndex = identifierIndex;
        // Reserve the number now so CreateBoardObject can hand it to the new object's constructor.
        this.reservedIdentifier = BoardObject.currentUniqueIdentifier++;
        this.visualIdentifier = visualIdentifier;
    }

    public BoardObjectIdentifier(MapData mapData, PlayerClassIdentifier identifier, string visualIdentifier = "")
    {
        this.mapData = mapData;

        // Player identifiers can be described and queried here, but CreateBoardObject throws for
        // this category.
        objectType = MapSpawnObjectType.Player;
        identifierIndex = (short)identifier;
        reservedIdentifier = BoardObject.currentUniqueIdentifier++;
        this.visualIdentifier = visualIdentifier;
    }

    public BoardObjectIdentifier(MapData mapData, HazardIdentifier identifier, string visualIdentifier = "")
    {
        this.mapData = mapData;

        objectType = MapSpawnObjectType.Hazard;
        identifierIndex = (short)identifier;
        reservedIdentifier = BoardObject.currentUniqueIdentifier++;
        this.visualIdentifier = visualIdentifier;
    }

    public BoardObjectIdentifier(MapData mapData, HelperIdentifier identifier, string visualIdentifier = "")
    {
        this.mapData = mapData;

        objectType = MapSpawnObjectType.Helper;
        identifierIndex = (short)identifier;
        reservedIdentifier = BoardObject.currentUniqueIdentifier++;
        this.visualIdentifier = visualIdentifier;
    }

    public BoardObjectIdentifier(MapData mapData, ObstaclesIdentifier identifier, string visualIdentifier = "")
    {
        this.mapData = mapData;

        objectType = MapSpawnObjectType.Obstacle;
        identifierIndex = (short)identifier;
        reservedIdentifier = BoardObject.currentUniqueIdentifier++;
        this.visualIdentifier = visualIdentifier;
    }

    /// <summary>
    /// owner defaults to null and comes before visualIdentifier, so a caller wanting only a visual
    /// override must name that argument or pass owner explicitly.
    /// </summary>
    public BoardObjectIdentifier(MapData mapData, ResolveIdentifier identifier, BoardObject owner = null, string visualIdentifier = "")
    {
        this.mapData = mapData;
        this.owner = owner;

        objectType = MapSpawnObjectType.Resolve;
        identifierIndex = (short)identifier;
        reservedIdentifier = BoardObject.currentUniqueIdentifier++;
        this.visualIdentifier = visualIdentifier;
    }

    /// <summary>
    /// Splits a tile list into the starting tile (first element) and the rest; for [A, B, C] the
    /// object starts on A with additional tiles [B, C]. An empty array gives a null starting tile
    /// and no additional tiles; allTiles itself must not be null, since Length is read first.
    /// </summary>
    public BoardObject CreateBoardObject(Tile[] allTiles)
    {
        if (allTiles.Length > 0)
        {
            Tile[] additionalTiles = new Tile[allTiles.Length - 1];
            for (int i = 1; i < allTiles.Length; i++)
            {
                additionalTiles[i - 1] = allTiles[i];
            }
            return (CreateBoardObject(allTiles[0], additionalTiles));
        }
        return (CreateBoardObject(null, new Tile[0]));
    }

    /// <summary>
    /// Single-tile form with no additional tiles.
    /// </summary>
    public BoardObject CreateBoardObject(Tile startingTile)
    {
        return (CreateBoardObject(startingTile, new Tile[0]));
    }

    /// <summary>
    /// Every branch passes reservedIdentifier as the unique identifier, so calling this twice on
    /// one instance produces two objects carrying the same number.
    /// </summary>
    public BoardObject CreateBoardObject(Tile startingPosition, Tile[] adjacentTiles)
    {
        BoardObject newObject = null;
        switch (objectType)
        {
            case MapSpawnObjectType.Hazard:
                newObject = new HazardObject(mapData, (HazardIdentifier)identifierIndex, startingPosition, adjacentTiles, reservedIdentifier);
                // The object constructors set visualIdentifier themselves from the map visualizer
                // outside the previewer scene; this assignment runs afterwards, so a non-empty
                // override replaces that value.
                if (string.IsNullOrEmpty(visualIdentifier) == false)
                {
                    newObject.visualIdentifier = visualIdentifier;
                }
                break;
            case MapSpawnObjectType.Helper:
                newObject = new HelperObject(mapData, (HelperIdentifier)identifierIndex, startingPosition, adjacentTiles, reservedIdentifier);
                if (string.IsNullOrEmpty(visualIdentifier) == false)
                {
                    newObject.visualIdentifier = visualIdentifier;
                }
                break;
            case MapSpawnObjectType.Obstacle:
                newObject = new ObstacleObject(mapData, (ObstaclesIdentifier)identifierIndex, startingPosition, adjacentTiles, reservedIdentifier);
                if (string.IsNullOrEmpty(visualIdentifier) == false)
                {
                    newObject.visualIdentifier = visualIdentifier;
                }
                break;
            case MapSpawnObjectType.Resolve:
                newObject = new ResolveObject(mapData, (ResolveIdentifier)identifierIndex, owner, startingPosition, adjacentTiles, reservedIdentifier);
                if (string.IsNullOrEmpty(visualIdentifier) == false)
                {
                    newObject.visualIdentifier = visualIdentifier;
                }
                break;
            // Players are rejected with a plain Exception; categories outside the switch raise
            // KeyNotFoundException naming the type.
            case MapSpawnObjectType.Player:
                throw new Exception("PlayersObjects should not be created through this method!");
            default:
                throw new KeyNotFoundException(objectType + " is not valid");
        }
        return newObject;
    }

    /// <summary>
    /// Check for special cases, where this boardobject can't be spawned on this tile
    /// (I.e Cannons need a walkable tile within shooting range)
    /// </summary>
    public bool CanSpawnBoardObject(Tile tile)
    {
        // Only helpers have a placement rule, checked per helper kind by
        // HelperObject.CanSpawnBoardObject; every other category accepts any tile.
        switch (objectType)
        {
            case MapSpawnObjectType.Hazard:
                return true;
            case MapSpawnObjectType.Helper:
                return HelperObject.CanSpawnBoardObject((HelperIdentifier)identifierIndex, tile);
            case MapSpawnObjectType.Obstacle:
                return true;
            case MapSpawnObjectType.Player:
                return true;
            case MapSpawnObjectType.Resolve:
                return true;
            default:
                return true;
        }
    }

    public MapAreaType GetMapAreaType()
    {
        // Player, Resolve and any other category are allowed anywhere; only the three model-backed
        // categories ask their model.
        switch (objectType)
        {
            case MapSpawnObjectType.Hazard:
                return DataManager.HazardModel.GetSpawnLocation((HazardIdentifier)identifierIndex);
            case MapSpawnObjectType.Obstacle:
                return DataManager.ObstaclesModel.GetSpawnLocation((ObstaclesIdentifier)identifierIndex);
            case MapSpawnObjectType.Helper:
                return DataManager.HelperModel.GetSpawnLocation((HelperIdentifier)identifierIndex);
            default:
                return MapAreaType.Anywhere;
        }
    }

    public ObjectShape GetObjectShape()
    {
        // Hazards are not looked up and use the default shape, the same as the fallback case.
        switch (objectType)
        {
            case MapSpawnObjectType.Hazard:
                return ObjectShape.Default;
            case MapSpawnObjectType.Obstacle:
                return DataManager.ObstaclesModel.GetObjectShape((ObstaclesIdentifier)identifierIndex);
            case MapSpawnObjectType.Helper:
                return DataManager.HelperModel.GetObjectShape((HelperIdentifier)identifierIndex);
            default:
                return ObjectShape.Default;
        }
    }

    public int GetObjectSize()
    {
        // Hazards and categories without a model count as size 1; obstacles and helpers read their
        // size from their model.
        switch (objectType)
        {
            case MapSpawnObjectType.Hazard:
                return 1;
            case MapSpawnObjectType.Obstacle:
                return DataManager.ObstaclesModel.GetObjectSize((ObstaclesIdentifier)identifierIndex);
            case MapSpawnObjectType.Helper:
                return DataManager.HelperModel.GetObjectSize((HelperIdentifier)identifierIndex);
            default:
                return 1;
        }
    }

    public int GetSpawnWeight()
    {
        // Weight falls back to 1 for categories without a model; hazards, obstacles and helpers
        // read theirs from their model.
        switch (objectType)
        {
            case MapSpawnObjectType.Hazard:
                return DataManager.HazardModel.GetSpawnWeight((HazardIdentifier)identifierIndex);
            case MapSpawnObjectType.Obstacle:
                return DataManager.ObstaclesModel.GetSpawnWeight((ObstaclesIdentifier)identifierIndex);
            case MapSpawnObjectType.Helper:
                return DataManager.HelperModel.GetSpawnWeight((HelperIdentifier)identifierIndex);
            default:
                return 1;
        }
    }
}
