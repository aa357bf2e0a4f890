/*
 * Runs the sniper's shoot action with an AI that draws by weight from the in-range player move
 * tiles and wraps its choice in SaveableSniperShootAct_AlwaysMiss. TryReplaceActionIfNeeded offers
 * a plain SaveableSniperShootAct at an in-range move tile free of any PlayerObject whenever the
 * given tile holds one. Human picks toggle in targetingTiles, are capped at playerObject.target,
 * and submit as a plain SaveableSniperShootAct on the first pick. No method here reads the
 * tutorial step data.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class TutorialSniperShootAction_AlwaysMiss : PlayerAction
{
    /// <summary>
    /// Pick order matters: GetBoardAct shoots index 0 and GetMainTargetedTile reports the last
    /// entry.
    /// </summary>
    List<Tile> targetingTiles;

    public TutorialSniperShootAction_AlwaysMiss(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        this.targetingTiles = new List<Tile>();
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        // Candidates are only move tiles that are also targetable, weighted by their move-tile
        // values.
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
            // Nothing in range to aim at, so the AI returns false.
            aiAct = new AIAct();
            return false;
        }

        Tile targetedTile = randomizer.GetRandomElement(true);

        aiAct = new AIAct()
        {
            boardAct = new SaveableSniperShootAct_AlwaysMiss(this.playerObject, targetedTile),
            prioritize = false
        };
        return true;
    }

    /// <summary>
    /// False means the tile holds no PlayerObject and no swap is needed. True means a swap was
    /// considered: aiAct is a new plain sniper shot at a player-free in-range move tile, or null if
    /// there is none.
    /// </summary>
    public bool TryReplaceActionIfNeeded(Tile targetedTile, out SaveableSniperShootAct aiAct)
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

            // Tiles with a PlayerObject on them are skipped so the new aim holds no player.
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

        aiAct = new SaveableSniperShootAct(this.playerObject, newTargetedTile);
        return true;
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        return GetMainTargetableTiles();
    }

    public override Tile GetMainTargetedTile()
    {
        // Falls back to the shooter's own tile when nothing is picked.
        if (this.targetingTiles.Count == 0)
        {
            return this.playerObject.currentPosition.GetValue();
        }

        return this.targetingTiles[this.targetingTiles.Count - 1];
    }

    /// <summary>
    /// Walks outward from the shooter, counting steps; it stops past maxRange or at a
    /// vision-blocking tile and adds neither. Example: maxRange 4 on an open line adds steps 1 to
    /// 4.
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
        // A repeated click unselects the tile instead of adding it twice.
        int index = this.targetingTiles.FindIndex(i => i == tile);
        if(index >= 0)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[index]);
            this.targetingTiles.RemoveAt(index);
            return;
        }

        this.targetingTiles.Add(tile);
        this.actionVisualizer.SelectTile(tile, true);

        // Over the cap, the oldest pick goes first: target 1 with picks A then B keeps only B.
        if (this.targetingTiles.Count > this.playerObject.target)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[0]);
            this.targetingTiles.RemoveAt(0);
            return;
        }
    }

    /// <summary>
    /// All tiles this action can reach are marked unsafe.
    /// </summary>
    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
    {
        return GetMainTargetableTiles();
    }

    public override bool AllowSubmit()
    {
        if(this.targetingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override bool AllowAction()
    {
        // Ammo is the only gate; no tutorial step checks here.
        if (this.playerObject.ammo.GetValue() == 0)
        {
            return false;
        }

        return true;
    }

    public override void Reset()
    {
        // Wipes the picks and redraws the selectable targets.
        this.targetingTiles.Clear();

        this.actionVisualizer.SetSelectableTiles(this.mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        // Requires a pick; AllowSubmit is false while targetingTiles is empty.
        return new SaveableSniperShootAct(this.playerObject, this.targetingTiles[0]);
    }

    public override bool KeepFocus()
    {
        // True while any pick exists, holding focus on the action.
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
