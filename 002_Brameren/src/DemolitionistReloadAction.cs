/*
 * Reload action that is offered only while ammo is not above zero, and is confirmed by toggling
 * the player's own tile. Its icon depends on a DemolitionistReloadCounter ailment the player must
 * carry; a reloads value of 0, 1 or 2 picks one of three icons.
 */
using System.Collections.Generic;

public class DemolitionistReloadAction : PlayerAction {   
    private bool selected;

    public DemolitionistReloadAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ReloadAction) {
        selected = false;
    }

    /// <summary>
    /// The AI always proposes an unprioritized reload. The ammo gate is applied beforehand by
    /// PlayerAction.TryGetAIAct.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct) {
        aiAct = new AIAct() { boardAct = new SaveableDemolitionistReloadAct(playerObject), prioritize = false };
        return true;
    }

    public override bool AllowAction() {
        if (playerObject.ammo.GetValue() > 0) { return false; }
        return true;
    }

    public override Tile GetMainTargetedTile() {
        return playerObject.currentPosition.GetValue();
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData) {
        return new List<Tile>() {
            playerObject.currentPosition.GetValue()
        };
    }

    public override bool KeepFocus() {
        if (!selected) { return false; }
        return true;
    }

    public override NewSaveableBoardAct GetBoardAct() {
        return new SaveableDemolitionistReloadAct(playerObject);
    }

    public override void Reset() {
        selected = false;
        actionVisualizer.SetSelectableTiles(mapData, new List<Tile>() {
            playerObject.currentPosition.GetValue()
        });
    }

    /// <summary>
    /// Each click flips the selection of the given tile. KeepFocus follows this flag.
    /// </summary>
    public override void RespondSelect(Tile tile) {
        if (selected) {
            actionVisualizer.UnSelectTile(tile);
            selected = false;
        } else {
            actionVisualizer.SelectTile(tile);
            selected = true;
        }
    }

    public override ActionIconType GetActionIconType() {
        // Any reloads value outside 0 to 2 falls through the switch to the exception below.
        DemolitionistReloadCounter reloadCounter = playerObject.ailments.Find(i => i is DemolitionistReloadCounter) as DemolitionistReloadCounter;
        int reloads = reloadCounter.reloads.GetValue();
        switch(reloads) {
            case 0: return ActionIconType.DemolitionistReloadFirst; 
            case 1: return ActionIconType.DemolitionistReloadSecond; 
            case 2: return ActionIconType.DemolitionistReloadThird; 
        }
        throw new System.MissingMemberException("Demolitionist reload counter has an invalid amount of reloads");
    }
}
