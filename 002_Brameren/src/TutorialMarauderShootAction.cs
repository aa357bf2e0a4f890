/*
 * Runs the marauder's shoot action in tutorial play, where each aimed tile also covers up to four
 * side tiles from GetSurroundingTiles. The AI groups every targetable tile with its side tiles. It
 * prefers groups that touch a position from GetGuaranteedPlayerPositions, otherwise weights groups
 * by move-tile values, and always shoots the group's main tile. Human picks keep main tiles in
 * targetingTiles and every highlighted tile in secondairyTiles, where repeats count, so a tile
 * covered by two picks stays lit until both are gone. Scripted shoot steps narrow targets to one
 * tile, require it before submit, and advance on picking it and on GetBoardAct.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class TutorialMarauderShootAction : PlayerAction
{
    /// <summary>
    /// Pairs an aimed tile with its side tiles, so the AI can match a player standing on either the
    /// aim or its spread.
    /// </summary>
    private class TileCollection
    {
        public Tile mainTile;
        public List<Tile> adjacentTiles;

        public TileCollection(Tile mainTile, List<Tile> adjacentTiles)
        {
            this.mainTile = mainTile;
            this.adjacentTiles = adjacentTiles;
        }
    }

    /// <summary>
    /// Copied from playerObject.target when the action is built; later changes to target are not
    /// seen here.
    /// </summary>
    private int maxTargets;
    private List<Tile> targetingTiles;
    /// <summary>
    /// May hold the same tile several times, once per pick whose area covers it; a tile stays
    /// highlighted while any copy remains.
    /// </summary>
    private List<Tile> secondairyTiles;

    public TutorialMarauderShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        this.targetingTiles = new List<Tile>();
        this.secondairyTiles = new List<Tile>();
        this.maxTargets = playerObject.target;
    }

    /// <summary>
    /// For each tile in the list, adds every collection whose main or side tiles include it. A
    /// collection that covers two player positions is added twice, which doubles its odds in the
    /// uniform pick that follows.
    /// </summary>
    private List<TileCollection> TileCollectionIntersect(List<TileCollection> tileCollections, List<Tile> intersectionList)
    {
        List<TileCollection> responses = new List<TileCollection>();

        foreach (Tile tile in intersectionList)
        {
            responses.AddRange(tileCollections.WhereSafe(i => i.mainTile == tile || i.adjacentTiles.Contains(tile)));
        }

        return responses;
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        List<Tile> targetableTiles = this.GetMainTargetableTiles();

        List<TileCollection> tileCollections = new List<TileCollection>();
        // One collection per targetable tile, built against the shooter's current position.
        foreach (Tile tile in targetableTiles)
        {
            tileCollections.Add(new TileCollection(tile, GetSurroundingTiles(tile)));
        }

        List<Tile> playerPositions = this.mapData.GetGuaranteedPlayerPositions(this.playerObject);

        List<TileCollection> willingTargets = TileCollectionIntersect(tileCollections, playerPositions);
        // Player positions are covered, so one matching group is picked uniformly and its main
        // tile is shot with prioritize set.
        if (willingTargets.Count > 0)
        {
            TileCollection targeted = willingTargets[BPRandom.Next(willingTargets.Count)];
            aiAct = new AIAct()
            {
                boardAct = new SaveableMarauderShootAct(this.playerObject, targeted.mainTile),
                prioritize = true
            };
            return true;
        }

        WeightedDoubleRandomizer<TileCollection> randomizer = new WeightedDoubleRandomizer<TileCollection>();

        var moveTiles = this.mapData.GetPlayerMoveTiles(this.playerObject);
        // Each move tile adds every collection covering it, with that tile's weight, so a group
        // can enter the randomizer once per move tile it covers.
        foreach (var moveTile in moveTiles)
        {
            Tile tile = moveTile.Key;
            List<TileCollection> results = tileCollections.WhereSafeList(i => i.mainTile == tile || i.adjacentTiles.Contains(tile));
            foreach (TileCollection result in results)
            {
                randomizer.AddElement(result, moveTile.Value);
            }
        }

        // No move tile falls under any group's area, so no shot is offered.
        if (randomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }

        TileCollection chosenTile = randomizer.GetRandomElement(true);

        aiAct = new AIAct()
        {
            boardAct = new SaveableMarauderShootAct(this.playerObject, chosenTile.mainTile),
            prioritize = false
        };
        return true;
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        return GetMainTargetableTiles();
    }

    public override Tile GetMainTargetedTile()
    {
        // With nothing selected, the shooter's own tile serves as the focus.
        if (this.targetingTiles.Count == 0)
        {
            return this.playerObject.currentPosition.GetValue();
        }

        return this.targetingTiles[this.targetingTiles.Count - 1];
    }

    protected override List<Tile> GetMainTargetableTiles()
    {
        ShootActionData shootData;
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootData) && shootData.nickName == this.playerObject.playerData.nickName)
        {
            Tile targetedTile = this.mapData.GetTile(shootData.tileLocation);

            return new List<Tile>()
            {
                targetedTile
            };
        }

        return base.GetMainTargetableTiles();
    }

    private void RemoveTargetingTiles(List<Tile> tiles)
    {
        foreach (Tile tile in tiles)
        {
            RemoveTargetingTile(tile);
        }
    }

    /// <summary>
    /// Drops a single copy of the tile and unhighlights it only when no copy is left. Example: a
    /// side tile shared by two picks holds two copies; removing one pick leaves one copy and the
    /// tile stays lit.
    /// </summary>
    private void RemoveTargetingTile(Tile tile)
    {
        this.secondairyTiles.Remove(tile);
        if (!this.secondairyTiles.Contains(tile))
        {
            this.actionVisualizer.UnSelectTile(tile);
        }
    }

    private void AddTargetingTiles(List<Tile> tiles)
    {
        foreach (Tile tile in tiles)
        {
            AddTargetingTile(tile);
        }
    }

    /// <summary>
    /// Highlights only on the first copy, then records one more copy either way, keeping copy count
    /// equal to covering picks.
    /// </summary>
    private void AddTargetingTile(Tile tile)
    {
        if (!this.secondairyTiles.Contains(tile))
        {
            this.actionVisualizer.SelectTile(tile, true);
        }

        this.secondairyTiles.Add(tile);
    }

    public override void RespondSelect(Tile tile)
    {
        ShootActionData shootData;
        // Clicking the scripted tile advances the step before the toggle, whether it is being
        // selected or unselected.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootData) && shootData.nickName == this.playerObject.playerData.nickName)
        {
            Tile targetedTile = this.mapData.GetTile(shootData.tileLocation);
            if (targetedTile == tile)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
        }

        int index = this.targetingTiles.FindIndex(i => i == tile);
        if (index >= 0)
        {
            // Unselecting drops one copy for each side tile and one for the main tile, undoing
            // what selecting added.
            List<Tile> surroundingTiles = GetSurroundingTiles(tile);
            RemoveTargetingTiles(surroundingTiles);
            this.targetingTiles.RemoveAt(index);

            RemoveTargetingTile(tile);
        }
        else
        {
            List<Tile> surroundingTiles = GetSurroundingTiles(tile);
            AddTargetingTiles(surroundingTiles);
            this.targetingTiles.Add(tile);

            // The main tile also gets its own copy, so a main tile that is also another pick's
            // side tile keeps its highlight correctly.
            AddTargetingTile(tile);

            // Past maxTargets the oldest main pick and its area are dropped. Its side tiles are
            // worked out again from the shooter's current position, which matches what was added
            // while the shooter hasn't moved.
            if (this.targetingTiles.Count > this.maxTargets)
            {
                Tile removingTile = this.targetingTiles[0];
                surroundingTiles = GetSurroundingTiles(removingTile);
                RemoveTargetingTiles(surroundingTiles);
                this.targetingTiles.Remove(removingTile);

                RemoveTargetingTile(removingTile);
            }
        }
    }

    private List<Tile> GetSurroundingTiles(Tile mainTile)
    {
        List<Tile> responses = new List<Tile>();

        TileDirection tileDirection;
        // Only when this straight-direction lookup succeeds are side tiles gathered; otherwise the
        // list stays empty and the aim covers only itself.
        if (mainTile.TryGetTileDirectionStraight(this.playerObject.currentPosition.GetValue(), out tileDirection))
        {
            // The two directions square to the shot give the sides, and each side can yield up to
            // two tiles, so at most four come back.
            TileDirection right = TileDirectionFunctions.RotateRight(tileDirection);
            TileDirection left = TileDirectionFunctions.RotateLeft(tileDirection);

            Tile added;
            // On each side it takes the tile next to the aim, unless it is a ghost, then the tile
            // one step further along the shot direction. Both sides pass the extra true
            // argument.
            if (mainTile.TryGetTileFromDirection(right, out added, true))
            {
                if (!added.IsGhostTile())
                {
                    responses.Add(added);
                }

                if (added.TryGetTileFromDirection(tileDirection, out added))
                {
                    responses.Add(added);
                }
            }
            if (mainTile.TryGetTileFromDirection(left, out added, true))
            {
                if (!added.IsGhostTile())
                {
                    responses.Add(added);
                }

                if (added.TryGetTileFromDirection(tileDirection, out added))
                {
                    responses.Add(added);
                }
            }
        }

        return responses;
    }

    /// <summary>
    /// Clears picks and copies only; the selectable tiles are drawn by SetInitialSelection, not
    /// here.
    /// </summary>
    public override void Reset()
    {
        this.targetingTiles.Clear();
        this.secondairyTiles.Clear();
    }

    public override void SetInitialSelection()
    {
        this.actionVisualizer.SetSelectableTiles(this.mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        ShootActionData shootData;
        // Submitting the scripted step advances the tutorial; the shot then takes
        // targetingTiles[0], which AllowSubmit guarantees exists.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootData) && shootData.nickName == this.playerObject.playerData.nickName)
        {
            Singleton<TutorialStepMessenger>.Instance.NextStep();
        }

        return new SaveableMarauderShootAct(this.playerObject, this.targetingTiles[0]);
    }

    public override bool KeepFocus()
    {
        // Focus is kept while any main tile is picked.
        if (this.targetingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override bool AllowAction()
    {
        // Shooting needs ammo and is blocked while the tutorial step scripts a move or a reload.
        if (this.playerObject.ammo.GetValue() == 0)
        {
            return false;
        }

        MoveActionData moveData;
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMoveActionData(out moveData))
        {
            return false;
        }

        ReloadActionData reloadData;
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetReloadActionData(out reloadData))
        {
            return false;
        }

        return true;
    }
    
    public override bool AllowSubmit()
    {
        if(this.targetingTiles.Count == 0)
        {
            return false;
        }

        ShootActionData shootData;
        // During this player's scripted shot, submit waits until the scripted tile is among the
        // picks.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootData) && shootData.nickName == this.playerObject.playerData.nickName)
        {
            Tile targetedTile = this.mapData.GetTile(shootData.tileLocation);
            if (!this.targetingTiles.Contains(targetedTile))
            {
                return false;
            }
        }

        return true;
    }

    public override ActionIconType GetActionIconType()
    {
        return ActionIconType.Shoot;
    }
}
