using System.Collections.Generic;

namespace Brameren
{
    /// <summary>
    /// Local notifications of the device. The OS service is not here: a scheduled notification is
    /// kept in the pending list and logged, and cancelling clears the list.
    /// </summary>
    public static class NotificationHelper
    {
        public class LocalNotificationParams
        {
            public string title;
            public string text;
            public int secondsFromNow;
            public bool vibrate;
            public bool showBadge;
        }

        public static readonly List<LocalNotificationParams> pending = new List<LocalNotificationParams>();

        public static void SetLocalNotification(LocalNotificationParams notification)
        {
            pending.Add(notification);
            Debug.Logf("notification in {0}s: {1} - {2}", notification.secondsFromNow, notification.title, notification.text);
        }

        public static void CancelAllLocalNotifications()
        {
            pending.Clear();
        }
    }
}
