/*
 * Replays a recorded path as one move-priority act per step. Each step's preset runs from the
 * previous tile to the next one, the position changes through AdjustValueEffects, and the matching
 * entry in jumps picks a jump or walk animation.
 */
using System.Collections.Generic;

public class SaveableMoveAct : NewSaveableBoardAct {
    public List<string> moveTiles;
    /// <summary>
    /// Parallel to moveTiles: jumps[i] says whether step i is a jump, so both lists must stay the
    /// same length.
    /// </summary>
    public List<bool> jumps;

    public SaveableMoveAct(BoardObject boardObject, List<TileMove> tileMoves) : base(boardObject) {
        moveTiles = new List<string>();
        jumps = new List<bool>();

        foreach (TileMove i in tileMoves) {
            moveTiles.Add(i.toTile.TileLocationToString());
            jumps.Add(i.jump);
        }
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;

        Tile origin = playerObject.currentPosition.GetValue();
        for (int i = 0; i < moveTiles.Count; i++) {
            Tile tile = mapData.GetTile(moveTiles[i]);

            PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.Move);
            act.SetPreventivePreset_Move(origin, tile);
            new AdjustValueEffects(act, playerObject.currentPosition.CreateValueChangeObject(tile));

            if (jumps[i]) {
                new PlayAnimationEffects(act, EffectsEvent.Jump(playerObject, tile));
            } else {
                new PlayAnimationEffects(act, EffectsEvent.Move(playerObject, tile));
            }

            // Moves the start point forward so the next step's preset begins here. For a path A to
            // B to C, the presets are (A, B) and then (B, C).
            origin = tile;

            // Only the first step carries the quest action, so a three-step path counts as a
            // single move.
            if (i == 0) {
                new QuestActionEffects(act, playerObject, ActionType.MoveAction);
            }
        }
    }

    public override string GetActPrimaryTargetCoordinates() {
        if (moveTiles == null || moveTiles.Count == 0) {
            return "unknown";
        }
        return moveTiles[moveTiles.Count - 1];
    }
}
