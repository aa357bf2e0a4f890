/*
 * Places players on the freshly generated map and spawns the first turn's objects. The players
 * placed are the tied winners from the score manager when there is more than one winner; otherwise
 * every player is placed. Each gets a distinct random spawn location from the map's generation
 * data. After the turn-0 spawn, every board object is recalculated and registered with the board
 * manager. Hazards or helpers without a facing are given a random look-at target.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LinqExtensions;

public class InitialSpawnPhase : Phase {
    protected override IEnumerator ExecuteRoutine()
    {
        var mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        var mapObjectSpawner = SingleSceneSingleton<BoardManager>.Instance.MapObjectSpawner;
        var allPlayerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        var mapIdentifier = Singleton<GameController>.Instance.GameModeData.map;
        var mapGenerationData = DataManager.MapModel.GetMapGenerationData(mapIdentifier);

        List<BoardObject> spawnedPlayerObjects = new List<BoardObject>();
        List<MultiplayerCollectionData> winningPlayerDataList = new List<MultiplayerCollectionData>();
        List<long> winningPlayers = SingleSceneSingleton<BoardManager>.Instance.ScoreManager.GetWinningPlayers();
        if (winningPlayers.Count > 1) {
            for (int i = 0; i < winningPlayers.Count; i++) {
                MultiplayerCollectionData playerData = allPlayerData.FindSafe(p => p.uid == winningPlayers[i]);
                winningPlayerDataList.Add(playerData);
            }
        } else {
            foreach (MultiplayerCollectionData playerData in allPlayerData) {
                winningPlayerDataList.Add(playerData);
            }
        }

        var locations = new List<TileLocation>(mapGenerationData.playerSpawnLocations);
        List<TileLocation> spawnedLocations = new List<TileLocation>(winningPlayerDataList.Count);
        for (var i = 0; i < winningPlayerDataList.Count; i++) {
            // Drawing and removing from the list gives each player a different location, so this
            // needs at least as many spawn locations as players.
            var spawnIndex = BPRandom.Next(0, locations.Count);
            var location = locations[spawnIndex];
            spawnedLocations.Add(location);
            locations.RemoveAt(spawnIndex);
        }

        for (var i = 0; i < spawnedLocations.Count; i++) {
            var location = spawnedLocations[i];
            Tile tile;
            // A location with no tile in the map is skipped, so that player gets no object and
            // spawnedPlayerObjects can be shorter than the player list.
            if (mapData.tiles.TryGetValue(location, out tile)) {
                var o = CreatePlayerObject(winningPlayerDataList[i], mapData, tile);
                if (o != null) {
                    spawnedPlayerObjects.Add(o);
                }
            }
        }

        // Objects are spawned before the loops below run, so these turn-0 objects are also
        // recalculated and registered.
        mapObjectSpawner.SpawnObjectsForTurn(mapData, 0);

        foreach (BoardObject boardObject in mapData.boardObjects) {
            boardObject.Recalculate();
        }

        // Registration runs in a second pass, only after every object has been recalculated.
        foreach (BoardObject boardObject in mapData.boardObjects) {
            // Update the score manager to include this newly added player
            SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(boardObject, boardObject.currentPosition.GetValue(), true);

            // When no facing is set, a random tile within radius 1 of the object becomes its
            // look-at target.
            if ((boardObject is HazardObject || boardObject is HelperObject) && boardObject.lookAtTile == null) {
                List<Tile> tileList = boardObject.currentPosition.GetValue().GetTilesInRadius(1, false);
                Tile targetTile = tileList[BPRandom.Next(tileList.Count)];

                EffectsEvent lookAtEvent = EffectsEvent.LookAt((BoardObject)boardObject, targetTile, false);
                lookAtEvent.RunAnimation();
            }
        }

        // Update MultiplayerPlayerManager so it is keeping up with the latest boardData
        MultiplayerPlayerManager.Instance.playingPlayerData = MultiplayerPlayerManager.Instance.LocalPlayerData;
        // playingPlayerData is pointed at the local player once spawning is done.
        yield break;
    }

    /// <summary>
    /// Looks up the roster entry with the same uid to read its first selected class; if none
    /// matches, it logs an error and returns null, which the caller skips.
    /// </summary>
    private PlayerObject CreatePlayerObject(MultiplayerCollectionData playerData, MapData mapData, Tile tile)
    {
        MultiplayerCollectionData playerDataFromGamemode = null;
        var playersData = MultiplayerPlayerManager.Instance.PlayersData;
        if (playersData != null) {
            for (int i = 0; i < playersData.Length; i++) {
                if (playersData[i].uid == playerData.uid) {
                    playerDataFromGamemode = playersData[i];
                    break;
                }
            }
        }
        if (playerDataFromGamemode == null) {
            Debug.LogError("Attempting to create a player, but no player is available with uid: " + playerData.uid);
            return null;
        }
        // selectedClasses must hold at least one entry.
        var playerObject = new PlayerObject(mapData, playerData, playerDataFromGamemode.selectedClasses[0], tile);
        return playerObject;
    }
}
