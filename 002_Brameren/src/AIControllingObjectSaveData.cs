/*
 * Extends the shared board object snapshot with the object's current AI action, which is saved
 * only when one is set.
 */
using System;

[Serializable]
public abstract class AIControllingObjectSaveData : BoardObjectSaveData
{
    public AIActionSaveData aiAction;
    public AIControllingObjectSaveData(AIControllingObject aiControllingObject) : base(aiControllingObject)
    {
        if (aiControllingObject.aiAction != null)
        {
            aiAction = aiControllingObject.aiAction.CreateSaveData();
        }
    }
}
