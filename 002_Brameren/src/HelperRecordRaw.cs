/*
 * Holds one helper row as raw text and integers, which HelperRecord.ParseDataRaw converts,
 * including the shape and the range strings.
 */
using System;

[Serializable]
public class HelperRecordRaw : DataSheetRecordRaw
{
    public string relationshipidentifier;
    public int size;
    public string shape;
    public int spawnweight;
    public string spawntimerrange;
    public string lifetimerange;
    public int maxalive;
    public string spawnlocation;
    public string extravalues;
    public string available;
}
