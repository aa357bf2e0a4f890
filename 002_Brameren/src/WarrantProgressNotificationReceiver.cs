/*
 * Turns daily quest updates into progress toasts. After MetaGame exists it subscribes to those
 * updates. On each update outside the tutorial, it queues a 3-second toast for each quest whose
 * progress changed since last viewed. It then reports those identifiers as viewed in one call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarrantProgressNotificationReceiver : NotificationReceiver
{
    [SerializeField]
    private WarrantProgressNotificationToast notificationPrefab = null;
    protected override IEnumerator Start()
    {
        while (!SingleSceneSingleton<MetaGame>.Exists)
            yield return null;

        MetaGame.DailyQuests.OnDailyQuestsUpdated += OnDailyQuestsUpdated;
    }

    protected override void OnDestroy()
    {
        if(MetaGame.DailyQuests != null)
		{
			MetaGame.DailyQuests.OnDailyQuestsUpdated -= OnDailyQuestsUpdated;
        }
    }

    private void OnDailyQuestsUpdated()
    {
        if (TutorialStepMessenger.IsInTutorial)
            return;

        List<BPQuest> quests = BPQuestManager.Instance.GetAllQuests();

		// If ArrayEx.ForAny finds a quest at or past its target, no progress toast is shown for
		// any quest.
		bool done = ArrayEx.ForAny(quests, q => q.Progress >= q.Target);
        if(done)
        {
            return;
        }

        List<string> questsChanged = new List<string>();
        foreach (BPQuest quest in quests)
        {
			// Quests with no progress are skipped even if their viewed value differs.
			if (quest.Progress <= 0f)
            {
                continue;
            }

			if(quest.ViewedProgress != quest.Progress)
            {
                OnNewQuestProgress(quest);
                questsChanged.Add(quest.Identifier);
            }
        }

		if(questsChanged.Count > 0)
        {
			// Called once per update, and only when at least one toast was queued.
			MetaGame.DailyQuests.TriggerQuestsViewed(questsChanged, false);
        }
    }

    private void OnNewQuestProgress(BPQuest quest)
    {
        float displayDuration = 3f;

        SingleSceneSingleton<NotificationManager>.Instance.AddNotification(new WarrantProgressNotificationData(notificationPrefab, displayDuration)
        {
            quest = quest
        });
    }
}
