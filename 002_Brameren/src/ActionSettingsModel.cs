using UnityEngine;

public class ActionSettingsModel : DataSheetModel<ActionSettingsRecord, ActionSettingsRecordRaw, ActionSettingsIdentifier>
{
    public ActionSettingsModel() : base()
    {
    }

    public override ActionSettingsRecord CreateDataSheetRecordInstance(ActionSettingsRecordRaw recordRaw)
    {
        return new ActionSettingsRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.ActionSettings;
    }

    protected override int IdentifierToInt(ActionSettingsIdentifier identifier)
    {
        // The identifier is narrowed to short first, so identifiers outside the short range would
        // wrap before becoming the lookup key.
        return (short)identifier;
    }

    /// <summary>
    /// Returns the CategoryType, the identifier and the extra data for the given identifier.
    /// </summary>
    public CategoryDetails GetCategoryDetails(ActionSettingsIdentifier identifier)
    {
        ActionSettingsRecord record = GetDataSheetRecord(identifier);
        
        CategoryDetails categoryDetails = new CategoryDetails(
            record.categoryType, 
            identifier, 
            record.extraData);
        
        return categoryDetails;
    }

    /// <summary>
    /// Returns the priority that an action setting is given during interactions.
    /// </summary>
    public int GetInteractionOrder(ActionSettingsIdentifier identifier)
    {
        ActionSettingsRecord record = GetDataSheetRecord(identifier);
        return record.interactionOrder;
    }
}
