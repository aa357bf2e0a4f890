/// <summary>
/// Defers a tutorial punch: the fast-priority act carries only the shoot preset and OnActHandled.
/// When that runs, TutorialPugilistPunchAction_AlwaysMiss may supply a regular
/// SaveablePugilistPunchAct to build instead, and a true result with a null replacement does
/// nothing. Otherwise a Punch object is created at the player's tile and moved onto the target, and
/// the animation events are raised directly.
/// </summary>
public class SaveablePugilistPunchAct_AlwaysMiss : NewSaveableBoardAct {
    public string tile;

    public SaveablePugilistPunchAct_AlwaysMiss(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.FastShoot);
        new CallbackEffects(act, OnActHandled, mapData, playerObject);

        Tile origin = playerObject.currentPosition.GetValue();
        act.SetPreventivePreset_Shoot(origin);
    }

    void OnActHandled(object[] args) {
        MapData mapData = args[0] as MapData;
        PlayerObject playerObject = args[1] as PlayerObject;

        // Read when the callback runs rather than when the act was queued, so it reflects any
        // movement in between.
        Tile origin = playerObject.currentPosition.GetValue();
        Tile tile = mapData.GetTile(this.tile);

        var alwaysMiss = new TutorialPugilistPunchAction_AlwaysMiss(mapData, playerObject);
        if (alwaysMiss.TryReplaceActionIfNeeded(tile, out SaveablePugilistPunchAct replacementAct)) {
            if (replacementAct != null) {
                replacementAct.CreateBoardAct(mapData);
            }
        } else {
            BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Punch, playerObject);
            BoardObject bObject = identifier.CreateBoardObject(origin);
            bObject.currentPosition.QuickSetValue(tile);

            EffectsEvent.NewAnimationList(true);
            EffectsEvent.Punch(playerObject, tile, true);
        }
    }
}
