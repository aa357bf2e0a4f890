using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LinqExtensions;

/// <summary>
/// 
/// Primarily use for popups when entering the main menu
/// 
/// Ensures that popups don't fire over each other.
/// Ensures all popups are shown once, and no popup is shown multiple times.
/// Defines the popup priorities that dictate what order they show in.
/// 
/// </summary>
public class MenuViewEvents : Singleton<MenuViewEvents>
{
    private Dictionary<MenuViewEventType, List<IMenuViewEventHandler>> eventHandles = new Dictionary<MenuViewEventType, List<IMenuViewEventHandler>>();
    private Dictionary<MenuViewEventType, List<MenuViewEventHandle>> queuedEvents = new Dictionary<MenuViewEventType, List<MenuViewEventHandle>>();

    private List<MenuViewEventType> eventsQueue = new List<MenuViewEventType>();

    //only populate once, on awake
    private void Awake()
    {
        // Every enum value gets an empty list up front, so later lookups by type never miss; a
        // value added to the enum is covered without further changes.
        Array values = Enum.GetValues(typeof(MenuViewEventType));
        foreach (MenuViewEventType value in values)
        {
            eventHandles.Add(value, new List<IMenuViewEventHandler>());
            queuedEvents.Add(value, new List<MenuViewEventHandle>());
        }
    }

    /// <summary>
    /// RegisterHandle - Any IMenuViewEventHandler can register to an event type, with the eventual OnMenuViewEvent() callback
    /// </summary>
    /// <param name="type"></param>
    /// <param name="handle"></param>
    public void RegisterHandle(MenuViewEventType type, IMenuViewEventHandler handle)
    {
        // A handler may register after its event was queued, so the queue is rechecked and a
        // waiting event can fire now that someone listens.
        eventHandles[type].Add(handle);
        CheckEvents();
    }

    public void UnregisterHandle(MenuViewEventType type, IMenuViewEventHandler handler)
    {
        eventHandles[type].Remove(handler);

        // This count is the number of enum types filled in Awake, not the number of waiting
        // events, so it is zero only before Awake has run.
        if (queuedEvents.Count == 0)
        {
            return;
        }

        foreach (MenuViewEventHandle waitingEvent in queuedEvents[type])
        {
            if (waitingEvent.type == type && waitingEvent.IsHandleInProgress)
            {
                // Dropping a handler from an event in progress lets that event finish without
                // waiting for a completion that will never come.
                waitingEvent.RemoveHandle(handler);
            }
        }
        CheckEvents();
    }

    /// <summary>
    /// CompleteHandle - If an IMenuViewEventHandler in the caller chain, they'll need to call this when the process completes.
    /// Once all are done, the system will move onto the next item.
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="handler">Pass null to force complete all handlers</param>
    public void CompleteHandle(MenuViewEventHandle handle, IMenuViewEventHandler handler)
    {
        handle.CompleteHandle(handler);
        CheckEvents();
    }

    /// <summary>
    /// QueueEvent - queues up a popup, with arguments that will be passed to the callbacks
    /// </summary>
    /// <param name="type"></param>
    /// <param name="args"></param>
    public void QueueEvent(MenuViewEventType type, params object[] args)
    {
        MenuViewEventHandle handle = new MenuViewEventHandle
        {
            type = type,
            args = args
        };
        // Several events of one type collect in the same list and are all fired together when that
        // type reaches the front.
        queuedEvents[type].Add(handle);

        // A type appears at most once in the priority queue; a repeat only adds a handle to the
        // existing entry.
        if (eventsQueue.Contains(type))
        {
            CheckEvents();
            return;
        }

        eventsQueue.Add(type);
        // Sorting by enum value makes the enum declaration order the popup priority, lowest value
        // first.
        if (eventsQueue.Count > 1 && queuedEvents[eventsQueue[0]].AnySafe(h => h.IsHandleInProgress))
        {
            eventsQueue.Sort(1, eventsQueue.Count - 1, null);
        }
        else
        {
            eventsQueue.Sort();
        }
        CheckEvents();
    }

    /// <summary>
    /// CheckEvents - any time an event is queued, or complete, check to see if callbacks should be fired
    /// </summary>
    public void CheckEvents()
    {
        //if there are no events in the queue, drop out
        if (eventsQueue.Count == 0 || queuedEvents.Count == 0)
        {
            return;
        }

        //all the events in the queue are pre-sorted in priority order, just trigger the first one
        MenuViewEventType currentQueueType = eventsQueue[0];
        List<MenuViewEventHandle> queued = queuedEvents[currentQueueType];

        //just making sure multiple events of the same type are done processing before dropping it from the queue
        bool allAreDone = !queued.AnySafe(h => !h.IsDone);
        if (allAreDone)
        {
            eventsQueue.RemoveAt(0);
            // Clearing here is what makes each queued event show exactly once.
            queuedEvents[currentQueueType].Clear();
            // Recursing moves straight on to the next type in priority order.
            CheckEvents();
            return;
        }

        bool handleAlreadyInProgress = false;

        //if any of the handles is still in progress, we want them to finish before triggering the next
        handleAlreadyInProgress = queued.AnySafe(h => h.IsHandleInProgress);

        if (handleAlreadyInProgress)
        {
            return;
        }

        bool hasEventHandlers = eventHandles[currentQueueType].Count != 0;

        if (!hasEventHandlers)
        {
            // With no listener the type stays at the front and blocks all lower priorities until a
            // handler registers.
            return;
        }

        for (int i = 0; i < queued.Count; i++)
        {
            // All handles are marked in progress before any is triggered, so a handler completing
            // synchronously inside Trigger cannot let CheckEvents start the same batch again.
            if (queued[i].IsDone)
            {
                continue;
            }
            queued[i].SetHandlersInProgress(eventHandles[currentQueueType]);
        }
        for (int i = 0; i < queued.Count; i++)
        {
            if (queued[i].IsDone)
            {
                continue;
            }
            queued[i].Trigger();
        }
    }
    //primarily used so that if a game gets queued while some popups are currently processing, it can wait for those popups to complete, while confirming
    //with the queue that it is the next event due.
    public bool IsCurrentOrUpcomingEvent(MenuViewEventType type)
    {
        if (eventsQueue.Count == 0)
        {
            return false;
        }

        // Only the front of the queue counts; later entries return false even if they are queued.
        if (type == eventsQueue[0])
        {
            return true;
        }
        return false;
    }
}

