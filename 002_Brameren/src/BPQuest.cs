/*
 * Wraps one daily quest datasheet record as a quest tracked by the TSQuest base, adding a slot
 * position and a separately stored viewed progress. Its identifier is the record's identifier cast
 * to short and written as decimal text, which BPQuestManager.LoadQuest parses back into an id.
 * Title and description come from localization, with placeholders in the description filled from
 * the record. Progress values are divided by the record's target to drive progress bars. SaveSub
 * packs identifier, slot, progress and viewed progress into a BPQuestSaveData for the manager's
 * save.
 */
using System;
using IdentifierExtensions;
using UnityEngine;

public class BPQuest : TSQuest<DailyQuestRecord, BPQuestSaveData>
{
    private readonly string indexIdentifier;

    /// <summary>
    /// Progress goes to the base. A new quest from BPQuestManager.GenerateQuest passes slot -1 and
    /// viewed progress -1, and NormalizedViewedProgress reads the latter as zero.
    /// </summary>
    public BPQuest(DailyQuestRecord record, int slotIndex, float progress, float viewedProgress) : base(record, progress)
    {
        // The short cast keeps only the low 16 bits before the value becomes text. The string is
        // cached so Identifier does no formatting per call.
        int id = (short)datasheetRecord.identifier;
        indexIdentifier = id.ToString();
        ViewedProgress = viewedProgress;
        SlotIndex = slotIndex;
    }


    public override string Identifier
    {
        get
        {
            return indexIdentifier;
        }
    }

    public int SlotIndex { get; set; }

    public float ViewedProgress { get; set; }

    public string Title
    {
        get
        {
            string titleKey = datasheetRecord.titleKey;
            return TSLocalization.GetTranslation(titleKey, false, true);
        }
    }

    public string Description
    {
        get
        {
            string descKey = datasheetRecord.descriptionKey;
            var translation = TSLocalization.GetTranslation(descKey, false, true);

            // {target} is always filled. {data} is filled only for the two condition types below
            // and only when conditionData parses; otherwise it stays in the text as written.
            translation = translation.Replace("{target}", datasheetRecord.target.ToString());

            if (datasheetRecord.conditionType == "FinishFirstClass")
            {
                string conditionFormatted = datasheetRecord.conditionData;
                PlayerClassIdentifier classIndex;

                if (conditionFormatted.TryParseIdentifierEnum(out classIndex))
                {
                    string classTranslation = TSLocalization.GetTranslation(DataManager.PlayerClassModel.GetClassName(classIndex), false, true);
                    translation = translation.Replace("{data}", classTranslation);
                }
            }
            else if(datasheetRecord.conditionType == "KillHazard")
            {
                string hazard = datasheetRecord.conditionData;

                if (hazard.TryParseIdentifierEnum(out HazardIdentifier hazardIdentifier))
                {
                    string ingameName = DataManager.HazardModel.GetIngameName(hazardIdentifier);
                    translation = translation.Replace("{data}", ingameName);
                }
            }


            return translation;
        }
    }

    public bool ShouldShowTooltip()
    {
        return datasheetRecord.conditionType == "FinishFirstClass";
    }
    public void ShowTooltip(RectTransform location)
    {
        // Returns without showing anything when conditionData does not parse as a
        // PlayerClassIdentifier.
        if(!datasheetRecord.conditionData.TryParseIdentifierEnum(out PlayerClassIdentifier classIndex))
        {
            return;
        }

        UITooltip.ShowQuestClassTooltip(location, classIndex);
    }

    public float NormalizedProgress
    {
        get
        {
            // Divides raw progress by the record's target, e.g. progress 3 of target 5 gives 0.6.
            return Progress / datasheetRecord.target;
        }
    }

    public float NormalizedViewedProgress
    {
        get
        {
            // Clamps the unseen marker -1 to 0 rather than returning a negative fill.
            if (ViewedProgress < 0f)
            {
                return 0f;
            }
            return ViewedProgress / datasheetRecord.target;
        }
    }

    public float Target
    {
        get
        {
            return datasheetRecord.target;
        }
    }

    public string RewardCategory
    {
        get
        {
            return datasheetRecord.rewardCategory;
        }
    }

    public string RewardValue
    {
        get
        {
            return datasheetRecord.rewardValue;
        }
    }

    public override BPQuestSaveData SaveSub()
    {
        return new BPQuestSaveData(Identifier, SlotIndex, Progress, ViewedProgress);
    }
}
