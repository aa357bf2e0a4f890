/*
 * Test harness that pushes and removes popups through a TSPopupManager built on the assigned
 * handler, driven by function keys. F1, F3 and F5 to F8 push text, spinner, single-button,
 * ok/cancel, three-button and sub-message popups, each at its own priority. F2 and F4 remove the
 * Level1 and Level2 ones.
 */
using System;
using UnityEngine;
using FENRIREX;

public class TSPopupTestController : MonoBehaviour
{
	public BPPopupHandler popupHandler;

	private TSPopupManager popupManager;

	public enum PopupPiority
	{
		Level1,
		Level2,
		Level3,
		Level4,
		Level5,
		Level6,
		Level7
	}


	private void Awake()
	{
		// The manager is built in Awake, so popupHandler must be assigned in the inspector before
		// then.
		popupManager = new TSPopupManager(popupHandler);
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.F1))
		{
			popupManager.PushMessage(PopupPiority.Level1, "Title 1", "Test message 1");
		}
		if (Input.GetKeyDown(KeyCode.F2))
		{
			popupManager.RemoveMessage (PopupPiority.Level1);
		}
		if (Input.GetKeyDown(KeyCode.F3))
		{
			popupManager.PushLoadingSpinnerMessage (PopupPiority.Level2, "Title 2");
		}
		if (Input.GetKeyDown(KeyCode.F4))
		{
			popupManager.RemoveMessage (PopupPiority.Level2);
		}
		if (Input.GetKeyDown(KeyCode.F5))
		{
			popupManager.PushSingleButtonMessage (PopupPiority.Level3, "Title 3", "Test message 3", "Press 1", () => {Debug.Log("Press 1");});
		}
		if (Input.GetKeyDown(KeyCode.F6))
		{
			popupManager.PushOkAndCancelButtonsMessage (PopupPiority.Level4, "Title 4", "Test message 4", () => {Debug.Log("Ok");}, () => {Debug.Log("Cancel");});
		}
		if (Input.GetKeyDown(KeyCode.F7))
		{
			// Names and actions are matched by index, so both arrays hold three entries in the
			// same order.
			string[] names = new string[3]{"Retry","Next","Close"};
			Action[] buttons = new Action[3] {
				() => {Debug.Log("Retry");},
				() => {Debug.Log("Next");},
				() => {Debug.Log("Close");}};
			popupManager.PushMultipleButtonsMessage (PopupPiority.Level5, "Title 5", "Test message 5", names, buttons);
		}
		if (Input.GetKeyDown(KeyCode.F8))
		{
			// The sub-message parameter is built by BPPopup, with its localize flag set to true,
			// and passed as extra data.
			object extradata = BPPopup.CreateSubMessageParam( "This is a submessage going through custom extraData test with toLocalize = true" , true);
			popupManager.PushSingleButtonMessage (PopupPiority.Level7, "Title 6", "Test message 6", "Press 6", () => {Debug.Log("Press 6");}, extradata);
		}
	}
}
