/*
 * Serializable raw game tip row that GameTipRecord copies as is.
 */
using System;

[Serializable]
public class GameTipRecordRaw : DataSheetRecordRaw 
{
    public int fixedorder;
    public bool available;
}
