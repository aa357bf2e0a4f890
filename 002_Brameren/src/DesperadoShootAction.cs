/*
 * Shot that hits a chosen main tile plus, through GetSecondairyTiles, at most one more tile, found
 * by walking from the player along the straight line between the player and the main tile.
 * targetingTiles holds each main tile followed by its secondary, mainTargets counts the mains, and
 * going over maxTargets drops the entry at index 0. That first entry is both the main targeted
 * tile and the board act's target. For the AI, each targetable tile is bundled with its secondary
 * in a TileCollection, so a hit on either tile counts.
 */
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

public class DesperadoShootAction : PlayerAction {
    /// <summary>
    /// Pairs a main tile with the secondary tiles computed for it.
    /// </summary>
    private class TileCollection {
        public Tile mainTile;
        public List<Tile> adjacentTiles;
        public TileCollection(Tile mainTile, List<Tile> adjacentTiles) { 
            this.mainTile = mainTile;
            this.adjacentTiles = adjacentTiles;
        }
    }

    private int maxTargets;
    private int mainTargets;
    private List<Tile> targetingTiles;
    public DesperadoShootAction(MapData mapData, PlayerObject playerObject) : 
            base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
        this.targetingTiles = new List<Tile>();
        this.maxTargets = playerObject.target;
        this.mainTargets = 0;
    }

    /// <summary>
    /// For each tile in intersectionList, appends every collection whose main or secondary tiles
    /// include it. A collection matching several tiles is appended several times, which raises its
    /// odds in the random pick.
    /// </summary>
    private List<TileCollection> TileCollectionIntersect(List<TileCollection> tileCollections, List<Tile> intersectionList) {
        List<TileCollection> resultTileCollection = new List<TileCollection>();
        foreach(Tile tile in intersectionList) {

            resultTileCollection.AddRange(tileCollections.WhereSafe(i => i.mainTile == tile || i.adjacentTiles.Contains(tile)));
        }
        return resultTileCollection;
    }

    public override bool TryGetAIActSub(out AIAct aiAct) {
        List<Tile> tiles = GetMainTargetableTiles();

        List<TileCollection> tileCollections = new List<TileCollection>();

        foreach (Tile mainTile in tiles) {
            tileCollections.Add(new TileCollection(mainTile, GetSecondairyTiles(mainTile)));
        }

        List<Tile> playerTargetingTiles = mapData.GetGuaranteedPlayerPositions(playerObject);

        List<TileCollection> combinedPlayerTargetableTiles = TileCollectionIntersect(tileCollections, playerTargetingTiles);

        // Uniform pick among the matches, flagged prioritize = true. The act aims at the
        // collection's main tile even when only its secondary matched.
        if (combinedPlayerTargetableTiles.Count > 0) {
            TileCollection tileCollection = combinedPlayerTargetableTiles[BPRandom.Next(combinedPlayerTargetableTiles.Count)];
            aiAct = new AIAct() { boardAct = new SaveableDesperadoShootAct(playerObject, tileCollection.mainTile), prioritize = true};
            return true;
        }

        WeightedDoubleRandomizer<TileCollection> weightedNonPriorityTiles = new WeightedDoubleRandomizer<TileCollection>();
        
        Dictionary<Tile, double> distances = mapData.GetPlayerMoveTiles(playerObject);
        
        // Each reachable tile adds every collection it falls in, weighted by the tile's dictionary
        // value, so one collection can be added with several weights.
        foreach(KeyValuePair<Tile, double> pair in distances) {
            Tile distanceTile = pair.Key;

            List<TileCollection> corrospondingTiles = tileCollections.WhereSafeList(i => i.mainTile == distanceTile || i.adjacentTiles.Contains(distanceTile));
            foreach(TileCollection tileCollection in corrospondingTiles) {
                weightedNonPriorityTiles.AddElement(tileCollection, pair.Value);
            }
        }

        if (weightedNonPriorityTiles.GetElementCount() == 0) { aiAct = new AIAct(); return false; }

        TileCollection nonPriorityTile = weightedNonPriorityTiles.GetRandomElement(true); ;

        aiAct = new AIAct() { boardAct = new SaveableDesperadoShootAct(playerObject, nonPriorityTile.mainTile), prioritize = false };

        return true;
    }


    public override Tile GetMainTargetedTile() {
        if (targetingTiles.Count == 0) { return playerObject.currentPosition.GetValue(); }

        return targetingTiles[0];
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData) {
        return GetMainTargetableTiles();
    }

    /// <summary>
    /// Returns an empty list unless the main tile lies on a straight line with the player. Example:
    /// with the main tile 3 away, steps 1 and 2 must not block vision, and the tile reached at step
    /// 3 is returned as the only element. A vision blocker at step 1 or 2, or the map edge, gives
    /// an empty list.
    /// </summary>
    protected override List<Tile> GetSecondairyTiles(Tile mainTile) {
        List<Tile> tiles = new List<Tile>();
        Tile secondairyTile = playerObject.currentPosition.GetValue();
        int distanceToMain = 0;
        
        if (!mainTile.TryGetTileDirectionStraight(secondairyTile, out TileDirection tileDirection)) { return tiles; }
        if (!mainTile.TryGetTileDistanceStraight(secondairyTile, tileDirection, out int mainTileDistance)) { return tiles; }
        while(secondairyTile.TryGetTileFromDirection(tileDirection, out secondairyTile)) {
            distanceToMain++;
            // The vision check below runs only for earlier steps, so the tile at the target
            // distance is added even if it blocks vision.
            if (distanceToMain >= mainTileDistance) {
                tiles.Add(secondairyTile);
                return tiles;
            }
            if (secondairyTile.IsVisionBlocking()) { break; }
        }

        return tiles;
    }

    /// <summary>
    /// Adds the main tile and then its secondaries, highlighting each. When the number of mains
    /// passes maxTargets, index 0 is removed; that is the oldest main, since each main is stored
    /// before its secondaries.
    /// </summary>
    private void AddTargetingTile(Tile tile) {
        mainTargets++;
        targetingTiles.Add(tile);
        actionVisualizer.SelectTile(tile, false);
        List<Tile> secondairyTiles = GetSecondairyTiles(tile);
        foreach(Tile secondairyTile in secondairyTiles) {
            targetingTiles.Add(secondairyTile);  
            actionVisualizer.SelectTile(secondairyTile, false);
        }

        if (mainTargets > maxTargets) {
            Tile deselectTile = targetingTiles[0];
            RemoveTargetingTile(deselectTile);
        }

    }
    /// <summary>
    /// Decrements the main count, then removes the tile and the secondaries recomputed for it from
    /// the player's current position.
    /// </summary>
    private void RemoveTargetingTile(Tile tile) {
        mainTargets--;
        targetingTiles.Remove(tile);
        actionVisualizer.UnSelectTile(tile);
        List<Tile> secondairyTiles = GetSecondairyTiles(tile);
        foreach(Tile secondairyTile in secondairyTiles) {
            targetingTiles.Remove(secondairyTile);
            actionVisualizer.UnSelectTile(secondairyTile);
        }
    }

    /// <summary>
    /// A click on any tile already in the list goes to RemoveTargetingTile. Any other click adds a
    /// new main tile.
    /// </summary>
    public override void RespondSelect(Tile tile) {
        if (targetingTiles.Contains(tile)) {
            RemoveTargetingTile(tile);
        } else {
            AddTargetingTile(tile);
        }
    }

    /// <summary>
    /// Clears the targets and the main count without visualizer calls.
    /// </summary>
    public override void Reset() {
        this.targetingTiles.Clear();
        this.mainTargets = 0;
    }

    public override void SetInitialSelection() {
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct() {
        return new SaveableDesperadoShootAct(playerObject, targetingTiles[0]);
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
