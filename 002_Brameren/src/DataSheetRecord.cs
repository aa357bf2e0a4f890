/*
 * Common base for typed sheet records, built from a raw row whose string identifier is parsed into
 * the enum IdentifierType.
 */
using UnityEngine;
using IdentifierExtensions;

[System.Serializable]
public abstract class DataSheetRecord<TDataSheetRecordRaw, IdentifierType> where TDataSheetRecordRaw : DataSheetRecordRaw where IdentifierType : struct, System.IConvertible
{
    public IdentifierType identifier;

    /// <summary>
    /// Calls a virtual method from the constructor, so a subclass's ParseDataRaw override runs
    /// before that subclass's own constructor body.
    /// </summary>
    public DataSheetRecord(TDataSheetRecordRaw recordRaw)
    {
        ParseDataRaw(recordRaw);
    }

    /// <summary>
    /// Overrides should call this base version so that identifier still gets parsed.
    /// </summary>
    public virtual void ParseDataRaw (TDataSheetRecordRaw recordRaw)
    {
        identifier = recordRaw.identifier.ParseIdentifierEnum<IdentifierType>();
    }
}
