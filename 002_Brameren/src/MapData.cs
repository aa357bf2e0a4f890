/*
 * Holds the live state of one match board: the playable and ghost tile dictionaries, the board,
 * player and AI objects with a separate list for removed ones, the optional sudden-death rule, and
 * the inside and outside tile subsets. One constructor starts a fresh match from match rules. The
 * other rebuilds a saved match: it loads board objects, then ailments, then runs the queued
 * recalculations, and finally restores sudden death. The query methods serve spawning and AI code.
 * They cover random free tiles, lookups by identifier that fall back to removed objects, and
 * per-tile danger and movement weights gathered from the other players.
 */
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

public class MapData
{
    /// <summary>
    /// DefineInsideOutsideTiles fills both lists from the playable tiles only. The two tests are
    /// independent, so a tile may sit in both lists or in neither.
    /// </summary>
    public List<Tile> insideTiles;
    public List<Tile> outsideTiles;
    
    /// <summary>
    /// Holds playable tiles only. ghostTiles is the larger dictionary: when built by
    /// MapGeneration.CreateMap it holds the surrounding ring plus every entry of this one.
    /// </summary>
    public Dictionary<TileLocation, Tile> tiles;
    public Dictionary<TileLocation, Tile> ghostTiles;

    public List<BoardObject> boardObjects;
    /// <summary>
    /// Removed objects stay in these lists so the lookups by unique identifier or player UID below
    /// can still find them after they leave the board.
    /// </summary>
    public List<BoardObject> removedBoardObjects;
    public List<PlayerObject> playerObjects;
    public List<PlayerObject> removedPlayerObjects;

    public List<AIControllingObject> aiObjects;
    public List<AIControllingObject> removedAIObjects;

    /// <summary>
    /// Stays null when the match rules disallow sudden death, or when the configured identifier
    /// matches none of the three cases in the constructor. GetDangerousTiles checks for null before
    /// using it.
    /// </summary>
    public BaseSuddenDeath suddenDeath;

    public MapIdentifier mapIdentifier;
    public MapSettingIdentifier settingsIdentifier;
    public bool firstKill;

    public MapData(Dictionary<TileLocation, Tile> tiles, Dictionary<TileLocation, Tile> ghostTiles, MapIdentifier mapIdentifier, MapSettingIdentifier settingsIdentifier, MatchRules matchRules)
    {
        this.tiles = tiles;
        this.ghostTiles = ghostTiles;

        boardObjects = new List<BoardObject>();
        removedBoardObjects = new List<BoardObject>();
        playerObjects = new List<PlayerObject>();
        removedPlayerObjects = new List<PlayerObject>();
        aiObjects = new List<AIControllingObject>();
        removedAIObjects = new List<AIControllingObject>();

        this.mapIdentifier = mapIdentifier;
        this.settingsIdentifier = settingsIdentifier;
        firstKill = false;

        // The sudden-death variant comes from the map settings. Each variant receives this MapData
        // together with its start timer and start kill amount.
        if (matchRules.allowSuddenDeath)
        {
            SuddenDeathDetails suddenDeathDetails = DataManager.MapSettingModel.GetSuddenDeathDetails(settingsIdentifier);
            switch(suddenDeathDetails.suddenDeathIdentifier)
            {
                case SuddenDeathIdentifier.DustStorm:
                    suddenDeath = new DustStormSuddenDeath(this, suddenDeathDetails.startTimer, suddenDeathDetails.startKillAmount);
                    break;
                case SuddenDeathIdentifier.PowderKegs:
                    suddenDeath = new PowderKegsSuddenDeath(this, suddenDeathDetails.startTimer, suddenDeathDetails.startKillAmount);
                    break;
                case SuddenDeathIdentifier.WildAnimals:
                    suddenDeath = new WildAnimalsSuddenDeath(this, suddenDeathDetails.startTimer, suddenDeathDetails.startKillAmount);
                    break;
            }
        }
        
        // Runs last because it reads mapIdentifier and walks tiles, both of which are assigned
        // above.
        DefineInsideOutsideTiles();
    }

