/*
 * Holds the TownRecords for one bank row, each wrapped in a BankEntryData; the row view renders
 * one cell per entry.
 */
using UnityEngine;

public class BankRowCellData : ITownCellData
{
    public BankRowCellData.BankEntryData[] entries;


    public BankRowCellData(BankEntryData[] entries)
    {
        this.entries = entries;
    }


    public class BankEntryData
    {
        public TownRecord townRecord;

        public BankEntryData(TownRecord townRecord)
        {
            this.townRecord = townRecord;
        }
    }
}
