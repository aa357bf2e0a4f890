/*
 * Throw action in which each picked tile marks itself and all its neighbours. Up to maxTargets
 * picks are kept in order, and the oldest is dropped when the count goes over. secondairyTiles
 * holds one entry per mark, so a tile covered by two blasts appears twice and is unselected on the
 * visualizer only when its last entry goes. The board act uses the first pick. The AI aims at a
 * random neighbour of a tile that is both targetable and in the guaranteed positions list;
 * otherwise it draws a weighted random reachable targetable tile.
 */
using System.Collections.Generic;
using LinqExtensions;

public class DemolitionistThrowAction : PlayerAction {   
    /// <summary>
    /// Read once from playerObject.target at construction, so later changes to target don't move
    /// the cap.
    /// </summary>
    private int maxTargets;
    private List<Tile> targetingTiles;
    private List<Tile> secondairyTiles;

    public DemolitionistThrowAction(MapData mapData, PlayerObject playerObject) : 
            base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
        this.targetingTiles = new List<Tile>();
        this.secondairyTiles = new List<Tile>();
        this.maxTargets = playerObject.target;
    }

    public override bool TryGetAIActSub(out AIAct aiAct) {
        List<Tile> tiles = GetMainTargetableTiles();

        List<Tile> playerTargetingTiles = mapData.GetGuaranteedPlayerPositions(playerObject);

        List<Tile> combinedPlayerTargetableTiles = tiles.IntersectSafeList(playerTargetingTiles);

        if (combinedPlayerTargetableTiles.Count > 0) {
            // Every neighbour of each matching tile is pooled, and the throw aims at one of them
            // rather than at the matching tile itself. A neighbour shared by several matches is
            // pooled more than once, so it is more likely to be drawn.
            List<Tile> extendedPlayerTargetableTiles = new List<Tile>();
            foreach(Tile tile in combinedPlayerTargetableTiles) {
                extendedPlayerTargetableTiles.AddRange(tile.neighboringTiles);
            }
            Tile extendedPlayerTargetableTile = extendedPlayerTargetableTiles[BPRandom.Next(extendedPlayerTargetableTiles.Count)];
            aiAct = new AIAct() { boardAct = new SaveableDemolitionistThrowAct(playerObject, extendedPlayerTargetableTile), prioritize = true};
            return true;
        }

        WeightedDoubleRandomizer<Tile> weightedNonPriorityTiles = new WeightedDoubleRandomizer<Tile>();
        
        Dictionary<Tile, double> distances = mapData.GetPlayerMoveTiles(playerObject);
        
        foreach(KeyValuePair<Tile, double> pair in distances) {
            if (!tiles.Contains(pair.Key)) { continue; }
            weightedNonPriorityTiles.AddElement(pair.Key, pair.Value);
        }

        if (weightedNonPriorityTiles.GetElementCount() == 0) { aiAct = new AIAct(); return false; }

        Tile nonPriorityTile = weightedNonPriorityTiles.GetRandomElement(true);

        aiAct = new AIAct() { boardAct = new SaveableDemolitionistThrowAct(playerObject, nonPriorityTile), prioritize = false };

        return true;
    }

    public override Tile GetMainTargetedTile() {
        if (targetingTiles.Count == 0) { return playerObject.currentPosition.GetValue(); }

        return targetingTiles[targetingTiles.Count - 1];
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData) {
        return GetMainTargetableTiles();
    }

    private void RemoveTargetingTiles(List<Tile> tiles) {
        foreach(Tile tile in tiles) {
            RemoveTargetingTile(tile);
        }
    }
    /// <summary>
    /// Removes one entry. The highlight stays while another blast still holds an entry for the
    /// tile.
    /// </summary>
    private void RemoveTargetingTile(Tile tile) {
        secondairyTiles.Remove(tile);
        if (secondairyTiles.Contains(tile)) { return; }
        actionVisualizer.UnSelectTile(tile);
    }

    private void AddTargetingTiles(List<Tile> tiles) {
        foreach(Tile tile in tiles) {
            AddTargetingTile(tile);
        }
    }
    /// <summary>
    /// Highlights the tile only on its first entry, then records the entry either way so later
    /// removals balance.
    /// </summary>
    private void AddTargetingTile(Tile tile) {
        if (!secondairyTiles.Contains(tile)) {
            actionVisualizer.SelectTile(tile);
        }

        secondairyTiles.Add(tile);
    }

    /// <summary>
    /// Toggle: unmarking removes the neighbours' entries first and then the tile's own entry.
    /// Example: picks A and B with a shared neighbour N give N two entries; unpicking A leaves N
    /// highlighted through B.
    /// </summary>
    public override void RespondSelect(Tile tile) {
        int index = targetingTiles.FindIndex(i => i == tile);
        if (index >= 0) {
            List<Tile> surroundingTiles = GetSurroundingTiles(tile);

            RemoveTargetingTiles(surroundingTiles);

            targetingTiles.RemoveAt(index);

            RemoveTargetingTile(tile); 
            return;
        }

        List<Tile> neighboringTiles = GetSurroundingTiles(tile);

        AddTargetingTiles(neighboringTiles);

        targetingTiles.Add(tile);

        AddTargetingTile(tile);

        // Over the cap, the oldest pick and its neighbours are unmarked the same way.
        if (targetingTiles.Count > maxTargets) {
            Tile oldestTargetedTile = targetingTiles[0];

            List<Tile> oldNeighboringTiles = GetSurroundingTiles(oldestTargetedTile);
            RemoveTargetingTiles(oldNeighboringTiles);
            
            targetingTiles.Remove(oldestTargetedTile);

            RemoveTargetingTile(oldestTargetedTile); 

        }
    }

    private List<Tile> GetSurroundingTiles(Tile mainTile) {
        return new List<Tile>(mainTile.neighboringTiles);
    }

    /// <summary>
    /// Clears the picks and the mark entries but makes no visualizer calls. SetInitialSelection
    /// pushes the selectable tiles to the visualizer.
    /// </summary>
    public override void Reset() {
        targetingTiles.Clear();
        secondairyTiles.Clear();
    }

    public override void SetInitialSelection() {
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct() {
        return new SaveableDemolitionistThrowAct(playerObject, this.targetingTiles[0]);
    }

    public override bool KeepFocus() {
        if (targetingTiles.Count == 0) { return false; }
        return true;
    }

    public override bool AllowAction() {
        if (playerObject.ammo.GetValue() == 0) { return false; }
        return true;
    }

    public override bool AllowSubmit() {
        if (targetingTiles.Count == 0) { return false; }
        return true;
    }

    public override ActionIconType GetActionIconType() {
        return ActionIconType.Shoot;
    }
}
