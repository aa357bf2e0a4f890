/*
 * Reads ante, pot and bounty figures from the MatchAnte data sheet, keyed by MatchAnteIdentifier.
 * The record-creation, sheet-type and identifier-to-int overrides connect the generic
 * DataSheetModel to this sheet. The Get methods read fields from the record that
 * GetDataSheetRecord returns. For identifier 0, the ante, pot and reward lookups return 0 without
 * reading the sheet, but the bounty methods do not check for 0.
 */
using UnityEngine;
using ParseExtensions;
using LinqExtensions;

public class MatchAnteModel : DataSheetModel<MatchAnteRecord, MatchAnteRecordRaw, MatchAnteIdentifier> {

	public MatchAnteModel() {
	}

	public override MatchAnteRecord CreateDataSheetRecordInstance(MatchAnteRecordRaw recordRaw)
	{
		return new MatchAnteRecord(recordRaw);
	}

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.MatchAnte;
    }

    protected override int IdentifierToInt(MatchAnteIdentifier identifier)
    {
        return (short)identifier;
    }

    public int GetMatchAnte(MatchAnteIdentifier identifier)
    {
        if ((short)identifier == 0)
            return 0;

        MatchAnteRecord matchAnteRecord = GetDataSheetRecord(identifier);
        return matchAnteRecord.ante;
    }

    public int GetPotSize(MatchAnteIdentifier identifier)
    {
        if ((short) identifier == 0)
            return 0;
        return GetDataSheetRecord(identifier).potSize;
    }

    public int GetMatchRewardForPosition(MatchAnteIdentifier identifier, int[] allEndPositions, int playerEndPosition)
    {
        if ((short) identifier == 0)
            return 0;
        MatchAnteRecord matchAnteRecord = GetDataSheetRecord(identifier);

        // End positions are 1-based, so a tie at position p covers distribution slots p-1 onward,
        // one slot per tied player. The precondition is that these slots stay within the four-slot
        // potDistribution.
        int amountOfPlayersSharingPosition = allEndPositions.CountSafe(p => p == playerEndPosition);
        int firstShareEndPosition = playerEndPosition - 1;

        float additionCount = 0;
        for (int i = 0; i < amountOfPlayersSharingPosition; i++)
        {
            additionCount += matchAnteRecord.potDistribution[firstShareEndPosition + i];
        }

        // The tied players share the average of their slots equally. For example, two players tied
        // at position 2 average slots 1 and 2: with shares 0.3 and 0.2 and a potSize of 1000, each
        // gets round(0.25 × 1000) = 250.
        float additionAverage = additionCount/amountOfPlayersSharingPosition;
        return Mathf.RoundToInt(additionAverage * matchAnteRecord.potSize);
    }

    public int GetBountyStart(MatchAnteIdentifier identifier)
    {
        MatchAnteRecord matchAnteRecord = GetDataSheetRecord(identifier);
        return matchAnteRecord.wantedStart;
    }

    public int GetBountyBonus(MatchAnteIdentifier identifier)
    {
        MatchAnteRecord matchAnteRecord = GetDataSheetRecord(identifier);
        return matchAnteRecord.wantedBonus;
    }
}
