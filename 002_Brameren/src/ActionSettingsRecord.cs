/*
 * Converts a raw action-settings row into a CategoryType, an interaction order and an array of
 * trimmed extra-data strings; CategoryDetails bundles those values for one identifier.
 */
using System;
using IdentifierExtensions;
using UnityEngine;

public class ActionSettingsRecord : DataSheetRecord<ActionSettingsRecordRaw, ActionSettingsIdentifier>
{
    public CategoryType categoryType;
    public int interactionOrder;
    public string[] extraData;

    public ActionSettingsRecord(ActionSettingsRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    public override void ParseDataRaw(ActionSettingsRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        categoryType = recordRaw.category.ParseIdentifierEnum<CategoryType>();
        interactionOrder = recordRaw.interactionorder;

        // Parse the extra data from the comma separated list
        if (!string.IsNullOrEmpty(recordRaw.values))
        {
            // For example, "3, up" gives extraData "3" and "up". Only spaces are trimmed, and
            // empty entries such as those in "3,," stay as empty strings.
            string[] datas = recordRaw.values.Split(',');
            extraData = new string[datas.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                extraData[i] = datas[i].Trim(' ');
            }
        }
        else
        {
            // An empty or null values column gives a zero-length array, so extraData is never null
            // after parsing.
            extraData = new string[0];
        }
    }
}

[Serializable]
public class ActionSettingsRecordRaw : DataSheetRecordRaw
{
    public string category;
    public int interactionorder;
    public string values;
}

public class CategoryDetails
{
    public CategoryType categoryType;
    public ActionSettingsIdentifier actionSettingsIdentifier;
    public string[] extraData;

    /// <summary>
    /// Stores the extraData array by reference, so it is the same array the record holds.
    /// </summary>
    public CategoryDetails(CategoryType categoryType, ActionSettingsIdentifier actionSettingsIdentifier, string[] extraData)
    {
        this.categoryType = categoryType;
        this.actionSettingsIdentifier = actionSettingsIdentifier;
        this.extraData = extraData;
    }
}
