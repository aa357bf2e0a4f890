/*
 * Waits each frame until MetaGame exists, then subscribes to daily quest updates, and unsubscribes
 * on destroy. The update handler returns at once during the tutorial. OnNewQuest queues a 3-second
 * new warrant toast for the quest it is given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarrantNewNotificationReceiver : NotificationReceiver
{
    [SerializeField]
    private WarrantNewNotificationToast notificationPrefab = null;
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
    }

    private void OnNewQuest(BPQuest quest)
    {
        float displayDuration = 3f;

        SingleSceneSingleton<NotificationManager>.Instance.AddNotification(new WarrantNewNotificationData(notificationPrefab, displayDuration)
        {
            quest = quest
        });
    }
}