    public MapData(Dictionary<TileLocation, Tile> tiles, Dictionary<TileLocation, Tile> ghostTiles, MapDataSaveData saveData)
    {
        // Registered with the board manager before anything is loaded, so the manager already
        // points at this map while the loaders below run.
        SingleSceneSingleton<BoardManager>.Instance.MapData = this;

        this.tiles = tiles;
        this.ghostTiles = ghostTiles;

        boardObjects = new List<BoardObject>();
        removedBoardObjects = new List<BoardObject>();
        playerObjects = new List<PlayerObject>();
        removedPlayerObjects = new List<PlayerObject>();
        aiObjects = new List<AIControllingObject>();
        removedAIObjects = new List<AIControllingObject>();

        mapIdentifier = saveData.mapIdentifier;
        settingsIdentifier = saveData.settingIdentifier;
        firstKill = saveData.firstKill;

        // Board objects load before ailments, so each ailment loader runs against a map that
        // already holds every saved board object.
        foreach (BoardObjectSaveData boardObjectData in saveData.boardObjectSaveDatas)
        {
            boardObjectData.LoadSaveData(this);
        }

        foreach (AilmentSaveData ailmentData in saveData.ailmentSaveData)
        {
            ailmentData.LoadSaveData(this);
        }

        // Objects queued in the board manager's MarkedRecalculate collection during loading are
        // recalculated once here, after all objects and ailments exist. The queue is then emptied
        // so those marks do not carry into later use.
        foreach (BoardObject markedParent in SingleSceneSingleton<BoardManager>.Instance.MarkedRecalculate)
        {
            markedParent.Recalculate();
        }
        SingleSceneSingleton<BoardManager>.Instance.MarkedRecalculate.Clear();
        // Sudden death is restored last, once the board is fully rebuilt. Unlike the first
        // constructor, this path does not consult any match rules.
        suddenDeath = saveData.suddenDeathSaveData.LoadSuddenDeath(this);
        
        DefineInsideOutsideTiles();
    }

    private void DefineInsideOutsideTiles()
    {
        // Both distances come from the map model for this map and are passed to each tile's own
        // inside and outside tests.
        int insideDistance = DataManager.MapModel.GetInsideDistance(mapIdentifier);
        int outsideDistance = DataManager.MapModel.GetOutsideDistance(mapIdentifier);
        insideTiles = new List<Tile>();
        outsideTiles = new List<Tile>();

        foreach (Tile tile in tiles.Values)
        {
            if (tile.IsInsideTile(insideDistance, false))
            {
                insideTiles.Add(tile);
            }
            if (tile.IsOutsideTile(outsideDistance, false))
            {
                outsideTiles.Add(tile);
            }
        }
    }

    public MapDataSaveData GetSaveData()
    {
        return new MapDataSaveData(this);
    }

    public int GetLivingPlayerObjectCount()
    {
        // Counts players whose class is not Ghost. Ghost-class players stay in playerObjects but
        // are left out of this count.
        return playerObjects.CountSafe(i => i.classData.playerClass != PlayerClassIdentifier.Ghost);
    }

    public Tile GetRandomSpawnableTile()
    {
        // A tile qualifies when it does not block at height 8 and holds no PlayerObject. The pick
        // is then uniform over the qualifying tiles.
        List<Tile> availableTiles = tiles.Values.WhereSafeList(i => !i.IsBlocking(8) && !i.boardObjects.AnySafe(j => j is PlayerObject));
        int randomTileIndex = BPRandom.Next(0, availableTiles.Count);
        return availableTiles[randomTileIndex];
    }

    public bool TryGetRandomFreeTile(out Tile tile, int moveableHeight, bool includeGhostTiles = false)
    {
        // Unlike GetRandomSpawnableTile, this ignores occupying players and checks blocking at the
        // caller's height. When no tile qualifies it returns false with tile set to null.
        List<Tile> availableTiles = tiles.Values.WhereSafeList(i => !i.IsBlocking(moveableHeight));
        if(availableTiles.Count == 0)
        {
            tile = null;
            return false;
        }
        
        int randomTileIndex = BPRandom.Next(0, availableTiles.Count);
        tile = availableTiles[randomTileIndex];
        return true;
    }

