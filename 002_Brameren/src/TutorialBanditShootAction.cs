/*
 * Runs the bandit's shoot action in tutorial play, both for a human picking tiles and for the AI
 * choosing a shot. When the TutorialStepMessenger's current step carries shoot data whose nickname
 * matches this player, the targetable tiles shrink to that step's single tile. The AI shoots that
 * tile at once, and picking it, submitting, or the AI shot each move the tutorial to its next
 * step. Otherwise the AI first tries in-range tiles from GetGuaranteedPlayerPositions, then a
 * weighted random pick among the player move tiles in range. Human picks gather in targetingTiles,
 * capped at playerObject.target, and GetBoardAct shoots the first of them.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class TutorialBanditShootAction : PlayerAction
{
    /// <summary>
    /// Selected tiles in the order they were picked. The oldest is at index 0 and is the one
    /// GetBoardAct shoots; the newest is at the end and is what GetMainTargetedTile reports.
    /// </summary>
    List<Tile> targetingTiles;

    public TutorialBanditShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        this.targetingTiles = new List<Tile>();
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        ShootActionData shootData;
        // Scripted step: the shot is marked prioritize and the step advanced right away, so later
        // queries see the step that follows and no longer narrow to this tile.
        if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootData) && shootData.nickName == this.playerObject.playerData.nickName)
        {
            Tile targetedTile = this.mapData.GetTile(shootData.tileLocation);
            aiAct = new AIAct()
            {
                boardAct = new SaveableBanditShootAct(this.playerObject, targetedTile),
                prioritize = true
            };
            Singleton<TutorialStepMessenger>.Instance.NextStep();
            return true;
        }

        List<Tile> targetableTiles = GetMainTargetableTiles();
        List<Tile> playerPositions = this.mapData.GetGuaranteedPlayerPositions(this.playerObject);

        // Tiles that are both in range and in the positions list; when any exist, one is picked
        // uniformly through BPRandom.Next(count) and marked prioritize.
        List<Tile> willingTargets = targetableTiles.IntersectSafeList(playerPositions);
        if (willingTargets.Count > 0)
        {
            Tile targetedTile = willingTargets[BPRandom.Next(willingTargets.Count)];
            aiAct = new AIAct()
            {
                boardAct = new SaveableBanditShootAct(this.playerObject, targetedTile),
                prioritize = true
            };
            return true;
        }

        WeightedDoubleRandomizer<Tile> randomizer = new WeightedDoubleRandomizer<Tile>();

        Dictionary<Tile, double> moveTiles = this.mapData.GetPlayerMoveTiles(this.playerObject);
        // Each move tile in range joins the randomizer with its dictionary value as weight; tiles
        // out of range are skipped.
        foreach (var moveTile in moveTiles)
        {
            if (!targetableTiles.Contains(moveTile.Key))
            {
                continue;
            }
            randomizer.AddElement(moveTile.Key, moveTile.Value);
        }

        // No move tile falls in range, so no shot is offered and the caller gets false with an
        // empty AIAct.
        if (randomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }

        Tile chosenTile = randomizer.GetRandomElement(true);

        aiAct = new AIAct()
        {
            boardAct = new SaveableBanditShootAct(this.playerObject, chosenTile),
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
        // With nothing selected, the shooter's own tile stands in as the focus.
        if (this.targetingTiles.Count == 0)
        {
            return this.playerObject.currentPosition.GetValue();
        }

        return this.targetingTiles[this.targetingTiles.Count - 1];
    }

    protected override List<Tile> GetMainTargetableTiles()
    {
        ShootActionData shootData;
        // While the scripted step names this player, the only legal target is the step's tile;
        // otherwise the base class's targetable tiles apply.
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

    /// <summary>
    /// Walks from the shooter one tile at a time in the given direction. A walk ends at the first
    /// tile beyond maxRange or the first vision-blocking tile, neither of which is added. With
    /// maxRange 3 and no blocker, the tiles at steps 1 to 3 are added and step 4 stops the loop.
    /// </summary>
    private void AttemptAddToList(List<Tile> tileResponses, TileDirection tileDirection)
    {
        Tile current = this.playerObject.currentPosition.GetValue();
        int steps = 0;
        while (current.TryGetTileFromDirection(tileDirection, out current))
        {
            steps++;
            if (steps > this.playerObject.maxRange.GetValue())
            {
                break;
            }

            if (current.IsVisionBlocking())
            {
                break;
            }

            tileResponses.Add(current);
        }
    }

    public override void RespondSelect(Tile tile)
    {
        ShootActionData shootData;
        // The step advances when the scripted tile is clicked, before the toggle below runs, so
        // clicking it again to unselect also counts.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootData) && shootData.nickName == this.playerObject.playerData.nickName)
        {
            Tile targetedTile = this.mapData.GetTile(shootData.tileLocation);
            if(targetedTile == tile)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
        }

        // Clicking a tile that is already selected unselects it and removes it from the list.
        int index = this.targetingTiles.FindIndex(i => i == tile);
        if (index >= 0)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[index]);
            this.targetingTiles.RemoveAt(index);
            return;
        }

        this.targetingTiles.Add(tile);
        this.actionVisualizer.SelectTile(tile, true);

        // Example with target 1: picking A then B gives [A, B]; the count 2 is above 1, so A is
        // unselected and dropped, leaving [B].
        if (this.targetingTiles.Count > this.playerObject.target)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[0]);
            this.targetingTiles.RemoveAt(0);
            return;
        }
    }

    /// <summary>
    /// Every tile this action can shoot is reported as unsafe.
    /// </summary>
    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
    {
        return GetMainTargetableTiles();
    }

    public override bool AllowSubmit()
    {
        if (this.targetingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override bool AllowAction()
    {
        // Without ammo the action can't be chosen at all.
        if (this.playerObject.ammo.GetValue() == 0)
        {
            return false;
        }

        MoveActionData moveData;
        // While the tutorial step is a scripted move or reload, shooting is blocked so the player
        // follows the script.
        if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMoveActionData(out moveData))
        {
            return false;
        }

        ReloadActionData reloadData;
        if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetReloadActionData(out reloadData))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Clears picks and redraws the selectable tiles from the current targetable set, which may be
    /// just the scripted tile.
    /// </summary>
    public override void Reset()
    {
        this.targetingTiles.Clear();

        this.actionVisualizer.SetSelectableTiles(this.mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        ShootActionData shootData;
        // Submitting the scripted step advances it. The shot then uses targetingTiles[0], which
        // needs at least one pick; AllowSubmit returns false when there is none.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootData) && shootData.nickName == this.playerObject.playerData.nickName)
        {
            Singleton<TutorialStepMessenger>.Instance.NextStep();
        }

        return new SaveableBanditShootAct(this.playerObject, this.targetingTiles[0]);
    }

    /// <summary>
    /// Keeps focus on this action while any tile is selected.
    /// </summary>
    public override bool KeepFocus()
    {
        if (this.targetingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override ActionIconType GetActionIconType()
    {
        return ActionIconType.Shoot;
    }
}
