/*
 * Drains the tutorial script's consecutive spawn and ammo steps after the scene has loaded, one
 * step per loop pass. Each pass asks the TutorialStepMessenger for the current step, trying it as
 * player spawn data, then object spawn data, then ammo data. The first kind that matches is
 * applied to the shared MapData and followed by NextStep, so the next pass sees the following
 * step. Spawned players get tutorial move, reload and shoot actions, the HUD is rebound and the
 * special highlights are redrawn. When the current step is none of these kinds, the routine waits
 * a frame while the board is stopped, and otherwise ends.
 */
using System.Collections;
using LinqExtensions;
using UnityEngine;
using System.Collections.Generic;

public class InitialSpawnPhase_Tutorial_PostWaitForScene : Phase
{
    protected override IEnumerator ExecuteRoutine()
    {
        // MapData is read once, and every spawn and lookup below works on this same instance.
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;

        // Only the final else leaves this loop. Handled steps go straight to the next pass without
        // yielding, so a run of spawn and ammo steps is applied within one frame.
        while (true)
        {
            PlayerSpawnData playerSpawnData;
            if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetPlayerSpawnData(out playerSpawnData))
            {   
                //create all of the players with their tiles already set
                MultiplayerCollectionData[] multiplayerPlayersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;

                // The spawn step names its player by nick name, and that name picks the player's
                // entry from the match's player data.
                MultiplayerCollectionData multiplayerPlayerData = multiplayerPlayersData.FindSafe(i => i.nickName == playerSpawnData.nickName);

                Tile tileForPlayer = mapData.GetTile(playerSpawnData.spawnPoint);

                // The first entry of selectedClasses is the class the spawned player gets.
                BoardObject playerObject = new PlayerObject(mapData, multiplayerPlayerData, multiplayerPlayerData.selectedClasses[0], tileForPlayer);
                
                (playerObject as PlayerObject).ChangedAction(new TutorialMoveAction(mapData, playerObject as PlayerObject), ActionType.MoveAction);

                // The move action has already been replaced for every class; this switch picks the
                // shoot action by class, and each listed class also gets a TutorialReloadAction. A
                // class with no case gets no reload or shoot action from this switch.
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
                }                
                
                
                // The spawn effect plays at the position the object was created on, and the same
                // call is made for every kind of spawn below.
                EffectsEvent.SpecialSpawn(playerObject, playerObject.currentPosition.GetValue(), true, false).RunAnimation();
                
                // The HUD is rebound after each player spawn so that it picks up the player just
                // added to mapData.
                SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.BindPlayers(mapData);

                // Advancing the step here is what lets the next pass read the following step
                // instead of spawning this player again.
                Singleton<TutorialStepMessenger>.Instance.NextStep();
                // The non-resetable highlights are cleared and drawn again after each player
                // spawn.
                SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.ClearNonResetableHighlight();
                SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.HighlightNonResetableSpecials();
            }
            else
            {
                ObjectSpawnData objectSpawnData;
                if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetObjectSpawnData(out objectSpawnData))
                {
                    // spawnIndex is cast to the identifier enum of whichever kind mapSpawnType
                    // names, so the same number means a different object for each kind. An
                    // unlisted kind spawns nothing, but the step is still advanced below.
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
                    
                    // The step is advanced once per object spawn step, whatever the switch did.
                    Singleton<TutorialStepMessenger>.Instance.NextStep();
                }
                else
                {
                    AdjustAmmoData adjustAmmoData;
                    if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetAdjustAmmoData(out adjustAmmoData))
                    {
                        // The ammo step names its target by nick name among the players already on
                        // the map, so that player's spawn step has to come earlier in the script.
                        PlayerObject playerObject = mapData.playerObjects.Find(i => i.playerData.nickName == adjustAmmoData.nickName);

                        // The change is taken before the new value is set. For example, 2 ammo set
                        // to 5 gives +3, while reading the value after QuickSetValue would always
                        // give 0.
                        int adjustAmmoChange = adjustAmmoData.ammo - playerObject.ammo.GetValue();

                        playerObject.ammo.QuickSetValue(adjustAmmoData.ammo);

                        // The effect gets the signed change, so lowering ammo from 4 to 1 passes
                        // -3.
                        EffectsEvent.AdjustAmmo(playerObject, adjustAmmoChange, false).RunAnimation();

                        Singleton<TutorialStepMessenger>.Instance.NextStep();
                    }
                    else
                    {
                        // With no matching step and the board stopped, the loop yields one frame
                        // and then polls the messenger again.
                        if (SingleSceneSingleton<BoardManager>.Instance.stopGame)
                        {
                            yield return null;
                            continue;
                        }
                        
                        // A step of any other kind while the board runs ends this phase and is
                        // left current for later code.
                        break;
                    }
                }
            }
        }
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
