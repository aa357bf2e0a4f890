/*
 * Rebinds a returning player's multiplayer entry. CreateBoardAct is overridden directly: it finds
 * the entry by the uid captured at construction, stores the new photon id and takes the player off
 * AI control. CreateBoardActSub is left empty.
 */
using LinqExtensions;

public class SaveableReconnectAct : NewSaveableBoardAct {
    public int newPhotonId;
    public long uid;

    public SaveableReconnectAct(PlayerObject playerObject, int newPhotonId) : base(playerObject) {
        this.newPhotonId = newPhotonId;
        this.uid = playerObject.playerData.uid;
    }

    public override void CreateBoardAct(MapData mapData) {
        MultiplayerCollectionData data = MultiplayerPlayerManager.Instance.PlayersData.FindSafe(i => i.uid == uid);
        data.photonId = newPhotonId;
        data.aiControlled = false;
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {

    }
}
