/*
 * Handles a shooting action in which each shot pairs a main target tile with one sub-target next
 * to it. The sub-target is taken from the two side neighbours or from the tile beyond the target.
 * During selection, mainTiles and secondairyTiles act as parallel lists: entry i of each forms one
 * pair, and the secondary list may be one shorter while a main tile waits for its sub-target.
 * GetSelectRespondingTiles must run before RespondSelect and SetInitialSelection, because it fills
 * mainTargetableTiles, which both of them read. The automatic side builds one candidate per
 * main/sub-target pair and picks one at random, weighting it by the movement tiles it covers.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using LinqExtensions;

public class TutorialOutlawShootAction_AlwaysMiss : PlayerAction {

    /// <summary>
    /// Read from playerObject.target once, in the constructor.
    /// </summary>
    private int maxTargets;
    /// <summary>
    /// Assigned only in GetSelectRespondingTiles; it stays null until that method has run.
    /// </summary>
    private List<Tile> mainTargetableTiles;
    private List<Tile> secondairyTargetableTiles;
    private List<Tile> mainTiles;
    /// <summary>
    /// secondairyTiles[i] is the sub-target paired with mainTiles[i]. When this list is one entry
    /// shorter, the last main tile still waits for its sub-target.
    /// </summary>
    private List<Tile> secondairyTiles;

    public TutorialOutlawShootAction_AlwaysMiss(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
        mainTiles = new List<Tile>();
        secondairyTiles = new List<Tile>();
        secondairyTargetableTiles = new List<Tile>();
        maxTargets = playerObject.target;
    }

    private class TileCollection {

        public Tile mainTile;
        public List<Tile> adjacentTiles;

        public TileCollection(Tile mainTile, List<Tile> adjacentTiles) {
            this.mainTile = mainTile;
            this.adjacentTiles = adjacentTiles;
        }
    }

    /// <summary>
    /// Each existing neighbour becomes its own group holding exactly one adjacent tile. That is
    /// what lets callers read adjacentTiles[0] without checking. A target off the unit's straight
    /// lines yields no groups, and any other target yields up to three.
    /// </summary>
    private List<TileCollection> GetPossibleFiringCollections(Tile targetableTile) {

        List<TileCollection> tileCollections = new List<TileCollection>();

        TileDirection oppositeTileDirection;

        if (playerObject.currentPosition.GetValue().TryGetTileDirectionStraight(targetableTile, out oppositeTileDirection)) {

            // The direction runs from the unit to the target. Flipping it and rotating one step
            // either way gives the two side directions, and the unflipped direction gives the tile
            // beyond the target.
            TileDirection rightTileDirection = TileDirectionFunctions.RotateLeft(TileDirectionFunctions.Flip(oppositeTileDirection));
            TileDirection leftTiledirection = TileDirectionFunctions.RotateRight(TileDirectionFunctions.Flip(oppositeTileDirection));

            Tile testTile;

            if (targetableTile.TryGetTileFromDirection(rightTileDirection, out testTile, false)) {
                TileCollection tileCollection = new TileCollection(targetableTile, new List<Tile> { testTile });
                tileCollections.Add(tileCollection);
            }

            if (targetableTile.TryGetTileFromDirection(leftTiledirection, out testTile, false)) {
                TileCollection tileCollection = new TileCollection(targetableTile, new List<Tile> { testTile });
                tileCollections.Add(tileCollection);
            }

            if (targetableTile.TryGetTileFromDirection(oppositeTileDirection, out testTile, false)) {
                TileCollection tileCollection = new TileCollection(targetableTile, new List<Tile> { testTile });
                tileCollections.Add(tileCollection);
            }
        }


        


        return tileCollections;

    }

    private List<TileCollection> TileCollectionIntersect(List<TileCollection> tileCollections, List<Tile> intersectionList) {
        List<TileCollection> intersection = new List<TileCollection>();

        foreach (Tile intersectTile in intersectionList) {
            // A collection is added once for every tile in intersectionList that it covers, so
            // duplicates can occur.
            intersection.AddRange(tileCollections.WhereSafe(i => i.mainTile == intersectTile || i.adjacentTiles.Contains(intersectTile)));
        }

        return intersection;
    }

    /// <summary>
    /// A group is added once for every movement tile it covers, using that tile's weight. The
    /// chosen group supplies both the main tile and its single sub-target. An empty weighting
    /// returns false with an empty AIAct.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct) {
        List<Tile> targetableTiles = GetMainTargetableTiles();

        List<TileCollection> totalTileCollections = new List<TileCollection>();

        foreach (Tile targetableTile in targetableTiles) {
            totalTileCollections.AddRange(GetPossibleFiringCollections(targetableTile));
        }

        WeightedDoubleRandomizer<TileCollection> weightedItemList = new WeightedDoubleRandomizer<TileCollection>();

        Dictionary<Tile, double> basicMoveAbleTiles = mapData.GetPlayerMoveTiles(playerObject);

        foreach (System.Collections.Generic.KeyValuePair<Tile, double> basicMoveAbleTile in basicMoveAbleTiles) {

            Tile currentTile = basicMoveAbleTile.Key;

            List<TileCollection> filteredCollections = totalTileCollections.WhereSafeList(i => i.mainTile == currentTile || i.adjacentTiles.Contains(currentTile));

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
            boardAct = new SaveableOutlawShootAct_AlwaysMiss(playerObject, randomTileCollection.mainTile, randomTileCollection.adjacentTiles[0]),
            prioritize = false
        };

        return true;
    }

    /// <summary>
    /// Only the two given tiles are checked for a PlayerObject; if neither holds one, no
    /// replacement is made. Otherwise it picks from groups free of PlayerObjects, and returns true
    /// with a null act when there are none.
    /// </summary>
    public bool TryReplaceActionIfNeeded(Tile targetedTile, Tile subTargetedTile, out SaveableOutlawShootAct aiAct) {

        if (!targetedTile.boardObjects.AnySafe(i => i is PlayerObject)) {

            if (!subTargetedTile.boardObjects.AnySafe(i => i is PlayerObject)) {
                aiAct = null;
                return false;
            }
        }

        List<Tile> targetableTiles = GetMainTargetableTiles();

        List<TileCollection> totalTileCollections = new List<TileCollection>();

        foreach (Tile targetableTile in targetableTiles) {
            totalTileCollections.AddRange(GetPossibleFiringCollections(targetableTile));
        }

        WeightedDoubleRandomizer<TileCollection> weightedItemList = new WeightedDoubleRandomizer<TileCollection>();

        Dictionary<Tile, double> basicMoveAbleTiles = mapData.GetPlayerMoveTiles(playerObject);

        foreach (System.Collections.Generic.KeyValuePair<Tile, double> basicMoveAbleTile in basicMoveAbleTiles) {

            Tile currentTile = basicMoveAbleTile.Key;

            List<TileCollection> filteredCollections = totalTileCollections.WhereSafeList(i => i.mainTile == currentTile || i.adjacentTiles.Contains(currentTile));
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

        aiAct = new SaveableOutlawShootAct(playerObject, randomTileCollection.mainTile, randomTileCollection.adjacentTiles[0]);

        return true;
    }

    public override Tile GetMainTargetedTile() {

        // Falls back to the unit's own tile until a target has been picked.
        if (mainTiles.Count == 0) {

            return playerObject.currentPosition.GetValue();
        }

        return mainTiles[mainTiles.Count - 1];
    }

    /// <summary>
    /// Returns main targets together with every possible sub-target, so that clicks on either kind
    /// reach RespondSelect. A tile can appear twice when it borders several targets.
    /// </summary>
    public override List<Tile> GetSelectRespondingTiles(MapData mapData) {

        secondairyTargetableTiles = new List<Tile>();
        mainTargetableTiles = GetMainTargetableTiles();

        foreach (Tile mainTargetableTile in mainTargetableTiles) {

            secondairyTargetableTiles.AddRange(GetSurroundingTiles(mainTargetableTile));
        }

        List<Tile> selectableTiles = new List<Tile>(mainTargetableTiles);
        selectableTiles.AddRange(secondairyTargetableTiles);

        return selectableTiles;
    }

    /// <summary>
    /// Gives the same three candidate sub-target tiles as GetPossibleFiringCollections, flattened
    /// into one list, or an empty list off the straight lines.
    /// </summary>
    private List<Tile> GetSurroundingTiles(Tile mainTile) {

        List<Tile> surroundingTiles = new List<Tile>();

        TileDirection oppositeTileDirection;

        if (playerObject.currentPosition.GetValue().TryGetTileDirectionStraight(mainTile, out oppositeTileDirection)) {

            TileDirection rightTileDirection = TileDirectionFunctions.RotateLeft(TileDirectionFunctions.Flip(oppositeTileDirection));
            TileDirection leftTiledirection = TileDirectionFunctions.RotateRight(TileDirectionFunctions.Flip(oppositeTileDirection));
            Tile targetTile;


            if (mainTile.TryGetTileFromDirection(rightTileDirection, out targetTile, false)) {
                surroundingTiles.Add(targetTile);
            }

            if (mainTile.TryGetTileFromDirection(leftTiledirection, out targetTile, false)) {
                surroundingTiles.Add(targetTile);
            }

            if (mainTile.TryGetTileFromDirection(oppositeTileDirection, out targetTile, false)) {
                surroundingTiles.Add(targetTile);
            }
        }

        return surroundingTiles;
    }

    private void RemoveTargetingTiles(List<Tile> tiles) {

        foreach (Tile tile in tiles) {
            RemoveTargetingTile(tile);
        }

    }

    private void RemoveTargetingTile(Tile tile) {

        secondairyTiles.Remove(tile);
        if (!secondairyTiles.Contains(tile)) {

            actionVisualizer.UnSelectTile(tile);
        }
    }

    private void AddTargetingTiles(List<Tile> tiles) {

        foreach (Tile tile in tiles) {
            AddTargetingTile(tile);
        }
    }

    private void AddTargetingTile(Tile tile) {

        if (!secondairyTiles.Contains(tile)) {

            actionVisualizer.SelectTile(tile, true);
        }
        secondairyTiles.Add(tile);
    }

    /// <summary>
    /// Clicking a chosen main tile removes it along with its sub-target, if it has one.
    /// </summary>
    public override void RespondSelect(Tile tile) {

        int mainTileIndex = mainTiles.FindIndex(i => i == tile);
        int secondaryTileIndex = secondairyTiles.FindIndex(i => i == tile);

        if (mainTileIndex >= 0) {

            if (secondairyTiles.Count > mainTileIndex) {
                secondairyTiles.RemoveAt(mainTileIndex);
            }

            mainTiles.RemoveAt(mainTileIndex);



        } else if (secondaryTileIndex >= 0) {

            // A pending main tile is discarded first so that the index of the clicked sub-target
            // still matches its main tile.
            if (secondairyTiles.Count < mainTiles.Count) {

                mainTiles.RemoveAt(mainTiles.Count - 1);
            }

            secondairyTiles.RemoveAt(secondaryTileIndex);

            // Moves the main tile that has lost its sub-target to the end, making it the pending
            // one. For example, with mains [A,B] and subs [a,b], clicking a leaves subs [b] and
            // mains [B,A], so A waits for a new sub-target and B stays paired with b.
            Tile previousTile = mainTiles[secondaryTileIndex];

            mainTiles.RemoveAt(secondaryTileIndex);
            mainTiles.Add(previousTile);


        } else if (secondairyTiles.Count < mainTiles.Count) {

            Tile lastMainTile = mainTiles[mainTiles.Count - 1];
            List<Tile> surroundingTiles = GetSurroundingTiles(lastMainTile);

            if (surroundingTiles.Contains(tile)) {

                secondairyTiles.Add(tile);
            }

        } else if (mainTargetableTiles.Contains(tile)) {

            mainTiles.Add(tile);

            // This branch runs only when every main tile already has its sub-target, so dropping
            // index 0 from both lists removes the oldest complete pair.
            if (mainTiles.Count > maxTargets) {

                mainTiles.RemoveAt(0);
                secondairyTiles.RemoveAt(0);
            }
        }

        // The selectable area is rebuilt after every click: it shows the pending main tile's
        // neighbours when one is waiting, and the main targets otherwise. The highlights are then
        // reapplied from both lists.
        if (secondairyTiles.Count < mainTiles.Count) {

            Tile lastMainTile = mainTiles[mainTiles.Count - 1];
            List<Tile> surroundingTiles = GetSurroundingTiles(lastMainTile);
            actionVisualizer.SetSelectableTiles(mapData, surroundingTiles);
        } else {

            actionVisualizer.SetSelectableTiles(mapData, mainTargetableTiles);
        }

        foreach (Tile mainTile in mainTiles) {
            actionVisualizer.SelectTile(mainTile, true);
        }

        foreach (Tile secondairyTile in secondairyTiles) {
            actionVisualizer.SelectTile(secondairyTile, false);
        }
    }

    public override void Reset() {

        mainTiles.Clear();
        secondairyTiles.Clear();
    }

    public override void SetInitialSelection() {

        // Depends on GetSelectRespondingTiles having already filled mainTargetableTiles.
        actionVisualizer.SetSelectableTiles(mapData, mainTargetableTiles);
    }

    public override NewSaveableBoardAct GetBoardAct() {

        // Only the first pair is submitted. AllowSubmit ensures that both lists are non-empty and
        // of equal length.
        Tile primaryTile = mainTiles[0];
        Tile secondairyTile = secondairyTiles[0];

        return new SaveableOutlawShootAct(playerObject, primaryTile, secondairyTile);
    }

    public override bool KeepFocus() {

        if (mainTiles.Count == 0) {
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

        if (mainTiles.Count == 0) {
            return false;
        }

        // Blocks submitting while the last main tile still has no sub-target.
        if (mainTiles.Count != secondairyTiles.Count) {
            return false;
        }


        return true;
    }

    public override ActionIconType GetActionIconType() {
        return ActionIconType.Shoot;
    }
}
