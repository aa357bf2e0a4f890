/*
 * Connects the MatchmakingPool data sheet to the generic DataSheetModel. It builds a
 * MatchmakingPoolRecord from each raw row, reports the sheet type and converts identifiers to int
 * through their short value.
 */
using IdentifierExtensions;
using LinqExtensions;

public class MatchmakingPoolModel : DataSheetModel<MatchmakingPoolRecord, MatchmakingPoolRecordRaw, MatchmakingPoolIdentifier> {

	public MatchmakingPoolModel() {
	}

	public override MatchmakingPoolRecord CreateDataSheetRecordInstance(MatchmakingPoolRecordRaw recordRaw)
	{
		return new MatchmakingPoolRecord(recordRaw);
	}

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.MatchmakingPool;
    }

    protected override int IdentifierToInt(MatchmakingPoolIdentifier identifier)
    {
        return (short) identifier;
    }
}
