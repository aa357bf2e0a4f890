/*
 * Serializable raw daily quest row whose fields DailyQuestRecord copies one to one into renamed
 * fields.
 */
using System;

[Serializable]
public class DailyQuestRecordRaw : DataSheetRecordRaw
{
    public string titlelocalization;
    public string descriptionlocalization;
    public float target;
    public string conditiontype;
    public string conditiondata;
    public string category;
    public int reqrank;
    public string rewardcategory;
    public string rewardvalue;
    public bool available;
}
