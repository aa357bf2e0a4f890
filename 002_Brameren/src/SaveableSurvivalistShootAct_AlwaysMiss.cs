/*
 * Holds a survivalist shot until its MediumShoot act resolves, setting only the preventive shoot
 * preset at queue time. The callback lets TutorialSurvivalistFireAction_AlwaysMiss decide whether
 * to replace the shot with a SaveableSurvivalistShootAct, which is queued if one is given.
 * Otherwise the target spot and arrow are created directly on the target. The throw animation then
 * plays with its last flag true and ammo drops by one at once.
 */
using System;

public class SaveableSurvivalistShootAct_AlwaysMiss : NewSaveableBoardAct
{
    public string tile;

    public SaveableSurvivalistShootAct_AlwaysMiss(BoardObject boardObject, Tile tile) : base(boardObject)
    {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.MediumShoot, false);
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.OnActHandled), new object[]
        {
            mapData,
            playerObject
        });

        Tile playerTile = playerObject.currentPosition.GetValue();
        priorityBoardAct.SetPreventivePreset_Shoot(playerTile);
    }

    private void OnActHandled(object[] args)
    {
        MapData mapData = args[0] as MapData;
        PlayerObject playerObject = args[1] as PlayerObject;

        Tile target = mapData.GetTile(this.tile);
        TutorialSurvivalistFireAction_AlwaysMiss tutorialAction = new TutorialSurvivalistFireAction_AlwaysMiss(mapData, playerObject);
        SaveableSurvivalistShootAct saveableReplacementAct;
        // When the tutorial reports a replacement but gives no act, nothing further happens.
        if (tutorialAction.TryReplaceActionIfNeeded(target, out saveableReplacementAct))
        {
            if (saveableReplacementAct != null)
            {
                saveableReplacementAct.CreateBoardAct(mapData);
            }
        }
        else
        {
            BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
            boardObjectIdentifier.CreateBoardObject(target);
            // Reusing the variable leaves it on the arrow, whose reserved identifier the throw
            // animation needs.
            boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Arrow, playerObject, string.Empty);
            boardObjectIdentifier.CreateBoardObject(target);

            int ammoChange = -1;
            EffectsEvent.NewAnimationList(true);
            EffectsEvent.Throw((int)playerObject, boardObjectIdentifier.reservedIdentifier, target, ammoChange, true);
            playerObject.ammo.QuickSetValue((short)(playerObject.ammo.GetValue() + ammoChange));
        }
    }
}
