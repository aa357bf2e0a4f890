/*
 * Handles a shooting action that targets a tile plus the tiles flanking it, in two ways:
 * interactive selection and automatic choice. For a player, RespondSelect toggles target tiles,
 * highlights each target's flanking tiles and keeps at most maxTargets targets. For the automatic
 * side, TryGetAIActSub and TryReplaceActionIfNeeded build candidate target groups and pick one at
 * random. Each group is weighted by the movement tiles that fall inside it. The selection state
 * lives in two lists that the selection methods update together, and Reset clears both.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using LinqExtensions;

public class TutorialMarauderShootAction_AlwaysMiss : PlayerAction {

    /// <summary>
    /// Read from playerObject.target once, in the constructor, so later changes to that value do
    /// not affect this instance.
    /// </summary>
    private int maxTargets;
    /// <summary>
    /// Chosen target tiles in the order they were picked; index 0 is the oldest and is the one
    /// dropped first.
    /// </summary>
    private List<Tile> targetingTiles;
    /// <summary>
    /// Works as a reference count for highlighting: a tile appears once for every target whose area
    /// covers it, and may therefore appear more than once.
    /// </summary>
    private List<Tile> secondairyTiles;

    public TutorialMarauderShootAction_AlwaysMiss(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject,ActionVisualReferencer.ShootAction) {
        targetingTiles = new List<Tile>();
        secondairyTiles = new List<Tile>();
        maxTargets = playerObject.target;
    }

    /// <summary>
    /// Groups a candidate target tile with the flanking tiles from GetSurroundingTiles, so a whole
    /// group can be matched against a single tile.
    /// </summary>
    private class TileCollection {

        public Tile mainTile;
        public List<Tile> adjacentTiles;

        public TileCollection(Tile mainTile, List<Tile> adjacentTiles) {
            this.mainTile = mainTile;
            this.adjacentTiles = adjacentTiles;
        }
    }

    private List<TileCollection> TileCollectionIntersect(List<TileCollection> tileCollections, List<Tile> intersectionList) {
        List<TileCollection> intersection = new List<TileCollection>();

        foreach (Tile intersectTile in intersectionList) {
            // A collection is added once for every tile in intersectionList that it covers, so the
            // result can contain duplicates.
            intersection.AddRange(tileCollections.WhereSafe(i => i.mainTile == intersectTile || i.adjacentTiles.Contains(intersectTile)));
        }

        return intersection;
    }

    /// <summary>
    /// Each movement tile adds, with its own weight, every candidate group that covers it. A group
    /// covering two movement tiles is therefore added twice. If no movement tile falls inside any
    /// group, the method returns false with an empty AIAct.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct) {

        List<Tile> targetableTiles = GetMainTargetableTiles();

        List<TileCollection> possibleTileCollections = new List<TileCollection>();

        foreach (Tile targetableTile in targetableTiles) {
            possibleTileCollections.Add( new TileCollection(targetableTile, GetSurroundingTiles(targetableTile)));
        }

        WeightedDoubleRandomizer<TileCollection> weightedItemList = new WeightedDoubleRandomizer<TileCollection>();

        Dictionary<Tile, double> basicMoveAbleTiles = mapData.GetPlayerMoveTiles(playerObject);

        foreach (System.Collections.Generic.KeyValuePair<Tile, double> basicMoveAbleTile in basicMoveAbleTiles) {

            Tile currentTile = basicMoveAbleTile.Key;

            List<TileCollection> filteredCollections = possibleTileCollections.WhereSafeList(i => i.mainTile == currentTile || i.adjacentTiles.Contains(currentTile));

            foreach (TileCollection filteredCollection in filteredCollections) {

                weightedItemList.AddElement(filteredCollection, basicMoveAbleTile.Value);
            }
        }

        if (weightedItemList.GetElementCount() == 0) {
            aiAct = new AIAct();
            return false;
        }

        TileCollection randomTileCollection = weightedItemList.GetRandomElement(true);

        aiAct = new AIAct {
            boardAct = new SaveableMarauderShootAct_AlwaysMiss(playerObject, randomTileCollection.mainTile),
            prioritize = false
        };

        return true;
    }

    /// <summary>
    /// Returns false with a null act when neither the targeted tile nor its flanking tiles hold a
    /// PlayerObject. Otherwise it picks a new group from those with no PlayerObject anywhere in
    /// them. It returns true with a null act when no such group exists, so callers must check the
    /// act as well as the result.
    /// </summary>
    public bool TryReplaceActionIfNeeded(Tile targetedTile, out SaveableMarauderShootAct aiAct) {

        if (!targetedTile.boardObjects.AnySafe(i => i is PlayerObject)) {

            List<Tile> surroundingTiles = GetSurroundingTiles(targetedTile);

            if (!surroundingTiles.AnySafe(i => i.boardObjects.AnySafe(j => j is PlayerObject))) {
                aiAct = null;
                return false;
            }

        }

        List<Tile> targetableTiles = GetMainTargetableTiles();

        List<TileCollection> possibleTileCollections = new List<TileCollection>();

        foreach (Tile targetableTile in targetableTiles) {
            possibleTileCollections.Add(new TileCollection(targetableTile, GetSurroundingTiles(targetableTile)));
        }

        WeightedDoubleRandomizer<TileCollection> weightedItemList = new WeightedDoubleRandomizer<TileCollection>();

        Dictionary<Tile, double> basicMoveAbleTiles = mapData.GetPlayerMoveTiles(playerObject);

        foreach (System.Collections.Generic.KeyValuePair<Tile, double> basicMoveAbleTile in basicMoveAbleTiles) {

            Tile currentTile = basicMoveAbleTile.Key;

            List<TileCollection> filteredCollections = possibleTileCollections.WhereSafeList(i => i.mainTile == currentTile || i.adjacentTiles.Contains(currentTile));
            // Groups that hold a PlayerObject on their main tile or on any flanking tile are
            // dropped before weighting.
            filteredCollections = filteredCollections.WhereSafeList(i => !i.mainTile.boardObjects.AnySafe(j => j is PlayerObject) && !i.adjacentTiles.AnySafe(j => j.boardObjects.AnySafe(h => h is PlayerObject)));

            foreach (TileCollection filteredCollection in filteredCollections) {
                weightedItemList.AddElement(filteredCollection, basicMoveAbleTile.Value);
            }
        }

        if (weightedItemList.GetElementCount() == 0) {
            aiAct = null;
            return true;
        }

        TileCollection randomTileCollection = weightedItemList.GetRandomElement(true);

        aiAct = new SaveableMarauderShootAct(playerObject, randomTileCollection.mainTile);

        return true;
    }

    public override Tile GetMainTargetedTile() {

        // Falls back to the unit's own tile until a target has been picked.
        if (targetingTiles.Count == 0) {

            return playerObject.currentPosition.GetValue();
        }

        return targetingTiles[targetingTiles.Count - 1];
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData) {


        return GetMainTargetableTiles();
    }

    private void RemoveTargetingTiles(List<Tile> tiles) {

        foreach (Tile tile in tiles) {
            RemoveTargetingTile(tile);
        }

    }

    /// <summary>
    /// Removes only one occurrence. The highlight is cleared only when no other target still covers
    /// the tile; for example, a tile counted twice stays selected after one of its targets is
    /// dropped.
    /// </summary>
    private void RemoveTargetingTile(Tile tile) {

        secondairyTiles.Remove(tile);
        if(!secondairyTiles.Contains(tile)) {

            actionVisualizer.UnSelectTile(tile);
        }
    }

    private void AddTargetingTiles( List<Tile> tiles) {

        foreach (Tile tile in tiles) {
            AddTargetingTile(tile);
        }
    }

    private void AddTargetingTile(Tile tile) {

        // The tile is highlighted on its first occurrence only, but it is appended every time so
        // that the counts stay balanced with RemoveTargetingTile.
        if (!secondairyTiles.Contains(tile)) {

            actionVisualizer.SelectTile(tile, true);
        }
        secondairyTiles.Add(tile);
    }

    /// <summary>
    /// Clicking a tile that is already a target removes it and its flanking tiles. Any other tile
    /// is added as a target. With maxTargets of 1, picking a second tile adds it and then drops the
    /// first target together with its area.
    /// </summary>
    public override void RespondSelect(Tile tile) {

        int tileIndex = targetingTiles.FindIndex(i => i == tile);

        if (tileIndex >= 0) {

            List<Tile> surroundingTiles = GetSurroundingTiles(tile);
            RemoveTargetingTiles(surroundingTiles);
            targetingTiles.RemoveAt(tileIndex);
            RemoveTargetingTile(tile);
        } else {

            List<Tile> surroundingTiles = GetSurroundingTiles(tile);
            AddTargetingTiles(surroundingTiles);
            targetingTiles.Add(tile);
            AddTargetingTile(tile);

            if (targetingTiles.Count > maxTargets) {

                Tile oldTile = targetingTiles[0];
                surroundingTiles = GetSurroundingTiles(oldTile);
                RemoveTargetingTiles(surroundingTiles);
                targetingTiles.Remove(oldTile);
                RemoveTargetingTile(oldTile);
            }
        }
    }

    /// <summary>
    /// Returns an empty list unless mainTile and the unit lie on a straight line. Otherwise it
    /// rotates that line's direction both ways and takes each side neighbour, skipping ghost tiles.
    /// From each side neighbour it takes one more step along the line, so the list holds at most
    /// four tiles.
    /// </summary>
    private List<Tile> GetSurroundingTiles(Tile mainTile) {

        List<Tile> surroundingTiles = new List<Tile>();

        TileDirection tileDirection;

        if (mainTile.TryGetTileDirectionStraight(playerObject.currentPosition.GetValue(), out tileDirection)) {

            TileDirection rightTileDirection = TileDirectionFunctions.RotateRight(tileDirection);
            TileDirection leftTiledirection = TileDirectionFunctions.RotateLeft(tileDirection);
            Tile targetTile;


            if (mainTile.TryGetTileFromDirection(rightTileDirection, out targetTile, true)) {

                if (!targetTile.IsGhostTile()) {
                    surroundingTiles.Add(targetTile);
                }

                // This step starts from the side tile even when that tile was a ghost and left
                // out, so the tile beyond it can still be included.
                if (targetTile.TryGetTileFromDirection(tileDirection, out targetTile, false)) {

                    surroundingTiles.Add(targetTile);
                }
            }

            if (mainTile.TryGetTileFromDirection(leftTiledirection, out targetTile, true)) {

                if (!targetTile.IsGhostTile()) {
                    surroundingTiles.Add(targetTile);
                }

                if (targetTile.TryGetTileFromDirection(tileDirection, out targetTile, false)) {

                    surroundingTiles.Add(targetTile);
                }
            }
        }

        return surroundingTiles;
    }

    public override void Reset() {

        // Only the lists are cleared, which resets the highlight counts kept in secondairyTiles.
        targetingTiles.Clear();
        secondairyTiles.Clear();
    }

    public override void SetInitialSelection() {

        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct() {

        // Uses the oldest target. AllowSubmit requiring at least one target is what keeps index 0
        // valid here.
        return new SaveableMarauderShootAct(playerObject, targetingTiles[0]);
    }

    public override bool KeepFocus() {

        if (targetingTiles.Count == 0) {
            return false;
        }

        return true;
    }

    public override bool AllowAction() {

        // Only an ammo value of exactly zero blocks the action.
        if (playerObject.ammo.GetValue() == 0) {
            return false;
        }



        return true;
    }

    public override bool AllowSubmit() {

        if(targetingTiles.Count == 0) {
            return false;
        }

        return true;
    }

    public override ActionIconType GetActionIconType() {
        return ActionIconType.Shoot;
    }
}
