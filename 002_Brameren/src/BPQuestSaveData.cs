/*
 * A serializable per-quest record that adds a slot index and viewed progress to the base
 * identifier and progress.
 */
using System;

[Serializable]
public class BPQuestSaveData : TSQuestSaveData
{
    public int slotIndex;
    public float viewedProgress;

    public BPQuestSaveData(string identifier, int slotIndex, float progress, float viewedProgress)
    {
        this.identifier = identifier;
        this.slotIndex = slotIndex;
        this.progress = progress;
        this.viewedProgress = viewedProgress;
    }
}
