/*
 * Keeps spinner messages, one per priority level, ordered from highest to lowest, and shows the
 * head of that list through UISpinnerView. Static push, update and remove calls do nothing without
 * a scene instance. After each change, CheckNeedToUpdateMessageView sets currentMessageData, the
 * message that should be shown. HandleViewShowingStatus then moves showingMessageData, the message
 * on screen, toward it by transitioning out and in. It runs again when each transition ends, so
 * changes made during a transition are applied afterwards.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

public class UISpinner : SingleSceneSingleton<UISpinner>
{
    [SerializeField]
    private UISpinnerView view;

    /// <summary>
    /// Ids only grow and skip -1, which currentSpinnerId uses to mean no message.
    /// </summary>
    private int spinnerIdCounter = 0;
    private int currentSpinnerId = -1;

    /// <summary>
    /// Sorted by descending priorityLevel, with no two entries sharing a level; index 0 is the
    /// message to show.
    /// </summary>
    List<UISpinnerMessageData> priorityDataList = new List<UISpinnerMessageData>();
    private UISpinnerMessageData showingMessageData;
    private UISpinnerMessageData currentMessageData;

    protected override void Awake()
    {
        SetInstance(this);
    }

    /// <summary>
    /// Each push gets a new id. Replacing the text at an existing level therefore also changes that
    /// entry's id, and if that entry is at the head, the view transitions out and back in.
    /// </summary>
    private void PushMessageInternal(Enum priorityEnum, string messsageKey)
    {
        int id = NextPopupIdCounter();

        // Priority is the enum's numeric value only, so values of different enum types with the
        // same number share one slot.
        int priority = ConvertEnumToInt(priorityEnum);
        UISpinnerMessageData data = new UISpinnerMessageData(id, priority, messsageKey);

        //update if need to
        for(int i =0; i < priorityDataList.Count; ++i)
        {
            if(priorityDataList[i].priorityLevel == priority)
            {
                priorityDataList[i] = data;
                CheckNeedToUpdateMessageView();
                return;
            }
        }

        AddSpinnerMessageDescendingToPriorityList(priorityDataList, data);
        CheckNeedToUpdateMessageView();
    }
    /// <summary>
    /// Edits the stored object in place. Because the shown data can be that same reference, the new
    /// key is used on the next view refresh without changing ids.
    /// </summary>
    private void UpdateMessageInternal(Enum priorityEnum, string messageKey)
    {
        int priority = ConvertEnumToInt(priorityEnum);
        for (int i = 0; i < priorityDataList.Count; ++i)
        {
            UISpinnerMessageData data = priorityDataList[i];
            if (data.priorityLevel == priority)
            {
                data.messageKey = messageKey;
                if(data.id == currentSpinnerId)
                {
                    UpdateTextMessage(currentSpinnerId);
                }

                return;
            }
        }
    }
    private void RemoveMessageInternal(Enum priorityEnum)
    {
        int priority = ConvertEnumToInt(priorityEnum);
        for (int i = 0; i < priorityDataList.Count; ++i)
        {
            if (priorityDataList[i].priorityLevel == priority)
            {
                priorityDataList.RemoveAt(i);
                CheckNeedToUpdateMessageView();
                return;
            }
        }
    }

    /// <summary>
    /// An empty list clears the current id and lets the view transition out; otherwise the head
    /// becomes current only when its id differs.
    /// </summary>
    private void CheckNeedToUpdateMessageView()
    {
        int count = priorityDataList.Count;
        if(count == 0 && currentSpinnerId == -1)
        {
            return;
        }

        if(count == 0 && currentSpinnerId != -1)
        {
            currentSpinnerId = -1;
            ResetPopupMessageData();
            return;
        }

        UISpinnerMessageData data = priorityDataList[0];
        if (data.id == currentSpinnerId)
        {
            return;
        }

        currentSpinnerId = data.id;
        UpdatePopupMessageData(data);
    }

    private int ConvertEnumToInt(Enum integerEnum)
    {
        return Convert.ToInt32(integerEnum);
    }

    /// <summary>
    /// On wraparound the counter would pass through -1; that value is skipped, so -2 steps to 0.
    /// </summary>
    private int NextPopupIdCounter()
    {
        ++spinnerIdCounter;
        if(spinnerIdCounter == -1)
        {
            ++spinnerIdCounter;
        }
        return spinnerIdCounter;
    }

    private void AddSpinnerMessageDescendingToPriorityList(List<UISpinnerMessageData> priorityDataList, UISpinnerMessageData newSpinnerMessage)
    {
        // Inserts before the first lower entry: priorities [5, 3, 1] with a new 4 become [5, 4, 3,
        // 1], and a lowest priority goes to the end.
        for (int i = 0; i < priorityDataList.Count; i++)
        {
            if (priorityDataList[i].priorityLevel < newSpinnerMessage.priorityLevel)
            {
                priorityDataList.Insert(i, newSpinnerMessage);
                return;
            }
        }
        priorityDataList.Add(newSpinnerMessage);
    }

    #region Popup
    private void UpdatePopupMessageData(UISpinnerMessageData data)
    {
        currentMessageData = data;
        HandleViewShowingStatus();
    }

    /// <summary>
    /// Refreshes only when the id is the one on screen.
    /// </summary>
    private void UpdateTextMessage(int id)
    {
        if(showingMessageData.id != id)
        {
            return;
        }

        view.UpdateViewComponents(showingMessageData);
    }

    private void ResetPopupMessageData()
    {
        currentMessageData = null;
        HandleViewShowingStatus();
    }

    private void HandleViewShowingStatus()
    {
        // Nothing changes mid-transition; each transition's callback calls this again, so the
        // latest request is handled afterwards.
        if (view.IsInTransition)
        {
            return;
        }

        // if both are null, there is no reason, to do anything
        if (showingMessageData == null && currentMessageData == null)
        {
            return;
        }

        // if both id are the same, there is no reason to do anything
        if (showingMessageData != null && currentMessageData != null && showingMessageData.id == currentMessageData.id)
        {
            return;
        }

        // if the current is null and the showing is not, transition out
        if (showingMessageData != null && currentMessageData == null)
        {
            TransitionOut();
            return;
        }

        // the both are not null but the ids are not the same, we have to transition out
        if (showingMessageData != null && currentMessageData != null && showingMessageData.id != currentMessageData.id)
        {
            TransitionOut();
            return;
        }

        // at this point, showing is null and current is not null, so just transition in
        TransitionIn();
    }

    /// <summary>
    /// showingMessageData is set before the animation starts, so it already counts as on screen
    /// while fading in.
    /// </summary>
    private void TransitionIn()
    {
        showingMessageData = currentMessageData;
        UpdateViewComponents(showingMessageData);
        StartCoroutine(view.TransitionInRoutine(() => { HandleViewShowingStatus(); }));
    }

    /// <summary>
    /// showingMessageData is cleared only after the animation ends. The status is then re-checked,
    /// which may bring the next message in.
    /// </summary>
    private void TransitionOut()
    {
        StartCoroutine(view.TransitionOutRoutine(() =>
        {
            showingMessageData = null;
            HandleViewShowingStatus();
        }));
    }

    private void UpdateViewComponents(UISpinnerMessageData data)
    {
        view.UpdateViewComponents(data);
    }
    #endregion

    public static void PushMessage(Enum priorityEnum, string messsageKey)
    {
        if(!SingleSceneSingleton<UISpinner>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UISpinner>.Instance.PushMessageInternal(priorityEnum, messsageKey);
    }

    public static void UpdateMessage(Enum priorityEnum, string messageKey)
    {
        if (!SingleSceneSingleton<UISpinner>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UISpinner>.Instance.UpdateMessageInternal(priorityEnum, messageKey);
    }

    public static void PlayBoardSyncPreperationEvent(Action onFinished)
    {
        if(!SingleSceneSingleton<UISpinner>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UISpinner>.Instance.view.PlayBoardSyncPreperationEvent(onFinished);
    }
    
    public static void RemoveMessage(Enum priorityEnum)
    {
        if (!SingleSceneSingleton<UISpinner>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UISpinner>.Instance.RemoveMessageInternal(priorityEnum);
    }

    /// <summary>
    /// Reports the requested state, not the screen: it is false right after the last message is
    /// removed, even while the view is still fading out.
    /// </summary>
    public static bool IsShowingSpinner()
    {
        if(!SingleSceneSingleton<UISpinner>.Exists)
        {
            return false;
        }

        return  SingleSceneSingleton<UISpinner>.Instance.currentSpinnerId != -1;
    }
}


/// <summary>
/// Mutable message entry; the same instance can be held by the list and by the spinner's shown and
/// current fields.
/// </summary>
public class UISpinnerMessageData
{
    public int id;
    public int priorityLevel;
    public string messageKey;

    public UISpinnerMessageData(int id, int priorityLevel, string messageKey)
    {
        this.id = id;

        this.priorityLevel = priorityLevel;
        this.messageKey = messageKey;
    }
}
