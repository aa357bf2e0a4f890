/*
 * Handles a ranged weapon action with a capped, toggle-based tile selection and an AI chooser.
 * RespondSelect toggles a tile through AddTargetingTile and RemoveTargetingTile, which keep
 * targetingTiles and the visualizer highlights in step; adding past maxTargets removes the oldest
 * entry. TryGetAIActSub prefers targetable tiles that are also guaranteed player positions,
 * marking that act prioritized, and otherwise draws a weighted targetable move tile. GetBoardAct
 * builds the act from the oldest selection at index 0.
 */
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;

public class ThiefWeaponAction : PlayerAction
{
    /// <summary>
    /// Copied from playerObject.target in the constructor and used as the selection cap.
    /// </summary>
    private int maxTargets;

    private List<Tile> targetingTiles;

    public ThiefWeaponAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        targetingTiles = new List<Tile>();

        maxTargets = playerObject.target;
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        List<Tile> tileResponses = GetMainTargetableTiles();
        List<Tile> mainGuaranteeList = mapData.GetGuaranteedPlayerPositions(playerObject);
        // The overlap of targetable tiles and guaranteed player positions gives a prioritized act
        // at the index from BPRandom.Next.
        List<Tile> concurrentList = tileResponses.IntersectSafeList(mainGuaranteeList);
        if (concurrentList.Count > 0)
        {
            Tile selectedTile = concurrentList[BPRandom.Next(concurrentList.Count)];
            aiAct = new AIAct
            {
                boardAct = new SaveableThiefWeaponAct(playerObject, selectedTile),
                prioritize = true
            };
            return true;
        }

        WeightedDoubleRandomizer<Tile> tileRandomizer = new WeightedDoubleRandomizer<Tile>();
        //Setup randomizer with the targetable tiles based on their distance (relative safety) from the player
        Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject);
        // Only move tiles that are also targetable enter the randomizer, each weighted by its
        // move-tile value.
        foreach (var tileBundle in moveTiles)
        {
            if (!tileResponses.Contains(tileBundle.Key))
            {
                continue;
            }
            tileRandomizer.AddElement(tileBundle.Key, tileBundle.Value);
        }

        // With no candidate tiles, the method returns false and an empty AIAct.
        if(tileRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile selectedTile1 = tileRandomizer.GetRandomElement();
        aiAct = new AIAct()
        {
            boardAct = new SaveableThiefWeaponAct(playerObject, selectedTile1),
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

    /// <summary>
    /// Example with maxTargets 1: selecting A then B appends B, the count reaches 2, and A at index
    /// 0 is removed and unhighlighted.
    /// </summary>
    private void AddTargetingTile(Tile tile)
    {
        targetingTiles.Add(tile);
        actionVisualizer.SelectTile(tile, false);
        
        if (targetingTiles.Count > maxTargets)
        {
            Tile firstTile = targetingTiles[0];
            RemoveTargetingTile(firstTile);
        }
    }

    private void RemoveTargetingTile(Tile tile)
    {
        // List.Remove drops the first matching entry, and the highlight is cleared right after.
        targetingTiles.Remove(tile);
        actionVisualizer.UnSelectTile(tile);
    }

    public override void RespondSelect(Tile tile)
    {
        int index = targetingTiles.FindIndex(i => i == tile);
        if (index >= 0)
        {
            RemoveTargetingTile(tile);
        }
        else
        {
            AddTargetingTile(tile);
        }
    }

    public override void Reset()
    {
        // Only the list is cleared; SetInitialSelection sends the selectable tiles to the
        // visualizer.
        targetingTiles.Clear();
    }

    public override void SetInitialSelection()
    {
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        // Uses index 0, the oldest selection; the list must not be empty, which AllowSubmit
        // checks.
        return new SaveableThiefWeaponAct(playerObject, targetingTiles[0]);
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
