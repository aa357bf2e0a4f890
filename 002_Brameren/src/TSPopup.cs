/*
 * Static front for the popup system. One scene instance creates a TSPopupManager around its
 * BPPopupHandler. Every static Push, Remove and Update call forwards to that manager once IsInit
 * confirms the instance, handler and manager exist, and does nothing otherwise. Each frame the
 * class takes UI selection away from the scene while a popup is shown and restores it afterwards.
 * It also turns an Escape press during a popup into a back press on the handler one frame later.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FENRIREX;
using System;

/// <summary>
/// Singleton to pop up messages to the user
/// </summary>
public class TSPopup : MonoBehaviour
{
	/// <summary>
	/// Without a handler IsInit stays false, so every static call is ignored.
	/// </summary>
	public BPPopupHandler popupHandler;
	private TSPopupManager popupManager;
	private bool wasShowingPopup;

	/// <summary>
	/// The selection that was current when a popup appeared, restored once no popup is showing.
	/// </summary>
	private GameObject cachedSelection;
	/// <summary>
	/// Set on the Escape frame and consumed on the next one, so the back press reaches the handler
	/// one frame after the key.
	/// </summary>
	private bool delayedBackPressHandle;

	private void Awake()
	{
		// A second TSPopup destroys its own GameObject and keeps the first instance.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;

		// The manager receives the OK and cancel button label keys, plus a translation function
		// for its localized variants.
		popupManager = new TSPopupManager(popupHandler, "common_ok", "common_cancel", GetTranslation);
	}

	private string GetTranslation(string key)
	{
		return TSLocalization.GetTranslation(key, false, true);
	}

	private void OnDestroy()
	{
		// Only the live instance clears the static reference; a destroyed duplicate leaves it
		// alone.
		if(instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		bool isShowingPopup = IsShowingPopup();

        // Without an EventSystem the frame ends before wasShowingPopup is updated and before
        // Escape is checked. A change of popup state is therefore handled on the first frame an
        // EventSystem exists.
        if (EventSystem.current == null)
        {
            return;
        }

		// Transitions are found by comparing this frame's state with the last frame's, so
		// selection is saved once when a popup appears and restored once when it goes away.
		if (isShowingPopup && !wasShowingPopup)
		{
			// about to show popup
			GameObject cachedSelection = EventSystem.current.currentSelectedGameObject;

			// A null selection does not overwrite an earlier cached one.
			if (cachedSelection != null)
			{
				this.cachedSelection = cachedSelection;
			}

			EventSystem.current.SetSelectedGameObject(null);
		}
		else if (!isShowingPopup && wasShowingPopup)
		{
			// about to hide popup
			if (cachedSelection != null)
			{
				EventSystem.current.SetSelectedGameObject(cachedSelection);
			}

			this.cachedSelection = null;
		}

		if(popupHandler != null)
		{
			// Escape is only captured while a popup shows. BackButtonPressed still runs on the
			// following frame, even if the popup has closed in between.
			if(!delayedBackPressHandle && Input.GetKeyDown(KeyCode.Escape) && isShowingPopup)
			{
				delayedBackPressHandle = true;
			}
			else if(delayedBackPressHandle)
			{
				delayedBackPressHandle = false;
				popupHandler.BackButtonPressed();
			}
		}

		wasShowingPopup = isShowingPopup;
	}

	/// <summary>
	/// checked if there is a popup showing
	/// </summary>
	public static bool IsShowingPopup()
	{
		// Returns false until the singleton is fully set up, so it can be called before the popup
		// object exists.
		if (!IsInit())
			return false;

		return instance.popupManager.IsShowingPopup();
	}
	
	public static void ControllerButtonPressed(int buttonNumber)
	{
		if(!IsInit()) return;
	}

	public static void PushDoubleButtonsMessage(Enum priorityEnum, string title, string message, string firstButtonText, string secondButtonText, Action firstButtonAction, Action secondButtonAction, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushDoubleButtonsMessage(priorityEnum, title, message, firstButtonText, secondButtonText, firstButtonAction, secondButtonAction, extraData);
	}

	public static void PushDoubleButtonsMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, string firstButtonTextKey, string secondButtonTextKey, Action firstButtonAction, Action secondButtonAction, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushDoubleButtonsMessageLocalized(priorityEnum, titleKey, messageKey, firstButtonTextKey, secondButtonTextKey, firstButtonAction, secondButtonAction, extraData);
	}

	public static void PushLoadingSpinnerMessage(Enum priorityEnum, string title)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushLoadingSpinnerMessage(priorityEnum, title);
	}

    public static void PushLoadingSpinnerMessage(Enum priorityEnum, string title, string message)
    {
        if (!IsInit()) return;
        instance.popupManager.PushLoadingSpinnerMessage(priorityEnum, title, message);
    }

	public static void PushLoadingSpinnerMessageLocalized(Enum priorityEnum, string titleKey)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushLoadingSpinnerMessageLocalized(priorityEnum, titleKey);
	}

    public static void PushLoadingSpinnerMessageLocalized(Enum priorityEnum, string titleKey, string messageKey)
    {
        if (!IsInit()) return;
        instance.popupManager.PushLoadingSpinnerMessageLocalized(priorityEnum, titleKey, messageKey);
    }
    
	public static void PushMessage(Enum priorityEnum, string title, string message, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushMessage(priorityEnum, title, message, extraData);
	}

	public static void PushMessage(Enum priorityEnum, string title, string message, bool showLoadingSpinner, string[] buttonTexts, Action[] buttonActions, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushMessage(priorityEnum, title, message, showLoadingSpinner, buttonTexts, buttonActions, extraData);
	}

    public static void PushMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushMessageLocalized(priorityEnum, titleKey, messageKey, extraData);
	}

	public static void PushMultipleButtonsMessage(Enum priorityEnum, string title, string message, string[] buttonTexts, Action[] buttonActions, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushMultipleButtonsMessage(priorityEnum, title, message, buttonTexts, buttonActions, extraData);
	}

	public static void PushMultipleButtonsMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, string[] buttonTextKeys, Action[] buttonActions, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushMultipleButtonsMessageLocalized(priorityEnum, titleKey, messageKey, buttonTextKeys, buttonActions, extraData);
	}

	public static void PushOkAndCancelButtonsMessage(Enum priorityEnum, string title, string message, Action okButtonAction, Action cancelButtonAction, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushOkAndCancelButtonsMessage(priorityEnum, title, message, okButtonAction, cancelButtonAction, extraData);
	}

	public static void PushOkAndCancelButtonsMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, Action okButtonAction, Action cancelButtonAction = null, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushOkAndCancelButtonsMessageLocalized(priorityEnum, titleKey, messageKey, okButtonAction, cancelButtonAction, extraData);
	}

	public static void PushOkButtonMessage(Enum priorityEnum, string title, string message, Action okButtonAction, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushOkeButtonMessage(priorityEnum, title, message, okButtonAction, extraData);
	}

	public static void PushOkButtonMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, Action okButtonAction = null, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushOkeButtonMessageLocalized(priorityEnum, titleKey, messageKey, okButtonAction, extraData);
	}

	public static void PushSingleButtonMessage(Enum priorityEnum, string title, string message, string buttonText, Action buttonAction, params object[] extraData)
	{
        if (!IsInit()) return;		
		instance.popupManager.PushSingleButtonMessage(priorityEnum, title, message, buttonText, buttonAction, extraData);
	}

	public static void PushSingleButtonMessageLocalized(Enum priorityEnum, string titleKey, string messageKey, string buttonTextKey, Action buttonAction, params object[] extraData)
	{
		if(!IsInit()) return;		
		instance.popupManager.PushSingleButtonMessageLocalized(priorityEnum, titleKey, messageKey, buttonTextKey, buttonAction, extraData);
	}

	/// <summary>
	/// The same priority value that was used to push a message identifies the message to remove.
	/// </summary>
	public static void RemoveMessage(Enum priorityEnum)
	{
		if(!IsInit()) return;
		
		instance.popupManager.RemoveMessage(priorityEnum);
	}

    public static void UpdateMessage(Enum priorityEnum, string message)
    {
        if (!IsInit()) return;

        instance.popupManager.UpdateMessage(priorityEnum, message);
    }

    public static void UpdateMessageLocalized(Enum priorityEnum, string messageKey)
    {
        if (!IsInit()) return;

        instance.popupManager.UpdateMessageLocalized(priorityEnum, messageKey);
    }

	/// <summary>
	/// Requires the instance, its handler and its manager; every static entry point and IsReady
	/// rely on this check.
	/// </summary>
	private static bool IsInit()
	{
		if (instance == null)
			return false;
		if (instance.popupHandler == null)
			return false;
		if (instance.popupManager == null)
			return false;

		return true;
	}

	private static TSPopup instance = null;
    
    /// <summary>
    /// Lets callers check readiness instead of having their pushes silently dropped.
    /// </summary>
    public static bool IsReady {
        get {
            return IsInit();
        }
    }
}
