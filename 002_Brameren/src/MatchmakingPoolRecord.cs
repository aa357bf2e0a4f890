/*
 * Record and raw row types for the MatchmakingPool sheet. Neither type adds any fields, so parsing
 * is left entirely to the base DataSheetRecord.
 */
using System;
using UnityEngine;
using IdentifierExtensions;
using ParseExtensions;

public class MatchmakingPoolRecord : DataSheetRecord<MatchmakingPoolRecordRaw, MatchmakingPoolIdentifier> {
    public MatchmakingPoolRecord(MatchmakingPoolRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    public override void ParseDataRaw(MatchmakingPoolRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
    }
}

[Serializable]
public class MatchmakingPoolRecordRaw : DataSheetRecordRaw
{
}
