/// <summary>
/// Registers a forfeit for the acting player as two extra interactions, Forfeit then ScoreMin, each
/// with the player as both source and target, and queues no priority act.
/// </summary>
public class SaveableForfeitAct : NewSaveableBoardAct {
    public SaveableForfeitAct(BoardObject boardObject) : base(boardObject) { }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, playerObject, ActionSettingsIdentifier.Forfeit);
        BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, playerObject, ActionSettingsIdentifier.ScoreMin);
    }
}
