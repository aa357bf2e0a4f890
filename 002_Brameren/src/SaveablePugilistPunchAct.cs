/// <summary>
/// Builds a fast-priority punch at a stored tile. A Punch object is spawned on the tile from the
/// player's tile, a new animation list and the punch animation are queued, and a shoot quest action
/// is recorded. The punch spends no ammo and does not check for gloves.
/// </summary>
public class SaveablePugilistPunchAct : NewSaveableBoardAct {
    public string tile;

    public SaveablePugilistPunchAct(BoardObject boardObject, Tile tile) : base(boardObject) {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        Tile tile = mapData.GetTile(this.tile);

        Tile origin = playerObject.currentPosition.GetValue();

        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.FastShoot);
        act.SetPreventivePreset_Shoot(origin);

        BoardObjectIdentifier punchIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Punch, playerObject);
        new SpawnSourceObjectEffects(act, punchIdentifier, tile, origin, playerObject);

        new PlayAnimationEffects(act, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(act, EffectsEvent.Punch(playerObject, tile));

        new QuestActionEffects(act, playerObject, ActionType.ShootAction);
    }

    public override string GetActPrimaryTargetCoordinates() {
        return tile;
    }
}
