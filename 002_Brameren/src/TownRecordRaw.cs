/*
 * Raw town shop row as read from the sheet: enum-like columns are plain text, costs and bonus are
 * ints, prices floats, and active is text that TownRecord compares to "TRUE".
 */
using System;

[Serializable]
public class TownRecordRaw : DataSheetRecordRaw
{
    public string title;
    public string buylocation;
    public int bonusvalue;
    public string extralabel;
    public string rewardcategory;
    public string rewardvalue;
    public string ingamecostcurrency;
    public int ingamecost;
    public int oldingamecost;
    public string googleplaystoreid;
    public string iosstoreid;
    public string oldgoogleplaystoreid;
    public string oldiosstoreid;
    public float fallbackprice;
    public float oldfallbackprice;
    public string active;
}
