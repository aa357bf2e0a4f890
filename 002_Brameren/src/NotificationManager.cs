/*
 * Queues notification toasts and shows them one at a time in the menu. Receivers pass
 * NotificationData to AddNotification or RemoveNotification, and each subclass's Equals decides
 * which entries count as the same notification. One coroutine takes the head entry and
 * instantiates its prefab into the menu's container. It calls SetData then Show, holds the toast
 * for displayDuration seconds of unscaled time, plays Hide and removes the entry. Index 0 of the
 * queue is the entry on screen, and the coroutine shares its start timestamps with the public
 * methods, which extend or cut the display by moving them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENRIREX;

public abstract class NotificationData
{
	public NotificationToast prefab;
	public float displayDuration;
	public bool onlyInMenu;
	
	public NotificationData(NotificationToast prefab, float displayDuration, bool onlyInMenu)
    {
		this.prefab = prefab;
		this.displayDuration = displayDuration;
		this.onlyInMenu = onlyInMenu;
    }
}

public class NotificationManager : SingleSceneSingleton<NotificationManager> 
{
	/// <summary>
	/// The head entry stays in this list while it is shown and is removed only after its hide wait
	/// ends.
	/// </summary>
	List<NotificationData> queuedNotifications = new List<NotificationData>();
	
	NotificationToast activeDisplayingNotification = null;
	Coroutine displayNotificationRoutine = null;

	float notificationStartShowTime;
	float notificationStartHideTime;
	
	protected override void Awake()
    {
		SetInstance(this);
	}

    public void AddNotification(NotificationData data)
    {
		if (!SingleSceneSingleton<MenuGUIManager>.Exists && data.onlyInMenu)
        {
			return;
        }

		// A repeat of the toast on screen refreshes that toast in place and restarts its full
		// duration, instead of queuing a second copy.
		if(activeDisplayingNotification != null && queuedNotifications.Count > 0 && queuedNotifications[0].Equals(data))
        {
			queuedNotifications[0] = data;
			activeDisplayingNotification.SetData(queuedNotifications[0]);
			notificationStartShowTime = Time.unscaledTime;
			return;
		}

		// Otherwise any equal queued entry is dropped and the new one goes to the back.
		queuedNotifications.RemoveAll(notification => notification.Equals(data));
		queuedNotifications.Add(data);

		if (displayNotificationRoutine == null)
        {
			displayNotificationRoutine = StartCoroutine(DisplayNotificationsRoutine());
        }
	}

	public void RemoveNotification(NotificationData data)
    {
		if (!SingleSceneSingleton<MenuGUIManager>.Exists)
		{
			return;
		}

		if (activeDisplayingNotification != null && queuedNotifications.Count > 0 && queuedNotifications[0].Equals(data))
        {
			// Moving the start 999 s into the past makes the display loop's test false on its next
			// frame, so the toast hides through the normal path.
			notificationStartShowTime = Time.unscaledTime - 999f;
			return;
        }

		queuedNotifications.RemoveAll(notification => notification.Equals(data));
	}
	
	IEnumerator DisplayNotificationsRoutine()
    {
		while (!SingleSceneSingleton<MenuGUIManager>.Exists)
			yield return null;

		while (SingleSceneSingleton<MenuGUIManager>.Exists)
		{
			if (queuedNotifications.Count == 0)
			{
				yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
			}
            else
            {
				RectTransform container = SingleSceneSingleton<MenuGUIManager>.Instance.GetNotificationInviteContainer();
				NotificationData activeNotificationData = queuedNotifications[0];
				activeDisplayingNotification = GameObject.Instantiate(activeNotificationData.prefab, container);
				activeDisplayingNotification.SetData(activeNotificationData);
				activeDisplayingNotification.Show();
				
				while (SingleSceneSingleton<RewardManager>.Exists && SingleSceneSingleton<RewardManager>.Instance.IsShowingRewards)
				{
					yield return null;
				}

				float displayDuration = activeNotificationData.displayDuration;
				notificationStartShowTime = Time.unscaledTime;
				// For example, a duration of 4 shown at 10 s keeps looping until unscaled time
				// reaches 14.
				while (notificationStartShowTime > Time.unscaledTime - displayDuration)
				{
					yield return null;
				}

				if (activeDisplayingNotification != null)
				{
					float hideDuration = 0.5f;
					// Destruction is scheduled 1.5 s out, after the 0.5 s hide wait below has
					// finished.
					GameObject.Destroy(activeDisplayingNotification.gameObject, hideDuration + 1f);

					activeDisplayingNotification.Hide();
					activeDisplayingNotification = null;
					notificationStartHideTime = Time.unscaledTime;
					while (notificationStartHideTime > Time.unscaledTime - hideDuration)
					{
						yield return null;
					}
				}

				queuedNotifications.Remove(activeNotificationData);
			}
		}

		// Clearing the handle lets the next AddNotification start a new coroutine.
		displayNotificationRoutine = null;
	}
}
