/*
 * Serializable raw fame board row; FameBoardRecord parses its checkpoint type string into an enum.
 */
using System;

[Serializable]
public class FameBoardRecordRaw : DataSheetRecordRaw
{
    public int tier;
    public int famepoints;
    public int spurs;
    public string checkpointbonustype;
    public string checkpointbonusvalue;
}
