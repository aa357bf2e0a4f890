/*
 * Runs a ranged shooting action whose selections are also kept in a counted highlight list.
 * RespondSelect toggles tiles in targetingTiles, keeping at most maxTargets by dropping the
 * oldest, and mirrors each add or removal into secondairyTiles. In that list a tile is highlighted
 * on its first copy and unhighlighted only when its last copy leaves. The AI path in
 * TryGetAIActSub prefers targetable tiles that are guaranteed player positions and otherwise draws
 * from the move-tile weights. SetInitialSelection pushes the selectable tiles to the visualizer,
 * Reset clears both lists, and GetBoardAct fires at the oldest selection.
 */
using System.Collections.Generic;
using LinqExtensions;

public class SurvivalistFireAction : PlayerAction
{
    /// <summary>
    /// Copied from playerObject.target in the constructor, so the cap stays fixed for the life of
    /// this action.
    /// </summary>
    private int maxTargets;

    private List<Tile> targetingTiles;
    /// <summary>
    /// Counted list: a tile can appear more than once, and its highlight stays on while any copy
    /// remains.
    /// </summary>
    private List<Tile> secondairyTiles;

    public SurvivalistFireAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        targetingTiles = new List<Tile>();
        secondairyTiles = new List<Tile>();

        maxTargets = playerObject.target;
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        List<Tile> tileResponses = GetMainTargetableTiles();
        List<Tile> mainGuaranteeList = mapData.GetGuaranteedPlayerPositions(playerObject);
        // Targetable tiles that are also guaranteed player positions produce a prioritized act,
        // picked at the index BPRandom.Next returns.
        List<Tile> concurrentList = tileResponses.IntersectSafeList(mainGuaranteeList);
        if(concurrentList.Count > 0)
        {
            Tile selectedTile = concurrentList[BPRandom.Next(concurrentList.Count)];
            aiAct = new AIAct
            {
                boardAct = new SaveableSurvivalistShootAct(playerObject, selectedTile),
                prioritize = true
            };
            return true;
        }

        WeightedDoubleRandomizer<Tile> tileRandomizer = new WeightedDoubleRandomizer<Tile>();
        //Setup randomizer with the targetable tiles based on their distance (relative safety) from the player
        Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject);
        // Each move tile that is also targetable goes into the randomizer with its dictionary
        // value as weight; other move tiles are skipped.
        foreach (var tileBundle in moveTiles)
        {
            if (!tileResponses.Contains(tileBundle.Key))
            {
                continue;
            }
            tileRandomizer.AddElement(tileBundle.Key, tileBundle.Value);
        }

        // With no targetable move tile, there is no AI act and the method returns false.
        if(tileRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile selectedTile1 = tileRandomizer.GetRandomElement();
        aiAct = new AIAct()
        {
            boardAct = new SaveableSurvivalistShootAct(playerObject, selectedTile1),
            prioritize = false
        };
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
        // List.Remove drops only one copy, so the highlight stays if another copy remains.
        // Example: with two copies, one removal leaves one copy and makes no UnSelectTile call.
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
        // The tile is highlighted only on its first copy, so repeated adds do not select an
        // already highlighted tile again.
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

            // Example with maxTargets 2: selecting A, B, then C removes A from both lists and
            // leaves [B, C].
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
        // Returns a new list built from neighboringTiles, so callers can change it without
        // affecting the tile.
        return new List<Tile>(mainTile.neighboringTiles);
    }

    public override void Reset()
    {
        // Only the lists are cleared here; SetInitialSelection sends the selectable tiles to the
        // visualizer.
        targetingTiles.Clear();
        secondairyTiles.Clear();
    }

    public override void SetInitialSelection()
    {
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        // Fires at index 0, the oldest remaining selection; targetingTiles must hold an entry,
        // which is what AllowSubmit checks.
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
