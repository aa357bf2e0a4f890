/// <summary>
/// Switches the player to AI control directly when built, queueing no prioritized act.
/// </summary>
public class SaveableDisconnectAct : NewSaveableBoardAct {
    public SaveableDisconnectAct(PlayerObject playerObject) : base(playerObject) {
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.playerData.aiControlled = true;
    }
}
