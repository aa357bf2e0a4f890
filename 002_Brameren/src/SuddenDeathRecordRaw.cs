/*
 * Raw sudden-death row: two comma-separated text columns that SuddenDeathRecord splits into
 * arrays.
 */
using System;

[Serializable]
public class SuddenDeathRecordRaw : DataSheetRecordRaw
{
    public string firstvalues;
    public string secondvalues;
}
