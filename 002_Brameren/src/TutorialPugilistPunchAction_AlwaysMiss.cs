/*
 * Provides a tutorial punch action whose AI produces an always-miss punch act, plus a hook that
 * redirects a punch aimed at a tile holding a player. TryGetAIActSub draws a weighted tile from
 * the targetable move tiles without any priority pass and wraps it in
 * SaveablePugilistPunchAct_AlwaysMiss. TryReplaceActionIfNeeded takes a targeted tile holding a
 * PlayerObject and draws a replacement among targetable move tiles with no PlayerObject. Human
 * selection toggles tiles up to playerObject.target, and GetBoardAct builds an ordinary
 * SaveablePugilistPunchAct from the oldest selection.
 */
using System.Collections.Generic;
using LinqExtensions;

public class TutorialPugilistPunchAction_AlwaysMiss : PlayerAction
{
    private List<Tile> targetingTiles;

    public TutorialPugilistPunchAction_AlwaysMiss(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        targetingTiles = new List<Tile>();
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        // Guaranteed player positions are not checked here, so the act this method returns is
        // never prioritized.
        List<Tile> tileResponses = GetMainTargetableTiles();

        WeightedDoubleRandomizer<Tile> tileRandomizer = new WeightedDoubleRandomizer<Tile>();
        //Setup randomizer with the targetable tiles based on their distance (relative safety) from the player
        Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject);
        foreach (var tileBundle in moveTiles)
        {
            if (!tileResponses.Contains(tileBundle.Key))
            {
                continue;
            }
            tileRandomizer.AddElement(tileBundle.Key, tileBundle.Value);
        }

        // No targetable move tile means no act, so the method returns false with an empty AIAct.
        if(tileRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile selectedTile = tileRandomizer.GetRandomElement();
        // The AlwaysMiss act type is used only on this AI path; GetBoardAct uses the regular punch
        // act.
        aiAct = new AIAct()
        {
            boardAct = new SaveablePugilistPunchAct_AlwaysMiss(playerObject, selectedTile),
            prioritize = false
        };
        return true;
    }

    public bool TryReplaceActionIfNeeded(Tile targetedTile, out SaveablePugilistPunchAct aiAct)
    {
        // A targeted tile with no PlayerObject needs no replacement, so the method returns false
        // with a null act.
        if (!targetedTile.boardObjects.AnySafe((i => i is PlayerObject)))
        {
            aiAct = null;
            return false;
        }

        List<Tile> tileResponses = GetMainTargetableTiles();

        WeightedDoubleRandomizer<Tile> tileRandomizer = new WeightedDoubleRandomizer<Tile>();
        //Setup randomizer with the targetable tiles based on their distance (relative safety) from the player
        Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject);
        foreach (var tileBundle in moveTiles)
        {
            if (!tileResponses.Contains(tileBundle.Key))
            {
                continue;
            }
            // Tiles holding a player are left out so the replacement cannot land on one.
            if (tileBundle.Key.boardObjects.AnySafe((i => i is PlayerObject)))
            {
                continue;
            }
            tileRandomizer.AddElement(tileBundle.Key, tileBundle.Value);
        }
        // Returns true with a null act when every targetable move tile holds a player or none
        // exists, so a true result can still carry null.
        if (tileRandomizer.GetElementCount() == 0)
        {
            aiAct = null;
            return true;
        }
        Tile selectedTile = tileRandomizer.GetRandomElement();
        aiAct = new SaveablePugilistPunchAct(playerObject, selectedTile);
        return true;
    }

    public override Tile GetMainTargetedTile()
    {
        if(targetingTiles.Count == 0)
        {
            return playerObject.currentPosition.GetValue();
        }
        return targetingTiles[targetingTiles.Count -1];
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        return GetMainTargetableTiles();
    }

    public override void RespondSelect(Tile tile)
    {
        // Toggles the tile. Example with target 2: picking A, B, then C unhighlights A and leaves
        // [B, C].
        int index = targetingTiles.FindIndex(i => i == tile);
        if (index >= 0)
        {
            actionVisualizer.UnSelectTile(targetingTiles[index]);
            targetingTiles.RemoveAt(index);
        }
        else
        {
            targetingTiles.Add(tile);
            actionVisualizer.SelectTile(tile, true);
            
            if (targetingTiles.Count > playerObject.target)
            {
                actionVisualizer.UnSelectTile(targetingTiles[0]);
                targetingTiles.RemoveAt(0);
            }
        }
    }

    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
    {
        return GetMainTargetableTiles();
    }

    public override bool AllowSubmit()
    {
        if(targetingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override void Reset()
    {
        targetingTiles.Clear();
        // Clears the selection and sends the current targetable tiles to the visualizer as
        // selectable.
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }


    public override NewSaveableBoardAct GetBoardAct()
    {
        // Index 0 is the oldest selection; the list must hold at least one entry, which
        // AllowSubmit checks.
        return new SaveablePugilistPunchAct(playerObject, targetingTiles[0]);
    }

    public override bool KeepFocus()
    {
        if (targetingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override ActionIconType GetActionIconType()
    {
        return ActionIconType.Punch;
    }
}
