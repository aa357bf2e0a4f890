/*
 * Schedules local push notifications when the app loses focus and cancels all of them when focus
 * returns. On losing focus it tries five reminders: a strongbox finishing its countdown,
 * strongboxes waiting with none counting down, the free casino card refresh, running events about
 * to end and the next event starting. Each reminder reads the remaining time from the meta-game
 * systems. It is skipped when its system is missing or, for most of them, when the wait is too
 * short; otherwise it is scheduled with a localized title and text.
 */
using System;
using UnityEngine;

using LinqExtensions;

public class PushNotificationManager : Singleton<PushNotificationManager>
{
    const int SECONDS_IN_MINUTE = 60;
    const int SECONDS_IN_HOUR = 3600;
    const int SECONDS_IN_DAY = 86400;

    const string PUSHNOTIFICATION_STRONGBOX_UNLOCKED_TITLE = "pushnotification_strongbox_unlocked_title";
    const string PUSHNOTIFICATION_STRONGBOX_UNLOCKED_DESCRIPTION = "pushnotification_strongbox_unlocked_description";

    const string PUSHNOTIFICATION_STRONGBOX_NOUNLOCKS_TITLE = "pushnotification_strongbox_nounlocks_title";
    const string PUSHNOTIFICATION_STRONGBOX_NOUNLOCKS_DESCRIPTION = "pushnotification_strongbox_nounlocks_description";

    const string PUSHNOTIFICATION_CASINO_TITLE = "pushnotification_casino_title";
    const string PUSHNOTIFICATION_CASINO_DESCRIPTION = "pushnotification_casino_description";

    const string PUSHNOTIFICATION_EVENT_START_TITLE = "pushnotification_event_start_title";
    const string PUSHNOTIFICATION_EVENT_START_DESCRIPTION = "pushnotification_event_start_description";

    const string PUSHNOTIFICATION_EVENT_END_TITLE = "pushnotification_event_end_title";
    const string PUSHNOTIFICATION_EVENT_END_DESCRIPTION = "pushnotification_event_end_description";

    void OnApplicationFocus(bool focus)
    {
        // Regaining focus clears every scheduled notification, and each loss of focus schedules
        // them again from the current state.
        if (!focus)
        {
            SetStrongboxHasOpenedNotification();
            SetStrongboxNothingOpeningNotification();
            SetCasinoRefreshNotification();
            SetEventAboutToEndNotification();
            SetEventStartNotification();
        }
        else
        {
            Brameren.NotificationHelper.CancelAllLocalNotifications();
        }
    }

    void SetStrongboxHasOpenedNotification()
    {
        if (MetaGame.StrongBox == null)
            return;

        var allStrongboxSlots = MetaGame.StrongBox.SlotData;
        // Only the first slot found in countdown state is used.
        var countingDownSlot = allStrongboxSlots.Find(i => i.state == SlotState.Countdown);

        if (countingDownSlot == null)
            return;

        var timeRemainingInt = (int)MetaGame.StrongBox.GetTimeLeftInSecondsToOpenStrongbox(countingDownSlot);

        // Remaining times under 60 seconds get no notification.
        if (timeRemainingInt < SECONDS_IN_MINUTE)
            return;

        var title = TSLocalization.GetTranslation(PUSHNOTIFICATION_STRONGBOX_UNLOCKED_TITLE);
        var text = TSLocalization.GetTranslation(PUSHNOTIFICATION_STRONGBOX_UNLOCKED_DESCRIPTION);
        var localNotifParams = new Brameren.NotificationHelper.LocalNotificationParams { title = title, text = text, secondsFromNow = timeRemainingInt, vibrate = true, showBadge = true };

        Brameren.NotificationHelper.SetLocalNotification(localNotifParams);
    }

