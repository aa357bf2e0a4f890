/*
 * Fame board sheet model that also keeps its records grouped into boards. After records are
 * applied, OnModelRecordsApplied rebuilds a map from board name, the identifier text before the
 * first '-', to that board's records sorted by tier, and GetTierListForBoard reads from this map.
 * Until that has run the map is empty, so every board lookup gives an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using IdentifierExtensions;

public class FameBoardModel : DataSheetModel<FameBoardRecord, FameBoardRecordRaw, FameBoardIdentifier>
{
    public FameBoardModel() { }

    public override FameBoardRecord CreateDataSheetRecordInstance(FameBoardRecordRaw recordRaw)
    {
        return new FameBoardRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.FameBoard;
    }

    protected override int IdentifierToInt(FameBoardIdentifier identifier)
    {
        return (int)identifier;
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that changes it alters the cached board; an
    /// unknown name gets a new empty list that is not stored.
    /// </summary>
    public List<FameBoardRecord> GetTierListForBoard(string boardName)
    {
        if (!gameBoards.ContainsKey(boardName))
        { 
            return new List<FameBoardRecord>();
        }

        return gameBoards[boardName];
    }

    private Dictionary<string, List<FameBoardRecord>> gameBoards = new Dictionary<string, List<FameBoardRecord>>();

    /// <summary>
    /// Groups records by the text before the first '-' and then sorts each group by tier in
    /// ascending order. The groups are built anew on every run (a tuning update runs it again).
    /// </summary>
    public override void OnModelRecordsApplied()
    {
        base.OnModelRecordsApplied();
        gameBoards.Clear();

        foreach (var record in dataSheetRecords.Values)
        {
            var identifier = record.identifier.GetIdentifier();
            // Identifier text "board-2" goes under "board"; text without '-' forms a board named
            // by the whole text.
            var splitString = identifier.Split('-');
            string boardName = splitString[0];
            if (!gameBoards.ContainsKey(boardName))
            {
                gameBoards.Add(boardName, new List<FameBoardRecord>());
            }

            gameBoards[boardName].Add(record);
        }

        foreach (var board in gameBoards)
        {
            // List.Sort is not stable, so records with equal tiers may end up in any relative
            // order.
            board.Value.Sort((a,b) => a.tier.CompareTo(b.tier));
        }
    }

    public FameBoardRecord GetRecord(FameBoardIdentifier identifier)
    {
        return GetDataSheetRecord(identifier);
    }
}
