using System;
using UnityEngine;

/// <summary>
/// Raw data for each individual record of the TownTier Datasheet tab.
/// </summary>
[System.Serializable]
public class TownTierRecordRaw : DataSheetRecordRaw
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
    public TownTierRecordRaw() { }
}
