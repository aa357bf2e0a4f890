/*
 * Applies the tutorial script's opening spawn and ammo steps before the scene has finished
 * loading, then saves the board once. It first makes the local player the playing player, then
 * loops over the TutorialStepMessenger, trying player spawn, object spawn and ammo steps in that
 * order and calling NextStep after each step it handles. The loop never yields, so all consecutive
 * steps of these kinds are applied within one frame, and the first step of any other kind ends the
 * loop. Unlike InitialSpawnPhase_Tutorial_PostWaitForScene, it binds no HUD, redraws no highlights
 * and sets ammo without an effect.
 */
using System.Collections;
using LinqExtensions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitialSpawnPhase_Tutorial_PreWaitForScene : Phase
{
    protected override IEnumerator ExecuteRoutine()
    {
        //create all of the players with their tiles already set
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        
        // The local player's data becomes playingPlayerData, which ResolvePhase_Tutorial later
        // reads when it calculates match rewards.
        SingleSceneSingleton<MultiplayerPlayerManager>.Instance.playingPlayerData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.LocalPlayerData;

        while (true)
        {

            // All three out variables are declared up front because each branch of the else-if
            // chain fills a different one.
            PlayerSpawnData playerSpawnData;
            AdjustAmmoData adjustAmmoData;
            ObjectSpawnData objectSpawnData;

            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPlayerSpawnData(out playerSpawnData))
            {   
                MultiplayerCollectionData[] multiplayerPlayersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;

                // The player is picked from the match's player data by the nick name given in the
                // spawn step.
                MultiplayerCollectionData multiplayerPlayerData = multiplayerPlayersData.FindSafe(i => i.nickName == playerSpawnData.nickName);

                Tile tileForPlayer = mapData.GetTile(playerSpawnData.spawnPoint);

                // The spawned player gets the first of its selected classes.
                BoardObject playerObject = new PlayerObject(mapData, multiplayerPlayerData, multiplayerPlayerData.selectedClasses[0], tileForPlayer);

                (playerObject as PlayerObject).ChangedAction(new TutorialMoveAction(mapData, playerObject as PlayerObject), ActionType.MoveAction);

                // Each listed class, Survivalist included, gets a TutorialReloadAction and its own
                // tutorial shoot action. A class with no case gets neither from this switch, only
                // the move action set above.
                switch ((playerObject as PlayerObject).classData.playerClass)
                {
                    case PlayerClassIdentifier.Bandit:
                        (playerObject as PlayerObject).ChangedAction(new TutorialReloadAction(mapData, playerObject as PlayerObject), ActionType.ReloadAction);
                        (playerObject as PlayerObject).ChangedAction(new TutorialBanditShootAction(mapData, playerObject as PlayerObject), ActionType.ShootAction);
                        break;
                    case PlayerClassIdentifier.Sniper:
                        (playerObject as PlayerObject).ChangedAction(new TutorialReloadAction(mapData, playerObject as PlayerObject), ActionType.ReloadAction);
                        (playerObject as PlayerObject).ChangedAction(new TutorialSniperShootAction(mapData, playerObject as PlayerObject), ActionType.ShootAction);
                        break;
                    case PlayerClassIdentifier.Marauder:
                        (playerObject as PlayerObject).ChangedAction(new TutorialReloadAction(mapData, playerObject as PlayerObject), ActionType.ReloadAction);
                        (playerObject as PlayerObject).ChangedAction(new TutorialMarauderShootAction(mapData, playerObject as PlayerObject), ActionType.ShootAction);
                        break;
                    case PlayerClassIdentifier.Outlaw:
                        (playerObject as PlayerObject).ChangedAction(new TutorialReloadAction(mapData, playerObject as PlayerObject), ActionType.ReloadAction);
                        (playerObject as PlayerObject).ChangedAction(new TutorialOutlawShootAction(mapData, playerObject as PlayerObject), ActionType.ShootAction);
                        break;
                    case PlayerClassIdentifier.Survivalist:
                        (playerObject as PlayerObject).ChangedAction(new TutorialReloadAction(mapData, playerObject as PlayerObject), ActionType.ReloadAction);
                        (playerObject as PlayerObject).ChangedAction(new TutorialSurvivalistFireAction(mapData, playerObject as PlayerObject), ActionType.ShootAction);
                        break;
                }

                // The spawn effect starts at the new object's position, and nothing waits for it
                // before the next step is read.
                EffectsEvent.SpecialSpawn(playerObject, playerObject.currentPosition.GetValue(), true, false).RunAnimation();
                               
                // Advancing the step is what stops the next pass from spawning the same player
                // again.
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
            else if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetObjectSpawnData(out objectSpawnData))
            {
                // spawnIndex is cast to the enum of whichever kind mapSpawnType names, so one
                // number means a different object for each kind. An unlisted kind spawns nothing,
                // but the step is still advanced.
                switch(objectSpawnData.mapSpawnType)
                {
                    case MapSpawnObjectType.Obstacle:                            
                        ObstaclesIdentifier obstacle = (ObstaclesIdentifier)objectSpawnData.spawnIndex;
                        Tile obstacleTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject obstacleObject = new ObstacleObject(mapData, obstacle, obstacleTile);
                        
                        EffectsEvent.SpecialSpawn(obstacleObject, obstacleObject.currentPosition.GetValue(), true, false).RunAnimation();

                        break;

                    case MapSpawnObjectType.Helper:
                        HelperIdentifier helper = (HelperIdentifier)objectSpawnData.spawnIndex;
                        Tile helperTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject helperObject = new HelperObject(mapData, helper, helperTile);
                        
                        EffectsEvent.SpecialSpawn(helperObject, helperObject.currentPosition.GetValue(), true, false).RunAnimation();

                        break;

                    case MapSpawnObjectType.Hazard:
                        HazardIdentifier hazard = (HazardIdentifier)objectSpawnData.spawnIndex;
                        Tile hazardTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject hazardObject = new HazardObject(mapData, hazard, hazardTile);
                        
                        EffectsEvent.SpecialSpawn(hazardObject, hazardObject.currentPosition.GetValue(), true, false).RunAnimation();

                        break;

                    case MapSpawnObjectType.Resolve:
                        ResolveIdentifier resolve = (ResolveIdentifier)objectSpawnData.spawnIndex;
                        Tile resolveTile = mapData.GetTile(objectSpawnData.spawnPoint);

                        BoardObject resolveObject = new ResolveObject(mapData, resolve, null, resolveTile);
                        
                        EffectsEvent.SpecialSpawn(resolveObject, resolveObject.currentPosition.GetValue(), true, false).RunAnimation();

                        break;                        
                }
                
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
            else if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetAdjustAmmoData(out adjustAmmoData))
            {
                // The player is looked up among those already on the map, so its spawn step has to
                // come earlier in the script.
                PlayerObject playerObject = mapData.playerObjects.Find(i => i.playerData.nickName == adjustAmmoData.nickName);
                
                // The value is set directly and no effect event is created, so no ammo change is
                // animated at this stage.
                playerObject.ammo.QuickSetValue(adjustAmmoData.ammo);

                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
            else
            {
                // The first step that is not a player spawn, object spawn or ammo adjustment ends
                // the loop and stays current for later phases.
                break;
            }
        }

        // Saving happens once, after the loop, so it covers every spawn and ammo change made
        // above.
        SingleSceneSingleton<BoardManager>.Instance.SaveTurnInternal();
        // The routine finishes in the same frame it started.
        yield break;
    }

    private PlayerObject CreatePlayerObject(MultiplayerCollectionData playerData, MapData mapData, Tile tile)
    {
        MultiplayerCollectionData collectionData = null;
        MultiplayerCollectionData[] multiplayerCollectionDatas = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;
        if (multiplayerCollectionDatas != null)
        {
            for (int i = 0; i < multiplayerCollectionDatas.Length; i++)
            {
                if (multiplayerCollectionDatas[i].uid == playerData.uid)
                {
                    collectionData = multiplayerCollectionDatas[i];
                    break;
                }
            }
        }
        if (collectionData == null)
        {
            Debug.LogError("Attempting to create a player, but no player is available with uid: " + playerData.uid);
            return null;
        }
        else
        {
            return new PlayerObject(mapData, playerData, collectionData.selectedClasses[0], tile);
        }
    }
}