    /// <summary>
    /// Counts only live board objects, so anything moved to removedBoardObjects no longer counts.
    /// MapObjectSpawner uses this count to enforce maxAlive.
    /// </summary>
    public int GetBoardObjectCountOfType(MapSpawnObjectType mapSpawnObjectType, string identifier)
    {
        int count = 0;
        foreach(BoardObject boardObject in boardObjects)
        {
            if (boardObject.CompareObject(mapSpawnObjectType, identifier))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Both overloads look up ghostTiles, so ring tiles resolve as well as playable ones. An
    /// unknown location throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public Tile GetTile(string tilePosition)
    {
        TileLocation tileLocation = new TileLocation(tilePosition);
        return ghostTiles[tileLocation];
    }

    public Tile GetTile(short xPosition, short yPosition)
    {
        TileLocation tileLocation = new TileLocation(xPosition, yPosition);
        return ghostTiles[tileLocation];
    }

    public PlayerObject GetPlayerObject(int uniqueIdentifier)
    {
        // Live players are searched first and removed ones only on a miss, so a removed player is
        // still found. Null comes back when neither list matches.
        PlayerObject playerObject = playerObjects.Find(i => i.uniqueIdentifier == uniqueIdentifier);
        if (playerObject == null)
        {
            playerObject = removedPlayerObjects.Find(i => i.uniqueIdentifier == uniqueIdentifier);
        }
        return playerObject;
    }

    public PlayerObject GetMatchingPlayer(PlayerObject ghostObject)
    {
        // Pairs a ghost with the removed player that shares its playerData, compared with ==.
        return removedPlayerObjects.Find(i => i.playerData == ghostObject.playerData);
    }

    public BoardObject GetBoardObject(int uniqueIdentifier)
    {
        BoardObject boardObject = boardObjects.Find(i => i.uniqueIdentifier == uniqueIdentifier);
        if(boardObject == null)
        {
            boardObject = removedBoardObjects.Find(i => i.uniqueIdentifier == uniqueIdentifier);
        }
        return boardObject;
    }

    public PlayerObject GetPlayerObject_UID(long playerUID, bool includeDeadPlayers = true)
    {
        PlayerObject playerObject = playerObjects.Find(i => i.playerData.uid == playerUID);
        // Passing includeDeadPlayers as false limits the search to live players.
        if(playerObject == null && includeDeadPlayers)
        {
            playerObject = removedPlayerObjects.Find(i => i.playerData.uid == playerUID);
        }
        return playerObject;
    }

    public PlayerObject GetPlayerObject_ClassData(ClassData classData)
    {
        // Searches live players only, comparing classData with ==.
        PlayerObject playerObject = playerObjects.Find(i => i.classData == classData);
        return playerObject;
    }

    public List<PlayerObject> GetOtherPlayers(PlayerObject playerObject)
    {
        return playerObjects.WhereSafeList(i => i != playerObject);
    }

    /// <summary>
    /// Each other player reports the tiles it considers unsafe for playerObject, and every report
    /// adds 1/(player count − 1) to that tile. With four players each report is worth 1/3, so a
    /// tile named by two others scores 2/3 and one named by all three about 1.0.
    /// </summary>
    public Dictionary<Tile, double> GetUnsafeTiles(PlayerObject playerObject)
    {
        Dictionary<Tile, double> unsafeTiles = new Dictionary<Tile, double>();

        List<Tile> tilesToSubtract = new List<Tile>();
        double weight = 1.0 / (playerObjects.Count - 1);

        foreach(PlayerObject otherPlayerObject in playerObjects)
        {
            if(otherPlayerObject == playerObject)
            {
                continue;
            }
            tilesToSubtract.AddRange(otherPlayerObject.GetUnsafeTiles(playerObject));
        }

        // With no reports the weight is never used and an empty dictionary is returned.
        if(tilesToSubtract.Count == 0)
        {
            return unsafeTiles;
        }

        foreach(Tile unsafeTile in tilesToSubtract)
        {
            if (unsafeTiles.ContainsKey(unsafeTile))
            {
                unsafeTiles[unsafeTile] += weight;
            }
            else
            {
                unsafeTiles.Add(unsafeTile, weight);
            }
        }

        return unsafeTiles;
    }
    /// <summary>
    /// Combines the sudden-death tiles, when a sudden death exists, with the tiles every other
    /// board object reports as dangerous for playerObject, then drops duplicates. Unlike
    /// GetUnsafeTiles, the result carries no weights.
    /// </summary>
    public List<Tile> GetDangerousTiles(PlayerObject playerObject)
    {
        
        List<Tile> dangerousTiles = new List<Tile>();

        if (suddenDeath != null)
        {
            dangerousTiles.AddRange(suddenDeath.GetDangerousTiles());

        }
        foreach (BoardObject boardObject in boardObjects)
        {
            if (boardObject == playerObject)
            {
                continue;
            }
            dangerousTiles.AddRange(boardObject.GetDangerousTiles(playerObject));
        }

        return dangerousTiles.DistinctSafeList();
    }

    /// <summary>
    /// Uses the same weighting as GetUnsafeTiles, but over the tiles each other player could be
    /// standing on. A tile named by several players accumulates their shares.
    /// </summary>
    public Dictionary<Tile, double> GetPlayerMoveTiles(PlayerObject playerObject)
    {
        Dictionary<Tile, double> otherPlayerTiles = new Dictionary<Tile, double>();
        List<Tile> tilesToAdd = new List<Tile>();
        double weight = 1.0 / (playerObjects.Count - 1);

        foreach (PlayerObject otherPlayerObject in playerObjects)
        {
            if (otherPlayerObject == playerObject)
            {
                continue;
            }
            tilesToAdd.AddRange(otherPlayerObject.GetPossibleLocationTiles(playerObject));
        }

        if (tilesToAdd.Count == 0)
        {
            return otherPlayerTiles;
        }

        foreach (Tile unsafeTile in tilesToAdd)
        {
            if (otherPlayerTiles.ContainsKey(unsafeTile))
            {
                otherPlayerTiles[unsafeTile] += weight;
            }
            else
            {
                otherPlayerTiles.Add(unsafeTile, weight);
            }
        }

        return otherPlayerTiles;
    }

    /// <summary>
    /// No average is taken here. The result maps each other player to the path length from tile to
    /// that player's current position, with one PathCalculator run per player.
    /// </summary>
    public Dictionary<PlayerObject, int> GetAverageDistanceToOtherPlayersPerTile(Tile tile, PlayerObject playerObject)
    {
        Dictionary<PlayerObject, int> tilesToOtherPlayers = new Dictionary<PlayerObject, int>();

        List<PlayerObject> otherPlayers = playerObjects.WhereSafeList(i => i != playerObject);

        PathCalculator pathCalculator = new PathCalculator();

        foreach(PlayerObject otherPlayer in otherPlayers)
        {
            Tile otherPlayeLocation = otherPlayer.currentPosition.GetValue();
            NodeInfo nodeInfo = pathCalculator.GetPath(tile, otherPlayeLocation, 10000, false);

            tilesToOtherPlayers.Add(otherPlayer, nodeInfo.length);
        }

        return tilesToOtherPlayers;
    }

    /// <summary>
    /// Runs the single-tile version for each tile in the list. A duplicate tile in the list makes
    /// Dictionary.Add throw.
    /// </summary>
    public Dictionary<Tile, Dictionary<PlayerObject, int>> GetAverageDistanceToOtherPlayersPerTile(List<Tile> tiles, PlayerObject playerObject)
    {
        Dictionary<Tile, Dictionary<PlayerObject, int>> averageDistanceToOtherPlayersPerTile = new Dictionary<Tile, Dictionary<PlayerObject, int>>();

        foreach(Tile tile in tiles) 
        {
            averageDistanceToOtherPlayersPerTile.Add(tile, GetAverageDistanceToOtherPlayersPerTile(tile, playerObject));
        }

        return averageDistanceToOtherPlayersPerTile;
    }

    /// <summary>
    /// Keeps only players whose possible-location list, as reported for playerObject, has one
    /// entry. Players with more than one candidate tile are skipped.
    /// </summary>
    public List<Tile> GetGuaranteedPlayerPositions(PlayerObject playerObject)
    {
        List<Tile> guaranteedPlayerTiles = new List<Tile>();

        foreach (PlayerObject otherPlayerObject in playerObjects)
        {
            if (otherPlayerObject == playerObject)
            {
                continue;
            }
            List<Tile> possibleTiles = otherPlayerObject.GetPossibleLocationTiles(playerObject);
            if(possibleTiles.Count > 1)
            {
                continue;
            }
            guaranteedPlayerTiles.Add(possibleTiles[0]);
        }

        return guaranteedPlayerTiles.DistinctSafeList();
    }
}
