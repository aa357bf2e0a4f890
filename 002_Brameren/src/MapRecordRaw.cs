/*
 * Holds one map row as raw text and integers. size and playerspawns are strings that
 * MapRecord.ParseDataRaw splits into numbers and tile locations.
 */
using System;
using UnityEngine;

[Serializable]
public class MapRecordRaw : DataSheetRecordRaw
{
    public string size;
    public string tilepositioningwidth;
    public string tilepositioningheight;
    public string playerspawns;
    public int insidetiledistance;
    public int outsidetiledistance;
    public string defaultmapsetting;
    public string musicsoundtrack;
    public string ambiencesoundtrack;
    public string available;
    
}
