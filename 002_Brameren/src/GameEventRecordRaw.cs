/*
 * Serializable raw game event row; GameEventRecord parses its type, rules and date strings.
 */
using System;

[Serializable]
public class GameEventRecordRaw : DataSheetRecordRaw
{
    public string type;
    public string datestart;
    public string dateend;
    public string matchrules;
    public string eventantetype;
    public string costante;
    public string fameante;
    public string fameboard;
    public int uipriority;
}
