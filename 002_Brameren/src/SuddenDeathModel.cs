/*
 * Gives typed access to sudden-death rows, whose parsed records hold two lists of text values.
 * GetAdditions chooses per identifier what extra entries apply: WildAnimals uses its second value
 * list, PowderKegs a single fixed identifier, and any other identifier an empty array.
 */
using IdentifierExtensions;

public class SuddenDeathModel : DataSheetModel<SuddenDeathRecord, SuddenDeathRecordRaw, SuddenDeathIdentifier>
{
    public SuddenDeathModel() { }

    public override SuddenDeathRecord CreateDataSheetRecordInstance(SuddenDeathRecordRaw recordRaw)
    {
        return new SuddenDeathRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.SuddenDeath;
    }

    protected override int IdentifierToInt(SuddenDeathIdentifier identifier)
    {
        return (short)identifier;
    }

    /// <summary>
    /// Returns the record's own array, not a copy, so changes made by a caller show up in the
    /// stored record.
    /// </summary>
    public string[] GetFirstValues(SuddenDeathIdentifier identifier)
    {
        SuddenDeathRecord record = GetDataSheetRecord(identifier);
        return record.splitFirstValues;
    }

    public string[] GetSecondValues(SuddenDeathIdentifier identifier)
    {
        SuddenDeathRecord record = GetDataSheetRecord(identifier);
        return record.splitSecondValues;
    }

    /// <summary>
    /// Every branch returns a non-null array; for PowderKegs it holds the one text form of
    /// ResolveIdentifier.PowderKeg.
    /// </summary>
    public string[] GetAdditions(SuddenDeathIdentifier identifier)
    {
        switch (identifier)
        {
            case SuddenDeathIdentifier.WildAnimals:
                return GetSecondValues(identifier);
            case SuddenDeathIdentifier.PowderKegs:
            return new string[] { ResolveIdentifier.PowderKeg.GetIdentifier() };
            default:
                return new string[0];
        }
    }
}
