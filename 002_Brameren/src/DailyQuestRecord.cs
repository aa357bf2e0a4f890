/*
 * Copies one raw daily quest row into named fields, renaming some columns along the way
 * (titlelocalization to titleKey, reqrank to rankRequired). Nothing is validated or converted, so
 * condition and reward data stay as raw strings for other code to interpret.
 */
using UnityEngine;

public class DailyQuestRecord : DataSheetRecord<DailyQuestRecordRaw, DailyQuestIdentifier>
{
    public string titleKey;

    public string descriptionKey;

    public float target;

    public string conditionType;

    public string conditionData;

    public string category;

    public int rankRequired;

    public string rewardCategory;

    public string rewardValue;

    public bool available;

    public DailyQuestRecord(DailyQuestRecordRaw recordRaw) : base(recordRaw) {}

    public override void ParseDataRaw(DailyQuestRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        titleKey = recordRaw.titlelocalization;
        descriptionKey = recordRaw.descriptionlocalization;
        target = recordRaw.target;
        conditionType = recordRaw.conditiontype;
        conditionData = recordRaw.conditiondata;
        category = recordRaw.category;
        rankRequired = recordRaw.reqrank;
        rewardCategory = recordRaw.rewardcategory;
        rewardValue = recordRaw.rewardvalue;
        available = recordRaw.available;
    }
}
