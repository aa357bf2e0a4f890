/*
 * Drives a single-shot ranged action for both a human choosing tiles and the AI. For human input,
 * RespondSelect toggles tiles in targetingTiles, keeping at most playerObject.target entries by
 * dropping the oldest. AllowSubmit and KeepFocus both check that the list is not empty, and
 * GetBoardAct fires at the newest entry. For the AI, TryGetAIActSub picks from
 * GetMainTargetableTiles, preferring tiles that are also guaranteed player positions and otherwise
 * drawing a weighted tile from the player move tiles. Reset clears the selection and sends the
 * selectable tiles to the visualizer again.
 */
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;

public class SniperShootAction : PlayerAction
{
    /// <summary>
    /// Selected tiles in the order they were picked; the last entry is the main target, and index 0
    /// is the first to be dropped when the cap is exceeded.
    /// </summary>
    private List<Tile> targetingTiles;

    public SniperShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction)
    {
        targetingTiles = new List<Tile>();
    }

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        List<Tile> tileResponses = GetMainTargetableTiles();
        List<Tile> mainGuaranteeList = mapData.GetGuaranteedPlayerPositions(playerObject);
        // Targetable tiles that are also guaranteed player positions produce a prioritized act;
        // one of them is chosen by the index BPRandom.Next returns for the list's count.
        List<Tile> concurrentList = tileResponses.IntersectSafeList(mainGuaranteeList);
        if (concurrentList.Count > 0)
        {
            Tile selectedTile = concurrentList[BPRandom.Next(concurrentList.Count)];
            aiAct = new AIAct
            {
                boardAct = new SaveableSniperShootAct(playerObject, selectedTile),
                prioritize = true
            };
            return true;
        }

        WeightedDoubleRandomizer<Tile> tileRandomizer = new WeightedDoubleRandomizer<Tile>();
        //Setup randomizer with the targetable tiles based on their distance (relative safety) from the player
        Dictionary<Tile, double> moveTiles = mapData.GetPlayerMoveTiles(playerObject);
        // Only move-tile entries that are also targetable are added, each weighted by its
        // dictionary value; move tiles outside the targetable list are skipped.
        foreach (var tileBundle in moveTiles)
        {
            if (!tileResponses.Contains(tileBundle.Key))
            {
                continue;
            }
            tileRandomizer.AddElement(tileBundle.Key, tileBundle.Value);
        }

        // If no targetable tile is also a move tile, the AI has no shot, so it returns false with
        // an empty AIAct.
        if(tileRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile selectedTile1 = tileRandomizer.GetRandomElement();
        aiAct = new AIAct()
        {
            boardAct = new SaveableSniperShootAct(playerObject, selectedTile1),
            prioritize = false
        };
        return true;
    }

    public override Tile GetMainTargetedTile()
    {
        // With nothing selected, the player's current tile is returned.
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
    /// Walks outward from the player's tile in one direction, adding each tile until it reaches the
    /// board edge, the range limit or a vision-blocking tile. The out argument reassigns
    /// currentTile, so each loop step advances one tile. Example with maxRange 3 and no blockers:
    /// steps 1 to 3 add tiles, then step 4 makes searchCount 4 and breaks. A blocking tile is not
    /// added itself.
    /// </summary>
    private void AttemptAddToList(List<Tile> tileResponses, TileDirection tileDirection)
    {
        Tile currentTile = playerObject.currentPosition.GetValue();
        int searchCount = 0;
        while (currentTile.TryGetTileFromDirection(tileDirection, out currentTile))
        {
            searchCount++;
            if(searchCount > playerObject.maxRange.GetValue())
            {
                break;
            }
            if (currentTile.IsVisionBlocking())
            {
                break;
            }

            tileResponses.Add(currentTile);
        }
    }

    public override void RespondSelect(Tile tile)
    {
        // Picking an already selected tile unselects it; otherwise the tile is appended and
        // highlighted. Example with target 2: picking A, B, then C leaves [B, C], because A at
        // index 0 is removed and unhighlighted.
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

    public override bool AllowAction()
    {
        // Only an ammo value of exactly zero blocks the action.
        if (playerObject.ammo.GetValue() == 0)
        {
            return false;
        }

        return true;
    }

    public override void Reset()
    {
        targetingTiles.Clear();
        // The selectable tiles are sent again after clearing, so the visualizer shows the current
        // targetable set.
        actionVisualizer.SetSelectableTiles(mapData, GetMainTargetableTiles());
    }

    public override NewSaveableBoardAct GetBoardAct()
    {
        // The main targeted (newest) selection is the one fired at; AllowSubmit guarantees at least one.
        return new SaveableSniperShootAct(playerObject, GetMainTargetedTile());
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
        return ActionIconType.Shoot;
    }
}
