/*
 * Generic quest list with progress tracking, rewards and a clue counter; subclasses supply quest
 * creation, reward handling, clue rules and the save data object. AddProgress detects the moment a
 * quest reaches 1, raises OnUserCompletedQuest, and then counts a clue if the subclass allows.
 * TryClaimQuestReward removes a quest only after its reward succeeds. Load and Save copy the quest
 * list and clue count, with LoadSub and SaveSub as hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TSQuestManager<T, R, S, QS> 
    where T : TSQuest<R, QS>
    where S : TSQuestManagerSaveData<QS>
    where QS : TSQuestSaveData
{
    public event Action<T> OnUserCompletedQuest;
    public event Action OnUserGatheredAllClues;

    protected List<T> quests = new List<T>();
    protected int amountOfCluesGathered = 0;

    protected void AddQuest(T newQuest)
    {
        quests.Add(newQuest);
    }

    public List<T> GetAllQuests()
    {
        // Returns the live list, so changes made by callers affect the manager.
        return quests;
    }

    public T GetQuestById(string identifier)
    {
        for (int i = 0; i < this.quests.Count; i++)
        {
            T q = this.quests[i];
            if(q == null)
                continue;

            if(q.Identifier == identifier)
            {
                return q;
            }
        }
        return null;
    }

    public void AddProgress(string identifier, float amount)
    {
        T q = GetQuestById(identifier);
        if(q == null)
            return;

        // Only the crossing from below 1 to 1 or more fires the event and clue handling. Example:
        // 0.8 plus 0.3 fires once; later additions past 1.1 do not.
        bool wasComplete = q.Progress >= 1;
        q.Progress += amount;
        if(!wasComplete && q.Progress >= 1)
        {
            if (OnUserCompletedQuest != null)
                OnUserCompletedQuest(q);

            HandleClues();
        }
    }

    void HandleClues()
    {
        if(CanIncrementAmountOfClues())
        {
            amountOfCluesGathered++;

            // Raised after every counted clue while HasEnoughClues returns true, not only on the
            // first.
            if(HasEnoughClues() == true)
            {
                if (OnUserGatheredAllClues != null)
                    OnUserGatheredAllClues();
            }
        }
    }

    protected abstract bool CanIncrementAmountOfClues();
    protected abstract bool HasEnoughClues();

    public float GetProgress(string identifier)
    {
        T q = GetQuestById(identifier);
        if(q == null)
            return 0;
        return q.Progress;
    }

    public bool TryClaimQuestReward(string identifier)
    {
        T q = GetQuestById(identifier);
        if (q == null)
            return false;

        if (q.Progress < 1)
            return false;

        bool success = TryClaimQuestRewardSub(q);
        if (success == true)
        {
            quests.Remove(q);
        }
        return success;
    }

    protected abstract T LoadQuest(QS questSaveData);
    protected abstract T GenerateQuest();
    protected abstract bool TryClaimQuestRewardSub(T quest);

    public abstract void RenewQuests();

    public abstract bool CanReplaceQuest();
    public abstract bool TryReplaceQuest(string identifier, out string newIdentifier);

    protected virtual void LoadSub(S saveData)
    {
    }

    public void Load(S saveData)
    {
        if (saveData == null)
            return;

        // Without a saved quest list the current quests are kept, but the clue count is still
        // overwritten.
        if(saveData.quests != null)
        {
            quests = new List<T>(saveData.quests.Count);
            for (int i = 0; i < saveData.quests.Count; i++)
            {
                quests.Add(LoadQuest(saveData.quests[i]));
            }
        }

        this.amountOfCluesGathered = saveData.amountOfCluesGathered;

        LoadSub(saveData);
    }

    public S Save()
    {
        S ds = SaveSub();

        // SaveSub only creates the object; the base overwrites its quest list and clue count
        // afterwards.
        ds.quests = new List<QS>(quests.Count);

        for (int i = 0; i < quests.Count; i++)
        {
            ds.quests.Add(quests[i].Serialize());
        }

        ds.amountOfCluesGathered = this.amountOfCluesGathered;

        return ds;
    }

    protected abstract S SaveSub();
}
