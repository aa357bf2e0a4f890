/*
 * Adds the board history to the debug console's save-file export, and keeps a UI-blocking canvas
 * in step with the console's visibility. Both parts apply only when a console instance exists and
 * its settings ask for game UI to be disabled while it is open. Start registers the export
 * provider and hides the canvas. Update then mirrors the console's visible flag onto the canvas.
 */
using System;
using System.Collections.Generic;
using Opencoding.Console;
using UnityEngine;

public class BPDebugConsole : MonoBehaviour
{
	[SerializeField]
	private GameObject uiBlockingCanvas;

	/// <summary>
	/// Null until the first Update, so the first pass always applies the canvas state; later passes
	/// call SetActive only when visibility flips.
	/// </summary>
	private bool? prevBlockingUIState;

	private void Start()
	{
		// Delegate.Combine appends OnSave to any providers already registered rather than
		// replacing them.
		DebugConsole.SaveFileProvider = (Func<IEnumerable<SaveFileData>>)Delegate.Combine(DebugConsole.SaveFileProvider, new Func<IEnumerable<SaveFileData>>(OnSave));
		if ((UnityEngine.Object)DebugConsole.Instance != (UnityEngine.Object)null && DebugConsole.Instance.Settings.DisableUGUIWhenOpen)
		{
			uiBlockingCanvas.SetActive(false);
		}
	}

	private void Update()
	{
		if (!((UnityEngine.Object)DebugConsole.Instance == (UnityEngine.Object)null) && DebugConsole.Instance.Settings.DisableUGUIWhenOpen)
		{
			bool isVisible = DebugConsole.IsVisible;
			if (!prevBlockingUIState.HasValue || isVisible != prevBlockingUIState.GetValueOrDefault())
			{
				uiBlockingCanvas.SetActive(DebugConsole.IsVisible);
				prevBlockingUIState = isVisible;
			}
		}
	}

	private IEnumerable<SaveFileData> OnSave()
	{
		// With no history yet, an empty binary entry under the same name is still exported, so the
		// export always contains exactly one entry.
		if (BoardManager.historySaveData == null)
		{
			return new SaveFileData[1]
			{
				new SaveFileData("BinaryBoardHistory", new byte[0], SaveFileDataType.Binary)
			};
		}
		byte[] data = ByteArrayWriter.ConvertToByteArray_Safe(BoardManager.historySaveData);
		return new SaveFileData[1]
		{
			new SaveFileData("BinaryBoardHistory", data, SaveFileDataType.Binary)
		};
	}
}
