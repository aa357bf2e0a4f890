/*
 * Daily quest sheet model: supplies the record factory, sheet type and integer key the generic
 * base needs, plus GetById, which simply forwards an identifier to the base record lookup.
 */
using UnityEngine;

public class DailyQuestModel : DataSheetModel<DailyQuestRecord, DailyQuestRecordRaw, DailyQuestIdentifier>
{
    public DailyQuestModel() { }

    public override DailyQuestRecord CreateDataSheetRecordInstance(DailyQuestRecordRaw recordRaw)
    {
        return new DailyQuestRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.DailyQuest;
    }

    protected override int IdentifierToInt(DailyQuestIdentifier identifier)
    {
        return (int)identifier;
    }

    public DailyQuestRecord GetById(DailyQuestIdentifier identifier)
    {
        return GetDataSheetRecord(identifier);
    }
}