public class MenuViewEventHandle
{
    public MenuViewEventType type;
    public object[] args;

    private bool didTrigger = false;
    private List<IMenuViewEventHandler> handlers;
    private int completedHandlers = 0;

    public bool IsHandleInProgress { get; private set; }

    public bool IsDone
    {
        get
        {
            if (!didTrigger)
            {
                return false;
            }
            if (!IsHandleInProgress)
            {
                return true;
            }
            // Done means every handler of this list reported completion, so counting a handler
            // twice could finish early.
            if (completedHandlers != handlers.Count)
            {
                return false;
            }
            return true;
        }
    }

    public void SetHandlersInProgress(List<IMenuViewEventHandler> handlers)
    {
        // The list is copied from the registry, so the registry may change while this event is
        // in progress.
        this.handlers = new List<IMenuViewEventHandler>(handlers);
        IsHandleInProgress = true;
        completedHandlers = 0;
    }

    public void Trigger()
    {
        didTrigger = true;
        foreach (IMenuViewEventHandler handler in handlers)
        {
            handler.OnMenuViewEvent(this, args);
        }
    }

    public void CompleteHandle(IMenuViewEventHandler handler)
    {
        if (handler == null)
        {
            //null is used as a force to complete all, like on cleanup, to ensure there are no dangling handlers
            for (int i = 0; i < handlers.Count; i++)
            {
                if (handlers[i] == null)
                {
                    // The index is stepped back after removal so the element that shifts into this
                    // slot is not skipped.
                    handlers.RemoveAt(i--);
                }
            }
            completedHandlers = handlers.Count;
        }
        else
        {
            // Completions from handlers not attached to this event are ignored so they cannot
            // inflate the count.
            if (!handlers.Contains(handler))
            {
                return;
            }

            completedHandlers++;
        }

        UpdateIsDone();
    }

    private void UpdateIsDone()
    {
        if (!IsDone)
        {
            return;
        }

        IsHandleInProgress = false;
        completedHandlers = 0;
    }

    public void RemoveHandle(IMenuViewEventHandler handle)
    {
        if (handlers.Contains(handle))
        {
            handlers.Remove(handle);
            UpdateIsDone();
        }
    }
}

public static class MenuViewEventTypeExtensions
{
    public static void AttemptPushEvent(this MenuViewEventType eventType)
    {
        switch (eventType)
        {
            case MenuViewEventType.Warrants:
                AttemptPushEvent_Warrants();

                break;
            case MenuViewEventType.Promo:
                AttemptPushEvent_Promo();

                break;
            case MenuViewEventType.CrossPromo:
                AttemptPushEvent_CrossPromo();

                break;
            case MenuViewEventType.PeddlerRandomRewardAd:
                AttemptPushEvent_PeddlerRandomRewardAd();

                break;
            case MenuViewEventType.PeddlerStrongboxRewardAd:
                AttemptPushEvent_PeddlerStrongboxRewardAd();

                break;
            default:
                // Any enum value without a case throws here, so each new popup type needs its own
                // branch.
                throw new MissingMemberException($"AttemptPushEvent is missing a function for {eventType}");
        }
    }

    private static void AttemptPushEvent_Warrants()
    {
        Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.Warrants);
    }

    private static void AttemptPushEvent_Promo()
    {
        Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.Promo);
    }

    private static void AttemptPushEvent_CrossPromo()
    {
        Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.CrossPromo);
    }

    private static void AttemptPushEvent_PeddlerRandomRewardAd()
    {
        if (!IronSourceHelper.Instance.IsRewardedVideoPlacementAvailable(AdPlacementIdentifier.PeddlerRandomReward))
        {
            return;
        }

        Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.PeddlerRandomRewardAd);
    }

    private static void AttemptPushEvent_PeddlerStrongboxRewardAd()
    {
        // Both the strongbox and the ad placement must be available; otherwise nothing is queued
        // and the popup is skipped for this visit.
        if (!MetaGame.StrongBox.TryGetAdRewardOpenableStrongbox(out StrongboxSlotData slotData))
        {
            return;
        }

        if (!IronSourceHelper.Instance.IsRewardedVideoPlacementAvailable(AdPlacementIdentifier.PeddlerStrongbox))
        {
            return;
        }

        Singleton<MenuViewEvents>.Instance.QueueEvent(MenuViewEventType.PeddlerStrongboxRewardAd, slotData);
    }
}
