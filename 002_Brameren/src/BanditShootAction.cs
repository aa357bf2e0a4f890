/*
 * Lets a player pick up to playerObject.target tiles to shoot at, and builds a shoot act from the
 * earliest pick that remains. The base PlayerAction range search supplies the tiles that can be
 * aimed at, the tiles that respond to clicks and the tiles reported as unsafe. RespondSelect keeps
 * targetingTiles in selection order and mirrors every change on actionVisualizer, so the
 * visualizer must exist before Reset or RespondSelect run. For the AI, a random targetable tile
 * from mapData.GetGuaranteedPlayerPositions is preferred; otherwise a weighted random reachable
 * targetable tile is drawn.
 */
using System.Collections.Generic;
using LinqExtensions;

public class BanditShootAction : PlayerAction {   
    private List<Tile> targetingTiles;

    public BanditShootAction(MapData mapData, PlayerObject playerObject) : 
            base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
        this.targetingTiles = new List<Tile>();
    }

    /// <summary>
    /// Prioritized case: any targetable tile that is also in the guaranteed positions list is
    /// picked uniformly at random and the act is flagged prioritize = true.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct) {
        List<Tile> tiles = GetMainTargetableTiles();

        List<Tile> playerTargetingTiles = mapData.GetGuaranteedPlayerPositions(playerObject);

        List<Tile> combinedPlayerTargetableTiles = tiles.IntersectSafeList(playerTargetingTiles);

        if (combinedPlayerTargetableTiles.Count > 0) {
            Tile tile = combinedPlayerTargetableTiles[BPRandom.Next(combinedPlayerTargetableTiles.Count)];
            aiAct = new AIAct() { boardAct = new SaveableBanditShootAct(playerObject, tile), prioritize = true};
            return true;
        }

        // Fallback: each tile from GetPlayerMoveTiles that is also targetable is weighted by its
        // dictionary value. If no tile qualifies, the method reports no act.
        WeightedDoubleRandomizer<Tile> weightedNonPriorityTiles = new WeightedDoubleRandomizer<Tile>();
        
        Dictionary<Tile, double> distances = mapData.GetPlayerMoveTiles(playerObject);
        
        foreach(KeyValuePair<Tile, double> pair in distances) {
            if (!tiles.Contains(pair.Key)) { continue; }
            weightedNonPriorityTiles.AddElement(pair.Key, pair.Value);
        }

        if (weightedNonPriorityTiles.GetElementCount() == 0) { aiAct = new AIAct(); return false; }

        Tile nonPriorityTile = weightedNonPriorityTiles.GetRandomElement(true);

        aiAct = new AIAct() { boardAct = new SaveableBanditShootAct(playerObject, nonPriorityTile), prioritize = false };

        return true;
    }

    /// <summary>
    /// Returns the most recent pick, or the player's own tile when nothing is picked.
    /// </summary>
    public override Tile GetMainTargetedTile() {
        if (targetingTiles.Count == 0) { return playerObject.currentPosition.GetValue(); }

        return targetingTiles[targetingTiles.Count - 1];
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData) {
        return GetMainTargetableTiles();
    }

    private void AttemptAddToList(List<Tile> tileResponses, TileDirection tileDirection) {
        Tile tile = playerObject.currentPosition.GetValue();
        int distance = 0;
        while(tile.TryGetTileFromDirection(tileDirection, out tile)) {
            distance++;

            if (distance > playerObject.maxRange.GetValue()) { break; }
            if (tile.IsVisionBlocking()) { break; } // has to be able to see the target

            tileResponses.Add(tile);
        }
    }

    /// <summary>
    /// Clicking a picked tile unpicks it. Any other tile is appended, and if that exceeds
    /// playerObject.target the oldest pick is dropped. Example: with target 2, picking A, B and C
    /// leaves [B, C], and A is unselected on the visualizer.
    /// </summary>
    public override void RespondSelect(Tile tile) {
        int index = targetingTiles.FindIndex(i => i == tile);
        if (index >= 0) {
            actionVisualizer.UnSelectTile(targetingTiles[index]);
            targetingTiles.RemoveAt(index);
            return;
        }

        targetingTiles.Add(tile);
        actionVisualizer.SelectTile(tile);

        if (targetingTiles.Count > playerObject.target) {
            actionVisualizer.UnSelectTile(targetingTiles[0]);
            targetingTiles.RemoveAt(0);
        }
    }

    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject) {
        return GetMainTargetableTiles();
    }

    public override bool AllowSubmit() {
        if (targetingTiles.Count == 0) { return false; }
        return true;
    }

    public override bool AllowAction() {
        if (playerObject.ammo.GetValue() == 0) { return false; }
        return true;
    }

    public override void Reset() {
        targetingTiles.Clear();
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    /// <summary>
    /// Uses the oldest remaining pick, so the list must be non-empty. AllowSubmit checks this.
    /// </summary>
    public override NewSaveableBoardAct GetBoardAct() {
        return new SaveableBanditShootAct(playerObject, this.targetingTiles[0]);
    }

    public override bool KeepFocus() {
        if (targetingTiles.Count == 0) { return false; }
        return true;
    }

    public override ActionIconType GetActionIconType() {
        return ActionIconType.Shoot;
    }
}
