/*
 * Spawns a player for a stored uid and class index. CreateBoardAct is overridden directly to queue
 * a PlayerSpawn-priority act with owner -1 and no board object, so CreateBoardActSub stays empty.
 * The callback finds the player's data, picks the class, and places a new PlayerObject on a random
 * free tile. If none is found, it takes a random spawnable tile and removes the objects on it
 * first. Both branches then play the spawn, colour and HUD binding effects.
 */
using System;
using LinqExtensions;

public class SaveableSpawnPlayerAct : NewSaveableBoardAct
{
    public int classDataIndex;
    public long uid;

    /// <summary>
    /// No board object is passed to the base, since the player object is only created later in the
    /// callback.
    /// </summary>
    public SaveableSpawnPlayerAct(int classDataIndex, long uid)
    {
        this.classDataIndex = classDataIndex;
        this.uid = uid;
    }

    public override void CreateBoardAct(MapData mapData)
    {
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(-1, Priority.PlayerSpawn, false);
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.Callback), new object[0]);
    }

    private void Callback(object[] extraData)
    {
        // The player's data is found by uid, and classDataIndex must be a valid index into that
        // player's selectedClasses.
        MultiplayerCollectionData multiplayerCollectionData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.FindSafe(i => i.uid == this.uid);
        ClassData classData = multiplayerCollectionData.selectedClasses[this.classDataIndex];
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        Tile tile;
        if (mapData.TryGetRandomFreeTile(out tile, -2, false))
        {
            PlayerObject playerObject = new PlayerObject(mapData, multiplayerCollectionData, classData, tile);
            EffectsEvent.NewAnimationList(true);
            EffectsEvent.SpecialSpawn((int)playerObject, tile, true, true);
            EffectsEvent.ColorParticle((int)playerObject, playerObject.playerData.playerColor, true);
            EffectsEvent.BindPlayerToHud(playerObject, true);
        }
        else
        {
            tile = mapData.GetRandomSpawnableTile();

            // Remove occupying objects
            foreach (BoardObject boardObject in tile.boardObjects)
            {
                EffectsEvent.Remove((int)boardObject, boardObject.currentPosition.GetValue(), true);
                boardObject.currentPosition.QuickSetValue(null);
            }
            
            PlayerObject playerObject = new PlayerObject(mapData, multiplayerCollectionData, classData, tile);
            EffectsEvent.NewAnimationList(true);
            EffectsEvent.SpecialSpawn((int)playerObject, tile, true, true);
            EffectsEvent.ColorParticle((int)playerObject, playerObject.playerData.playerColor, true);
            EffectsEvent.BindPlayerToHud(playerObject, true);
        }
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
    }
}
