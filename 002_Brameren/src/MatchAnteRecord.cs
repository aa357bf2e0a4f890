/*
 * Converts a raw MatchAnte sheet row into typed values. Integer columns copy straight across,
 * while the four placement shares arrive as strings and are parsed into potDistribution, which is
 * indexed by finishing place. MatchAnteRecordRaw is the serializable row shape that the record is
 * built from.
 */
using System;
using UnityEngine;
using ParseExtensions;

public class MatchAnteRecord : DataSheetRecord<MatchAnteRecordRaw, MatchAnteIdentifier>
{
    public int ante;
    public int potSize;
    public float[] potDistribution;
    public int wantedStart;
    public int wantedBonus;

    public MatchAnteRecord(MatchAnteRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    public override void ParseDataRaw(MatchAnteRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
        ante = recordRaw.ante;
        potSize = recordRaw.potsize;
        // The array has four slots, from first place to fourth. SetDistributionIndex logs a
        // warning and skips any index past this length.
        potDistribution = new float[4];

        SetDistributionIndex(recordRaw.firstplace, 0);
        SetDistributionIndex(recordRaw.secondplace, 1);
        SetDistributionIndex(recordRaw.thirdplace, 2);
        SetDistributionIndex(recordRaw.fourthplace, 3);

        wantedStart = recordRaw.wantedstart;
        wantedBonus = recordRaw.wantedbonus;
    }

    private void SetDistributionIndex(string rawValue, int index)
    {
        if (potDistribution.Length <= index)
        {
            Debug.LogWarningFormat("potDistribution.Length ({0}) <= index ({1})", potDistribution.Length, index);
            return;
        }

        // A null or empty string leaves the slot at its default of 0. Otherwise TryParseFloat
        // writes straight into the slot through its out parameter.
        if (!string.IsNullOrEmpty(rawValue))
            rawValue.TryParseFloat(out potDistribution[index]);
    }
}

[Serializable]
public class MatchAnteRecordRaw : DataSheetRecordRaw
{
    public int ante;
    public int potsize;
    public string firstplace;
    public string secondplace;
    public string thirdplace;
    public string fourthplace;
    public int wantedstart;
    public int wantedbonus;
}
