/*
 * Provides a tutorial fire action whose AI always produces a missing shot, and a hook that moves a
 * shot aimed at a tile holding a player onto a tile without one. TryGetAIActSub draws a weighted
 * targetable move tile without any priority pass and wraps it in
 * SaveableSurvivalistShootAct_AlwaysMiss. Human input toggles tiles in targetingTiles, keeping at
 * most maxTargets by dropping the oldest, and mirrors each change into the counted secondairyTiles
 * list that drives highlights. SetInitialSelection sends the selectable tiles, Reset clears both
 * lists, and GetBoardAct builds a regular SaveableSurvivalistShootAct from the oldest selection.
 */
using System.Collections.Generic;
using LinqExtensions;

public class TutorialSurvivalistFireAction_AlwaysMiss : PlayerAction
{
    /// <summary>
    /// Copied from playerObject.target in the constructor and used as the selection cap in
    /// RespondSelect.
    /// </summary>
    private int maxTargets;

    private List<Tile> targetingTiles;
    /// <summary>
    /// Counted list: a tile stays highlighted while at least one copy remains.
    /// </summary>
    private List<Tile> secondairyTiles;

    public TutorialSurvivalistFireAction_AlwaysMiss(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        targetingTiles = new List<Tile>();
        secondairyTiles = new List<Tile>();

        maxTargets = playerObject.target;
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        // Guaranteed player positions are not checked, so this method always returns a
        // non-prioritized act.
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

        if(tileRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile selectedTile = tileRandomizer.GetRandomElement();
        // The AlwaysMiss act type appears only on this AI path; GetBoardAct and
        // TryReplaceActionIfNeeded build the regular shoot act.
        aiAct = new AIAct()
        {
            boardAct = new SaveableSurvivalistShootAct_AlwaysMiss(playerObject, selectedTile),
            prioritize = false
        };
        return true;
    }

    public bool TryReplaceActionIfNeeded(Tile targetedTile, out SaveableSurvivalistShootAct aiAct)
    {
        // If the targeted tile has no PlayerObject, nothing is replaced: the method returns false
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
            // Tiles that hold a player are excluded so the new target is never one of them.
            if (tileBundle.Key.boardObjects.AnySafe((i => i is PlayerObject)))
            {
                continue;
            }
            tileRandomizer.AddElement(tileBundle.Key, tileBundle.Value);
        }
        // Returns true with a null act when no targetable move tile is free of players, so callers
        // see a true result that still carries null.
        if (tileRandomizer.GetElementCount() == 0)
        {
            aiAct = null;
            return true;
        }
        Tile selectedTile = tileRandomizer.GetRandomElement();
        aiAct = new SaveableSurvivalistShootAct(playerObject, selectedTile);
        return true;
    }

    public override Tile GetMainTargetedTile()
    {
        if (targetingTiles.Count == 0)
        {
            return playerObject.currentPosition.GetValue();
        }
        return targetingTiles[targetingTiles.Count - 1];
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
    {
        return GetMainTargetableTiles();
    }

    private void RemoveTargetingTiles(List<Tile> tiles)
    {
        foreach (Tile tile in tiles)
        {
            RemoveTargetingTile(tile);
        }
    }

    private void RemoveTargetingTile(Tile tile)
    {
        // List.Remove drops one copy only; UnSelectTile runs once no copy is left. Example: with
        // two copies, the first removal keeps the highlight and the second clears it.
        secondairyTiles.Remove(tile);
        if (!secondairyTiles.Contains(tile))
        {
            actionVisualizer.UnSelectTile(tile); 
        }
    }

    private void AddTargetingTiles(List<Tile> tiles)
    {
        foreach (Tile tile in tiles)
        {
            AddTargetingTile(tile);
        }
    }

    private void AddTargetingTile(Tile tile)
    {
        // The highlight is set only when the first copy arrives, so duplicate adds do not select
        // the tile again.
        if (!secondairyTiles.Contains(tile))
        {
            actionVisualizer.SelectTile(tile, false);
        }
        secondairyTiles.Add(tile);
    }

    public override void RespondSelect(Tile tile)
    {
        int index = targetingTiles.FindIndex(i => i == tile);
        if (index >= 0)
        {
            targetingTiles.RemoveAt(index);
            RemoveTargetingTile(tile);
        }
        else
        {
            targetingTiles.Add(tile); 
            AddTargetingTile(tile);

            // Example with maxTargets 2: selecting A, B, then C removes A from targetingTiles and
            // from the counted list, leaving [B, C].
            if (targetingTiles.Count > maxTargets)
            {
                Tile firstTile = targetingTiles[0];
                targetingTiles.Remove(firstTile);
                RemoveTargetingTile(firstTile);
            }
        }
    }

    private List<Tile> GetSurroundingTiles(Tile mainTile)
    {
        // Builds a new list from neighboringTiles, so changing the result leaves the tile's
        // neighbours untouched.
        return new List<Tile>(mainTile.neighboringTiles);
    }

    public override void Reset()
    {
        // Clears both lists without calling the visualizer; SetInitialSelection sends the
        // selectable tiles.
        targetingTiles.Clear();
        secondairyTiles.Clear();
    }

    public override void SetInitialSelection()
    {
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        // Fires at index 0, the oldest selection; targetingTiles must hold an entry, which
        // AllowSubmit checks.
        return new SaveableSurvivalistShootAct(playerObject, targetingTiles[0]);
    }

    public override bool KeepFocus()
    {
        if (targetingTiles.Count == 0)
        {
            return false;
        }

        return true;
    }

    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
    {
        return GetMainTargetableTiles();
    }

    public override bool AllowAction()
    {
        // Only an ammo value of exactly zero blocks the action.
        if (playerObject.ammo.GetValue() == 0)
        {
            return false;
        }

        return true;
    }

    public override bool AllowSubmit()
    {
        if(targetingTiles.Count == 0)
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
