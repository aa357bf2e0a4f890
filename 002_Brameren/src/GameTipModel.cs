/*
 * Game tip sheet model with two ways to pick a tip: the next one in a fixed sequence set by each
 * record's fixedOrder, where 0 keeps a tip out of the sequence, or a uniformly random one from all
 * records. TryGetNextFixedOrderGameTip finds the smallest order above the last tip's, so a caller
 * walks the sequence by feeding each result back in, starting from None.
 */
using System;
using System.Linq;

using UnityEngine;

public class GameTipModel : DataSheetModel<GameTipRecord, GameTipRecordRaw, GameTipIdentifier>
{
    public GameTipModel() {}

    public override GameTipRecord CreateDataSheetRecordInstance(GameTipRecordRaw recordRaw)
    {
        return new GameTipRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.GameTip;
    }

    protected override int IdentifierToInt(GameTipIdentifier identifier)
    {
        return (int)identifier;
    }

    /// <summary>
    /// With orders 0, 3, 5 and 9, None gives the tip with 3, that tip gives 5, and the tip with 9
    /// gives false because nothing follows it.
    /// </summary>
    public bool TryGetNextFixedOrderGameTip(GameTipIdentifier lastTipIdentifier, out GameTipIdentifier nextTip)
    {
        nextTip = GameTipIdentifier.None;
        // -1 lets the search accept every positive order when there is no last tip.
        int lastOrder = -1;
        if (lastTipIdentifier != GameTipIdentifier.None)
        {
            GameTipRecord lastRecord = GetDataSheetRecord(lastTipIdentifier);
            if (lastRecord != null)
            {
                lastOrder = lastRecord.fixedOrder;
            }

            // last record is missing
            if (lastOrder == -1)
            {
                return false;
            }
        }

        GameTipIdentifier nextRecord = GameTipIdentifier.None;
        int nextFixedOrder = int.MaxValue;
        foreach (GameTipRecord record in dataSheetRecords.Values)
        {
            int order = record.fixedOrder;
            if (order == 0)
            {
                continue;
            }

            // The comparison is strict, so among tips with the same order the first one met is
            // kept.
            if (order > lastOrder && order < nextFixedOrder)
            {
                nextRecord = record.identifier;
                nextFixedOrder = order;
            }
        }

        // Could not find a valid next, means we reach the end
        if (nextRecord == GameTipIdentifier.None)
        {
            return false;
        }

        nextTip = nextRecord;
        return true;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so itemIndex runs from 0 to Count-1 and
    /// the loop walks to that position; fixedOrder and available are not considered. With no
    /// records, Range(0, 0) gives 0, the loop does not run and None is returned.
    /// </summary>
    public GameTipIdentifier GetRandomGameTip()
    {
        int itemIndex = UnityEngine.Random.Range(0, dataSheetRecords.Count);
        int currentIndex = 0;
        foreach (var record in dataSheetRecords)
        {
            if (itemIndex != currentIndex)
            {
                ++currentIndex;
                continue;
            }

            return record.Value.identifier;
        }

        return GameTipIdentifier.None;
    }

    /// <summary>
    /// 0 comes back for None, for a missing record and for a tip outside the fixed sequence alike.
    /// </summary>
    public int GetFixedOrder(GameTipIdentifier identifier)
    {
        if (identifier == GameTipIdentifier.None) 
        {
            return 0;
        }

        GameTipRecord record = GetDataSheetRecord(identifier);
        if (record == null)
        {
            return 0;
        }

        return record.fixedOrder;
    }
}
