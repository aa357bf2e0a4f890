/*
 * Base quest holding a datasheet record and its progress. Serialize lets the subclass create its
 * save data through SaveSub, then overwrites identifier and progress with the base values.
 */
using System;

public abstract class TSQuest<T, D> where D : TSQuestSaveData
{
    protected T datasheetRecord;

    public abstract string Identifier { get; }

    public float Progress { get; set; }

    public TSQuest(T record, float progress)
    {
        datasheetRecord = record;
        Progress = progress;
    }

    public D Serialize()
    {
        D saveData = SaveSub();
        saveData.identifier = Identifier;
        saveData.progress = Progress;
        return saveData;
    }

    public abstract D SaveSub();
}
