/*
 * Runs the bandit's shoot action with an AI that picks by weight from the player move tiles in
 * range and wraps the choice in SaveableBanditShootAct_AlwaysMiss. TryReplaceActionIfNeeded lets a
 * caller swap a shot aimed at a tile holding a PlayerObject for a plain SaveableBanditShootAct
 * aimed at an in-range move tile with none on it. Human picking toggles tiles in targetingTiles,
 * capped at playerObject.target, and submits the first pick. None of these methods read the
 * tutorial step data.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class TutorialBanditShootAction_AlwaysMiss : PlayerAction
{
    /// <summary>
    /// Picks in order: index 0 is what GetBoardAct shoots, the last entry is what
    /// GetMainTargetedTile reports.
    /// </summary>
    List<Tile> targetingTiles;

    public TutorialBanditShootAction_AlwaysMiss(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        this.targetingTiles = new List<Tile>();
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        // No guaranteed-position pass here; every AI shot comes from the weighted move-tile pick
        // below.
        List<Tile> targetableTiles = this.GetMainTargetableTiles();
        WeightedDoubleRandomizer<Tile> randomizer = new WeightedDoubleRandomizer<Tile>();

        Dictionary<Tile, double> moveTiles = this.mapData.GetPlayerMoveTiles(this.playerObject);
        foreach (var moveTile in moveTiles)
        {
            if (!targetableTiles.Contains(moveTile.Key))
            {
                continue;
            }

            randomizer.AddElement(moveTile.Key, moveTile.Value);
        }

        if (randomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }

        Tile targetedTile = randomizer.GetRandomElement(true);

        aiAct = new AIAct()
        {
            boardAct = new SaveableBanditShootAct_AlwaysMiss(this.playerObject, targetedTile),
            prioritize = false
        };
        return true;
    }

    /// <summary>
    /// Returns false only when the given tile has no PlayerObject, meaning nothing needs replacing.
    /// Otherwise it returns true, and aiAct is a new act at a player-free move tile, or null when
    /// no such tile is in range. A caller must check aiAct for null even after true.
    /// </summary>
    public bool TryReplaceActionIfNeeded(Tile targetedTile, out SaveableBanditShootAct aiAct)
    {
        if(!targetedTile.boardObjects.AnySafe(i => i is PlayerObject))
        {
            aiAct = null;
            return false;
        }

        List<Tile> targetableTiles = this.GetMainTargetableTiles();
        WeightedDoubleRandomizer<Tile> randomizer = new WeightedDoubleRandomizer<Tile>();

        Dictionary<Tile, double> moveTiles = this.mapData.GetPlayerMoveTiles(this.playerObject);
        foreach (var moveTile in moveTiles)
        {
            if (!targetableTiles.Contains(moveTile.Key))
            {
                continue;
            }

            // Move tiles that already hold a PlayerObject are left out, so the new aim lands where
            // no player stands.
            if (moveTile.Key.boardObjects.AnySafe(i => i is PlayerObject))
            {
                continue;
            }

            randomizer.AddElement(moveTile.Key, moveTile.Value);
        }

        if (randomizer.GetElementCount() == 0)
        {
            aiAct = null;
            return true;
        }

        Tile newTargetedTile = randomizer.GetRandomElement(true);

        aiAct = new SaveableBanditShootAct(this.playerObject, newTargetedTile);
        return true;
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        return GetMainTargetableTiles();
    }

    public override Tile GetMainTargetedTile()
    {
        // With nothing selected, the shooter's own tile is the focus.
        if (this.targetingTiles.Count == 0)
        {
            return this.playerObject.currentPosition.GetValue();
        }

        return this.targetingTiles[this.targetingTiles.Count - 1];
    }

    /// <summary>
    /// Steps outward from the shooter until past maxRange or at a vision-blocking tile; neither of
    /// those stop tiles is added. Example: maxRange 2 with a blocker at step 2 adds only the step-1
    /// tile.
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
        // Clicking a selected tile again removes it and its highlight.
        int index = this.targetingTiles.FindIndex(i => i == tile);
        if (index >= 0)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[index]);
            this.targetingTiles.RemoveAt(index);
            return;
        }

        this.targetingTiles.Add(tile);
        this.actionVisualizer.SelectTile(tile, true);

        // Past the cap, the oldest pick is dropped: with target 2, picks A, B, C leave [B, C].
        if (this.targetingTiles.Count > this.playerObject.target)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[0]);
            this.targetingTiles.RemoveAt(0);
            return;
        }
    }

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

    /// <summary>
    /// Only ammo gates this action; tutorial move or reload steps don't block it.
    /// </summary>
    public override bool AllowAction()
    {
        if (this.playerObject.ammo.GetValue() == 0)
        {
            return false;
        }

        return true;
    }

    public override void Reset()
    {
        // Clears picks and shows the targetable tiles as selectable again.
        this.targetingTiles.Clear();

        this.actionVisualizer.SetSelectableTiles(this.mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        // Needs at least one pick; AllowSubmit returns false when targetingTiles is empty.
        return new SaveableBanditShootAct(this.playerObject, this.targetingTiles[0]);
    }

    public override bool KeepFocus()
    {
        // Focus stays on the action while a pick exists.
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