    void SetStrongboxNothingOpeningNotification()
    {
        if (MetaGame.StrongBox == null)
            return;

        var allStrongboxSlots = MetaGame.StrongBox.SlotData;

        // The reminder goes out only when at least one slot holds a strongbox and none is counting
        // down; it fires 15 minutes (900 s) later.
        var hasAnyLockedStrongbox = allStrongboxSlots.AnySafe(i => i.state != SlotState.Empty);
        if (!hasAnyLockedStrongbox)
            return;

        var isAnyCountingDown = allStrongboxSlots.AnySafe(i => i.state == SlotState.Countdown);
        if (isAnyCountingDown)
            return;

        var title = TSLocalization.GetTranslation(PUSHNOTIFICATION_STRONGBOX_NOUNLOCKS_TITLE);
        var text = TSLocalization.GetTranslation(PUSHNOTIFICATION_STRONGBOX_NOUNLOCKS_DESCRIPTION);
        var localNotifParams = new Brameren.NotificationHelper.LocalNotificationParams { title = title, text = text, secondsFromNow = (SECONDS_IN_MINUTE * 15), vibrate = true, showBadge = true };

        Brameren.NotificationHelper.SetLocalNotification(localNotifParams);
    }

    void SetCasinoRefreshNotification()
    {
        if (MetaGame.CasinoOffers == null)
            return;

        // The casino reminder also needs the data manager to be initialized, and its delay comes
        // from the poker card cooldown.
        if (!DataManager.Instance.isInitialized)
            return;

        var timeUntilFreeRefreshInt = (int)MetaGame.PokerCards.GetFreeCardCooldownTimeLeftInSeconds();

        if (timeUntilFreeRefreshInt < SECONDS_IN_MINUTE)
            return;

        var title = TSLocalization.GetTranslation(PUSHNOTIFICATION_CASINO_TITLE);
        var text = TSLocalization.GetTranslation(PUSHNOTIFICATION_CASINO_DESCRIPTION);
        var localNotifParams = new Brameren.NotificationHelper.LocalNotificationParams { title = title, text = text, secondsFromNow = timeUntilFreeRefreshInt, vibrate = true, showBadge = true };

        Brameren.NotificationHelper.SetLocalNotification(localNotifParams);
    }

    void SetEventStartNotification()
    {
        if (MetaGame.GameEvents == null)
            return;

        // Unlike the other reminders, there is no minimum-time check; the delay is whatever time
        // to the next event the events system reports.
        var timeToNextEventInt = (int)MetaGame.GameEvents.GetNextTimeUntilNextEvent();

        var title = TSLocalization.GetTranslation(PUSHNOTIFICATION_EVENT_START_TITLE);
        var text = TSLocalization.GetTranslation(PUSHNOTIFICATION_EVENT_START_DESCRIPTION);
        var localNotifParams = new Brameren.NotificationHelper.LocalNotificationParams { title = title, text = text, secondsFromNow = timeToNextEventInt, vibrate = true, showBadge = true };

        Brameren.NotificationHelper.SetLocalNotification(localNotifParams);
    }

    void SetEventAboutToEndNotification()
    {
        if (MetaGame.GameEvents == null)
            return;

        var activeEvents = MetaGame.GameEvents.GetGameEventsToShow();

        foreach (var activeEvent in activeEvents)
        {
            // Only events that have already started get an end reminder.
            if (activeEvent.TimeUntilStart > 0)
                continue;

            // Example: an event ending in 50,000 s gets its reminder 50,000 - 43,200 = 6,800 s
            // from now.
            var timeUntilEnd = (int)activeEvent.TimeUntilEnd;

            // Notify 12 hours before the event ends
            var displayEndTimeSeconds = timeUntilEnd - (SECONDS_IN_HOUR * 12);

            // A running event with less than 12 hours and one minute left ends the whole loop
            // through return, so events later in the list get no end reminder either.
            if (displayEndTimeSeconds < SECONDS_IN_MINUTE)
                return;

            var title = TSLocalization.GetTranslation(PUSHNOTIFICATION_EVENT_END_TITLE);
            var text = TSLocalization.GetTranslation(PUSHNOTIFICATION_EVENT_END_DESCRIPTION);

            var localNotifParams = new Brameren.NotificationHelper.LocalNotificationParams { title = title, text = text, secondsFromNow = displayEndTimeSeconds, vibrate = true, showBadge = true };
            Brameren.NotificationHelper.SetLocalNotification(localNotifParams);
        }
    }
}
