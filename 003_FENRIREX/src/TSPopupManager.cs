/*
 * Queues popup messages by priority and keeps the view handler showing only the highest one. Every
 * Push variant builds parallel button-text and action arrays, translating keys through the
 * optional callback, and ends in the full PushMessage, which keeps one TSPopupMessageData per
 * priority level in a list sorted from high to low. After each change,
 * CheckNeedToUpdateMessageView compares the head entry's id with currentPopupId and calls the view
 * only when they differ, or resets the view when the list empties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// A class that allows you to show custom popup messages, ordered by priority.
	/// Only the message with the highest priority level is shown on the view.
	/// </summary>
	public class TSPopupManager {

		/// <summary>
		/// Source of popup ids; every push takes a fresh id, including a push that replaces an
		/// existing entry, so the view sees the replacement as a new popup.
		/// </summary>
		private int popupIdCounter;
		/// <summary>
		/// Sorted by priorityLevel from highest to lowest, with at most one entry per level; index
		/// 0 is the entry the view should display.
		/// </summary>
		private List<TSPopupMessageData> priorityDataList = new List<TSPopupMessageData>();
		private Func<string, string> onTranslationCallBack;
		private string okTranslationKey = "Ok";
		private string cancelTranslationKey = "Cancel";

		private TSPopupViewHandler viewHandler;
		/// <summary>
		/// Id of the entry on the view, or -1 when nothing is shown; NextPopupIdCounter never hands
		/// out -1, so the two meanings cannot clash.
		/// </summary>
		private int currentPopupId = -1;

		public TSPopupManager (TSPopupViewHandler viewHandler)
		{
			this.viewHandler = viewHandler;
			viewHandler.SetManager (this);
		}

		public TSPopupManager (TSPopupViewHandler viewHandler, string okTranslationKey, string cancelTranslationKey, Func<string, string> onTranslationCallBack)
		{
			this.viewHandler = viewHandler;
			this.onTranslationCallBack = onTranslationCallBack;

			if (!String.IsNullOrEmpty (okTranslationKey)) {
				this.okTranslationKey = okTranslationKey;
			}
			if (!String.IsNullOrEmpty (cancelTranslationKey)) {
				this.cancelTranslationKey = cancelTranslationKey;
			}
			viewHandler.SetManager (this);
		}

		public bool IsShowingPopup ()
		{
			return (currentPopupId != -1);
		}

		public void ControllerButtonPressed (int buttonNumber)
		{
			viewHandler.ButtonPressed(buttonNumber);
		}

		public void PushMessage (Enum priorityEnum, string title, string message, params object[] extraData)
		{
			PushMessage (priorityEnum, title, message, false, null, null, extraData);
		}

		/// <summary>
		/// Title and message are translated once here and stored as text, so an entry already
		/// pushed does not follow later changes to the translation callback's results.
		/// </summary>
		public void PushMessageLocalized (Enum priorityEnum, string titleKey, string messageKey, params object[] extraData)
		{
			PushMessage (priorityEnum, GetTranslation (titleKey), GetTranslation (messageKey), false, null, null, extraData);
		}

		/// <summary>
		/// The single label comes from okTranslationKey; buttonTexts and buttonActions are
		/// parallel, so index 0 pairs that label with okButtonAction.
		/// </summary>
		public void PushOkeButtonMessage (Enum priorityEnum, string title, string message, Action okButtonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { GetTranslation (okTranslationKey) };
			Action[] buttonActions = new Action[] { okButtonAction };
			PushMessage (priorityEnum, title, message, false, buttonTexts, buttonActions, extraData);
		}

		public void PushOkeButtonMessageLocalized (Enum priorityEnum, string titleKey, string messageKey, Action okButtonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { GetTranslation (okTranslationKey) };
			Action[] buttonActions = new Action[] { okButtonAction };
			PushMessage (priorityEnum, GetTranslation (titleKey), GetTranslation (messageKey), false, buttonTexts, buttonActions, extraData);
		}

		public void PushOkAndCancelButtonsMessage (Enum priorityEnum, string title, string message, Action okButtonAction, Action cancelButtonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { GetTranslation (okTranslationKey), GetTranslation (cancelTranslationKey) };
			Action[] buttonActions = new Action[] { okButtonAction, cancelButtonAction };
			PushMessage (priorityEnum, title, message, false, buttonTexts, buttonActions, extraData);
		}

		public void PushOkAndCancelButtonsMessageLocalized (Enum priorityEnum, string titleKey, string messageKey, Action okButtonAction, Action cancelButtonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { GetTranslation (okTranslationKey), GetTranslation (cancelTranslationKey) };
			Action[] buttonActions = new Action[] { okButtonAction, cancelButtonAction };
			PushMessage (priorityEnum, GetTranslation (titleKey), GetTranslation (messageKey), false, buttonTexts, buttonActions, extraData);
		}

		public void PushSingleButtonMessage (Enum priorityEnum, string title, string message, string buttonText, Action buttonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { buttonText };
			Action[] buttonActions = new Action[] { buttonAction };
			PushMessage (priorityEnum, title, message, false, buttonTexts, buttonActions, extraData);
		}

		public void PushSingleButtonMessageLocalized (Enum priorityEnum, string titleKey, string messageKey, string buttonTextKey, Action buttonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { GetTranslation (buttonTextKey) };
			Action[] buttonActions = new Action[] { buttonAction };
			PushMessage (priorityEnum, GetTranslation (titleKey), GetTranslation (messageKey), false, buttonTexts, buttonActions, extraData);
		}

		public void PushDoubleButtonsMessage (Enum priorityEnum, string title, string message, string firstButtonText, string secondButtonText, Action firstButtonAction, Action secondButtonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { firstButtonText, secondButtonText };
			Action[] buttonActions = new Action[] { firstButtonAction, secondButtonAction };
			PushMessage (priorityEnum, title, message, false, buttonTexts, buttonActions, extraData);
		}

		public void PushDoubleButtonsMessageLocalized (Enum priorityEnum, string titleKey, string messageKey, string firstButtonTextKey, string secondButtonTextKey, Action firstButtonAction, Action secondButtonAction, params object[] extraData)
		{
			string[] buttonTexts = new string[] { GetTranslation (firstButtonTextKey), GetTranslation (secondButtonTextKey) };
			Action[] buttonActions = new Action[] { firstButtonAction, secondButtonAction };
			PushMessage (priorityEnum, GetTranslation (titleKey), GetTranslation (messageKey), false, buttonTexts, buttonActions, extraData);
		}

		public void PushMultipleButtonsMessage (Enum priorityEnum, string title, string message, string[] buttonTexts, Action[] buttonActions, params object[] extraData)
		{
			PushMessage (priorityEnum, title, message, false, buttonTexts, buttonActions, extraData);
		}

		public void PushMultipleButtonsMessageLocalized (Enum priorityEnum, string titleKey, string messageKey, string[] buttonTextKeys, Action[] buttonActions, params object[] extraData)
		{
			// A null buttonTextKeys throws here; keys are translated in order so each label stays
			// aligned with its entry in buttonActions.
			string[] buttonTexts = new string[buttonTextKeys.Length];
			for (int i = 0; i < buttonTextKeys.Length; i++) {
				buttonTexts [i] = GetTranslation (buttonTextKeys [i]);
			}

			PushMessage (priorityEnum, GetTranslation (titleKey), GetTranslation (messageKey), false, buttonTexts, buttonActions, extraData);
		}

		public void PushLoadingSpinnerMessage (Enum priorityEnum, string title, params object[] extraData)
		{
			PushMessage (priorityEnum, title, null, true, null, null, extraData);
		}

		public void PushLoadingSpinnerMessageLocalized (Enum priorityEnum, string titleKey, params object[] extraData)
		{
			PushMessage (priorityEnum, GetTranslation (titleKey), null, true, null, null, extraData);
		}

		public void PushLoadingSpinnerMessage (Enum priorityEnum, string title, string message, params object[] extraData)
		{
			PushMessage (priorityEnum, title, message, true, null, null, extraData);
		}

		public void PushLoadingSpinnerMessageLocalized (Enum priorityEnum, string titleKey, string messageKey, params object[] extraData)
		{
			PushMessage (priorityEnum, GetTranslation (titleKey), GetTranslation (messageKey), true, null, null, extraData);
		}

		/// <summary>
		/// The other Push methods all end here. An entry at an existing level is overwritten in
		/// place, which keeps the sort order; otherwise it is inserted by priority. Example: levels
		/// [5, 2] with id 7 shown; pushing level 5 again stores id 9 at index 0, and the refresh
		/// sees 9 != 7 and redraws.
		/// </summary>
		public void PushMessage (Enum priorityEnum, string title, string message, bool showLoadingSpinner, string[] buttonTexts, Action[] buttonActions, params object[] extraData)
		{
			int popupId = NextPopupIdCounter ();
			// Only the enum's numeric value counts, so values from different enum types that share
			// a number share a level and replace each other.
			int priorityLevel = ConverEnumToInt (priorityEnum);
			TSPopupMessageData newPopupMessageData = new TSPopupMessageData (popupId, priorityLevel, title, message, buttonTexts, buttonActions, showLoadingSpinner, extraData);

			//Replaces an existing message if priority already existis:
			for (int i = 0; i < priorityDataList.Count; i++) {
				if (priorityDataList [i].priorityLevel == priorityLevel) {
					priorityDataList [i] = newPopupMessageData;

					CheckNeedToUpdateMessageView ();
					return;
				}
			}

			//Adds the new priority:
			AddPopupMessageDescendingToPriorityList (priorityDataList, newPopupMessageData);

			CheckNeedToUpdateMessageView ();
		}

		/// <summary>
		/// Edits the stored message in place and keeps the id, so CheckNeedToUpdateMessageView
		/// would see no change; the refresh goes through UpdateMessageTextOnView. An unknown level
		/// does nothing.
		/// </summary>
		public void UpdateMessage (Enum priorityEnum, string message)
		{
			int priorityLevel = ConverEnumToInt (priorityEnum);
			for (int i = 0; i < priorityDataList.Count; i++) {
				if (priorityDataList [i].priorityLevel == priorityLevel) {
					priorityDataList [i].message = message;

					UpdateMessageTextOnView (priorityDataList [i].priorityLevel);
					return;
				}
			}
		}

		public void UpdateMessageLocalized (Enum priorityEnum, string messageKey)
		{
			string message = GetTranslation (messageKey);
			UpdateMessage (priorityEnum, message);
		}

		/// <summary>
		/// If the removed entry was on screen, the next-highest entry moves to index 0 and is sent
		/// to the view, or the view is reset when none remain.
		/// </summary>
		public void RemoveMessage (Enum priorityEnum)
		{
			int priorityLevel = ConverEnumToInt (priorityEnum);
			for (int i = 0; i < priorityDataList.Count; i++) {
				if (priorityDataList [i].priorityLevel == priorityLevel) {
					priorityDataList.RemoveAt (i);

					CheckNeedToUpdateMessageView ();
					return;
				}
			}
		}

		/// <summary>
		/// Removes by id. If a later push at the same level has replaced the entry, the old id no
		/// longer matches and this call does nothing.
		/// </summary>
		internal void RemoveMessage (int popupId)
		{
			for (int i = 0; i < priorityDataList.Count; i++) {
				if (priorityDataList [i].popupId == popupId) {
					priorityDataList.RemoveAt (i);

					CheckNeedToUpdateMessageView ();
					return;
				}
			}
		}

		/// <summary>
		/// Does nothing when both list and view are empty or the head is already shown, resets the
		/// view when the list empties, and otherwise records and sends the new head.
		/// </summary>
		private void CheckNeedToUpdateMessageView ()
		{
			int priorityCount = priorityDataList.Count;

			//If view is already off and theres no data in the priority list, return, nothing to do here:
			if (priorityCount == 0 && currentPopupId == -1) {
				return;
			}

			//If view is on but theres no data in the priority list, we hide it:
			if (priorityCount == 0 && currentPopupId != -1) {
				currentPopupId = -1;
				viewHandler.ResetPopupMessageData ();
				return;
			}

			//Gets the higher priority level data:
			TSPopupMessageData currentPlaceHoldingPopupData = priorityDataList [0];

			//If its already showing the current message, return, nothing to do here:
			if (currentPlaceHoldingPopupData.popupId == currentPopupId) {
				return;
			}

			// The id is recorded before the view is told, so a repeat call with an unchanged head
			// returns early.
			currentPopupId = currentPlaceHoldingPopupData.popupId;
			viewHandler.UpdatePopupMessageData (currentPlaceHoldingPopupData);
		}

		/// <summary>
		/// The view is asked to refresh only when the matching entry is the one on screen; a hidden
		/// entry just keeps the new text until it is shown.
		/// </summary>
		void UpdateMessageTextOnView (int priorityLevel)
		{
			for (int i = 0; i < priorityDataList.Count; i++) {
				if (priorityDataList [i].priorityLevel == priorityLevel) {
					//Only updates the text on the view if the message is currently being shown on the view:
					if (priorityDataList [i].popupId == currentPopupId) {
						viewHandler.UpdateTextMessage (currentPopupId);
					}
					return;
				}
			}
		}

		private String GetTranslation (string key)
		{
			if (onTranslationCallBack != null) {
				return onTranslationCallBack (key);
			}
			return key;
		}

		private int ConverEnumToInt (Enum integerEnum)
		{
			return Convert.ToInt32 (integerEnum);
		}

		/// <summary>
		/// Yields 1, 2, 3, … from the starting 0. If unchecked int arithmetic wraps the count past
		/// int.MaxValue and reaches -1, it steps once more to 0, keeping -1 free as the no-popup
		/// marker.
		/// </summary>
		private int NextPopupIdCounter ()
		{
			popupIdCounter++;
			if (popupIdCounter == -1) {
				popupIdCounter++;
			}
			return popupIdCounter;
		}

		/// <summary>
		/// Inserts before the first entry with a strictly lower level. Example: [5, 3, 1] plus a
		/// new 4 stops at index 1, giving [5, 4, 3, 1]; a new 0 finds no lower level and is
		/// appended. PushMessage replaces equal levels before this is reached.
		/// </summary>
		private void AddPopupMessageDescendingToPriorityList (List<TSPopupMessageData> priorityDataList, TSPopupMessageData newPopupMessage)
		{
			for (int i = 0; i < priorityDataList.Count; i++) {
				if (priorityDataList [i].priorityLevel < newPopupMessage.priorityLevel) {
					priorityDataList.Insert (i, newPopupMessage);
					return;
				}
			}

			//If we reached this point, it either has no more data, or still has fewer priority elements, so it goes on the end of the list
			priorityDataList.Add (newPopupMessage);
		}
	}

	/// <summary>
	/// Mutable record for one popup; UpdateMessage writes message directly, and the arrays are held
	/// by reference, so the caller's later edits to them show through.
	/// </summary>
	public class TSPopupMessageData {

		public int popupId;
		public int priorityLevel;
		public string title;
		public string message;
		public string[] buttonTexts;
		public Action[] buttonActions;
		public bool showLoadingSpinner;
		/// <summary>
		/// Passed through untouched; it is an empty array when a caller gives no extra arguments.
		/// </summary>
		public object[] extraData;

		public TSPopupMessageData (int popupId, int priorityLevel, string title, string message, string[] buttonTexts, Action[] buttonActions, bool showLoadingSpinner, object[] extraData)
		{
			this.popupId = popupId;
			this.priorityLevel = priorityLevel;
			this.title = title;
			this.message = message;
			this.buttonTexts = buttonTexts;
			this.buttonActions = buttonActions;
			this.showLoadingSpinner = showLoadingSpinner;
			this.extraData = extraData;
		}
	}
}
