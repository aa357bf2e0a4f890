/// <summary>
/// Punishes the acting player unless it is a Ghost, which is removed instead. A first punishment
/// adds a Punish interaction and sets punished; a second one while punished is still set adds Death
/// and ScoreMin. Acts such as moves, reloads and shots clear punished, so only punishments with no
/// clearing act between them are fatal.
/// </summary>
public class SaveablePunishAct : NewSaveableBoardAct {
    public SaveablePunishAct(BoardObject boardObject) : base(boardObject) { }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        if (playerObject.classData.playerClass != PlayerClassIdentifier.Ghost) {
            if (playerObject.punished) {
                BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, playerObject, ActionSettingsIdentifier.Death);
                BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, playerObject, ActionSettingsIdentifier.ScoreMin);
            } else {
                BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, playerObject, ActionSettingsIdentifier.Punish);
            }
            playerObject.punished = true;
        } else {
            BoardManager.Instance.extraInteractionManager.AddInteraction(playerObject, playerObject, ActionSettingsIdentifier.Remove);
        }
    }
}
