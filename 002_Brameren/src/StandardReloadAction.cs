/*
 * Plain reload, allowed only while ammo is not above zero and confirmed by toggling the player's
 * own tile; AllowSubmit and KeepFocus both follow that toggle. The AI always offers the reload
 * without priority, and the board act is a SaveableReloadAct.
 */
using System.Collections.Generic;

public class StandardReloadAction : PlayerAction {   
    private bool selected;

    public StandardReloadAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ReloadAction) {
        selected = false;
    }

    public override bool TryGetAIActSub(out AIAct aiAct) {
        aiAct = new AIAct() { boardAct = new SaveableReloadAct(playerObject), prioritize = false };
        return true;
    }

    public override Tile GetMainTargetedTile() {
        return playerObject.currentPosition.GetValue();
    }

    public override bool AllowAction() {
        if (playerObject.ammo.GetValue() > 0) { return false; }
        return true;
    }

    public override bool AllowSubmit() {
        if (!selected) { return false; }
        return true;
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
        return new SaveableReloadAct(playerObject);
    }

    /// <summary>
    /// Clears the toggle and makes the player's tile the only selectable one, so the visualizer
    /// must already exist.
    /// </summary>
    public override void Reset() {
        selected = false;
        actionVisualizer.SetSelectableTiles(mapData, new List<Tile>() {
            playerObject.currentPosition.GetValue()
        });
    }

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
        return ActionIconType.Reload;
    }
}
