/*
 * Defers a sniper shot until its MediumShoot act resolves, setting only the preventive shoot
 * preset at queue time. When the callback runs, a TutorialSniperShootAction_AlwaysMiss decides
 * whether to replace the shot, and any replacement SaveableSniperShootAct is queued instead.
 * Otherwise the shot is applied at once: the target spot and noise objects are created directly
 * and the animations fire with their last flag true. Ammo then drops by one and the shooter gets a
 * Show interaction.
 */
using System;
using System.Collections.Generic;

public class SaveableSniperShootAct_AlwaysMiss : NewSaveableBoardAct
{
    public string tile;

    public SaveableSniperShootAct_AlwaysMiss(BoardObject boardObject, Tile tile) : base(boardObject)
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
        TutorialSniperShootAction_AlwaysMiss tutorialAction = new TutorialSniperShootAction_AlwaysMiss(mapData, playerObject);
        SaveableSniperShootAct saveableReplacementAct;
        // A true result with a null replacement means nothing happens: neither the replacement nor
        // the direct shot.
        if (tutorialAction.TryReplaceActionIfNeeded(target, out saveableReplacementAct))
        {
            if (saveableReplacementAct != null)
            {
                saveableReplacementAct.CreateBoardAct(mapData);
            }
        }
        else
        {
            // The shooter's tile is read here, at callback time, not when the act was queued.
            Tile playerTile = playerObject.currentPosition.GetValue();
            BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, playerObject, string.Empty);
            boardObjectIdentifier.CreateBoardObject(target);

            // Spawn noise object
            List<Tile> noiseTiles = playerTile.GetTilesInRadius(playerObject.noiseRadius, true);
            foreach (Tile noiseTile in noiseTiles)
            {
                boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject, string.Empty);
                boardObjectIdentifier.CreateBoardObject(noiseTile);
            }

            int ammoChange = -1;
            EffectsEvent.NewAnimationList(true);
            List<Tile> tiles = new List<Tile>();
            tiles.Add(target);
            EffectsEvent.ToggleVisibility((int)playerObject, true, new List<long>(), true);
            EffectsEvent.Shoot((int)playerObject, tiles, ammoChange, true);
            // QuickSetValue changes ammo at once rather than through a queued AdjustValueEffects
            // as in SaveableSniperShootAct, so 1 becomes 0.
            playerObject.ammo.QuickSetValue((short)(playerObject.ammo.GetValue() + ammoChange));
            SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(playerObject, null, ActionSettingsIdentifier.Show);
        }
    }
}
