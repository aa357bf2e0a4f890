/*
 * Defers a tutorial two-target shot until its act is handled. CreateBoardActSub queues only a
 * medium-priority act with the shoot preset and the OnActHandled callback. When that runs,
 * TutorialOutlawShootAction_AlwaysMiss may supply a regular SaveableOutlawShootAct, which is then
 * built through CreateBoardAct. Otherwise the shot is applied at once: two ShotgunTargetSpot
 * objects and the noise objects are created and placed directly, animation events are raised
 * directly, and one round is taken from ammo with QuickSetValue.
 */
using System.Collections.Generic;

public class SaveableOutlawShootAct_AlwaysMiss : NewSaveableBoardAct {
    public string mainTile;
    public string secondTile;

    public SaveableOutlawShootAct_AlwaysMiss(BoardObject boardObject, Tile mainTile, Tile secondTile) : base(boardObject) {
        this.mainTile = mainTile.TileLocationToString();
        this.secondTile = secondTile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.MediumShoot);
        new CallbackEffects(act, OnActHandled, mapData, playerObject);

        Tile origin = playerObject.currentPosition.GetValue();
        act.SetPreventivePreset_Shoot(origin);
    }

    void OnActHandled(object[] args) {
        MapData mapData = args[0] as MapData;
        PlayerObject playerObject = args[1] as PlayerObject;

        Tile mainTile = mapData.GetTile(this.mainTile);
        Tile secondTile = mapData.GetTile(this.secondTile);

        TutorialOutlawShootAction_AlwaysMiss alwaysHitAction = new TutorialOutlawShootAction_AlwaysMiss(mapData, playerObject);
        // If the result is true but the replacement is null, nothing else happens and no ammo is
        // spent.
        if (alwaysHitAction.TryReplaceActionIfNeeded(mainTile, secondTile, out SaveableOutlawShootAct replacementAct)) {
            if (replacementAct != null) {
                replacementAct.CreateBoardAct(mapData);
            }
        } else {
            Tile origin = playerObject.currentPosition.GetValue();

            PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.MediumShoot);
            act.SetPreventivePreset_Shoot(origin);

            BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.ShotgunTargetSpot, playerObject);
            // Each spot is created at origin and then set to its target, mainTile first and
            // secondTile second. This path adds no fire for ExplosiveShotsAilment.
            BoardObject bObject = identifier.CreateBoardObject(origin);
            bObject.currentPosition.QuickSetValue(mainTile);

            identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.ShotgunTargetSpot, playerObject);
            bObject = identifier.CreateBoardObject(origin);
            bObject.currentPosition.QuickSetValue(secondTile);

            List<Tile> tilesInRadius = origin.GetTilesInRadius(playerObject.noiseRadius);
            BoardObjectIdentifier noiseIdentifier;
            foreach (Tile t in tilesInRadius) {
                noiseIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject);
                noiseIdentifier.CreateBoardObject(t);
            }

            int ammoShift = -1;
            EffectsEvent.NewAnimationList(true);
            List<Tile> tiles = new List<Tile>() { mainTile, secondTile };
            EffectsEvent.Shoot(playerObject, tiles, ammoShift, true);
            playerObject.ammo.QuickSetValue((short)(playerObject.ammo.GetValue() + ammoShift));
        }
    }
}
