/*
 * Raw town tier row: all columns are text, including unlock lists that TownTiersRecord parses into
 * identifier arrays.
 */
using System;

[Serializable]
public class TownTiersRecordRaw : DataSheetRecordRaw
{
    public string category;
    public string ante;
    public string matchrules;
    public string classunlock;
    public string gearunlock;
    public string pokerhandunlock;
    public string name;
    public string esttext;
    public string mapbackground;
}
