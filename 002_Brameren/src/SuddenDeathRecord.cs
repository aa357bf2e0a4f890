/*
 * Parses a sudden-death row by splitting its two comma-separated columns into trimmed string
 * arrays. Both arrays are non-null after parsing, because an empty or missing column becomes an
 * empty array.
 */
using System;

public class SuddenDeathRecord : DataSheetRecord<SuddenDeathRecordRaw, SuddenDeathIdentifier>
{
    public string[] splitFirstValues;
    public string[] splitSecondValues;

    public SuddenDeathRecord(SuddenDeathRecordRaw recordRaw) : base(recordRaw)
    {
    }

    public override void ParseDataRaw(SuddenDeathRecordRaw recordRaw)
    {
        if (!string.IsNullOrEmpty(recordRaw.firstvalues))
        {
            splitFirstValues = recordRaw.firstvalues.Split(new char[] { ',' });
        }
        else
        {
            splitFirstValues = new string[]{};
        }

        if (!string.IsNullOrEmpty(recordRaw.secondvalues))
        {
            splitSecondValues = recordRaw.secondvalues.Split(new char[] { ',' });
        }
        else
        {
            splitSecondValues = new string[] { };
        }
        
        // Only spaces are trimmed, not tabs. An empty piece such as the middle of "a,,b" stays as
        // an empty string.
        for (int i = 0; i < splitFirstValues.Length; i++)
        {
            splitFirstValues[i] = splitFirstValues[i].Trim(new char[] { ' ' });
        }
        for (int i = 0; i < splitSecondValues.Length; i++)
        {
            splitSecondValues[i] = splitSecondValues[i].Trim(new char[] { ' ' });
        }

        base.ParseDataRaw(recordRaw);
    }
}
