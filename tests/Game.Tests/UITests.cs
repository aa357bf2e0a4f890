using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using static TestSession;

/// <summary>
/// The UI framework's controls pressed through the EventSystem stand-in, as a player's finger would.
/// </summary>
public class UITests
{
	/// <summary>
	/// Used only as the priority argument when the popup message is pushed.
	/// </summary>
	enum Priority { Normal = 1 }

	/// <summary>A popup's button group: a panel holding one button (with a label) per name.</summary>
	static TSPopupStandardView.ButtonsGroup ButtonGroup(Transform parent, params string[] buttonNames)
	{
		var panel = new GameObject("Buttons" + buttonNames.Length, typeof(RectTransform));
		panel.transform.SetParent(parent);
		// The labels array is sized to the button names, so label i belongs to button i;
		// groups[1].buttonTextLabels[1] below is therefore the Cancel button's label.
		var group = new TSPopupStandardView.ButtonsGroup { group = panel, buttonTextLabels = new TSPopupStandardView.ButtonsGroup.TextContainer[buttonNames.Length] };
		for (int i = 0; i < buttonNames.Length; i++)
		{
			var button = new GameObject(buttonNames[i], typeof(RectTransform));
			button.transform.SetParent(panel.transform);
			button.AddComponent<Button>();
			var label = new GameObject("Label", typeof(RectTransform));
			label.transform.SetParent(button.transform);
			group.buttonTextLabels[i] = new TSPopupStandardView.ButtonsGroup.TextContainer { texts = new[] { label.AddComponent<Text>() } };
		}
		return group;
	}

	[Fact]
	public void PressingAPopupButtonRunsItsActionAndClosesThePopup()
	{
		EngineLoop.Reset();
		var popup = new GameObject("Popup", typeof(RectTransform));
		var view = popup.AddComponent<TSPopupStandardView>();
		var title = popup.AddComponent<Text>();
		var groups = new[] { ButtonGroup(popup.transform, "Close"), ButtonGroup(popup.transform, "Ok", "Cancel") };
		Set(view, "titleTXT", new[] { title });
		Set(view, "buttonGroups", groups);
		Set(view, "canvasGroup", popup.GetComponent<CanvasGroup>());
		var handler = new GameObject("PopupHandler").AddComponent<TSStandardPopupViewHandler>();
		Set(handler, "view", view);
		// The scene wires each button to the handler with its index in the group.
		foreach (var group in groups)
		{
			Button[] buttons = group.group.GetComponentsInChildren<Button>();
			for (int i = 0; i < buttons.Length; i++)
			{
				// Copies the loop variable so each listener captures its own index; otherwise
				// every closure would see the final value of i.
				int index = i;
				buttons[i].onClick.AddListener(() => handler.ButtonPressed(index));
			}
		}
		popup.SetActive(false);
		var manager = new TSPopupManager(handler);
		var pressed = new List<string>();

		manager.PushOkAndCancelButtonsMessage(Priority.Normal, "Leave the match?", "", () => pressed.Add("ok"), () => pressed.Add("cancel"));
		// Text and buttons are only checked after the view's show transition ends, for up to 100
		// frames.
		Assert.True(EngineLoop.StepUntil(() => !view.IsInTransition, 100));

		Assert.Equal("Leave the match?", title.text);
		Assert.Equal("Cancel", groups[1].buttonTextLabels[1].texts[0].text);
		// The first group's Close button stays hidden because an ok-and-cancel message uses the
		// two-button group.
		Assert.DoesNotContain("Close", EventSystem.PressableObjects().ConvertAll(o => o.name));
		Assert.True(EventSystem.Press("Cancel"));
		Assert.True(EngineLoop.StepUntil(() => !popup.activeSelf, 100));

		Assert.Equal(new[] { "cancel" }, pressed);
		Assert.False(manager.IsShowingPopup());
		// Once the popup is closed, its Ok button can no longer be pressed, so Press returns
		// false.
		Assert.False(EventSystem.Press("Ok"));
	}

	[Fact]
	public void PressingARadioButtonSelectsItAndTurnsTheOthersOff()
	{
		EngineLoop.Reset();
		var root = new GameObject("Options", typeof(RectTransform));
		var toggleGroup = root.AddComponent<ToggleGroup>();
		var group = root.AddComponent<TSRadioButtonGroup>();
		var selected = new List<int>();
		group.OnOptionSelected += selected.Add;
		for (int i = 0; i < 3; i++)
		{
			var option = new GameObject("Option" + i, typeof(RectTransform));
			option.transform.SetParent(root.transform);
			var radio = option.AddComponent<TSRadioButton>();
			radio.toggle = option.GetComponent<Toggle>();
			radio.buttonGroup = group;
			// The shared ToggleGroup is what switches the other toggles off when one turns on.
			radio.toggle.group = toggleGroup;
			// The scene wires each toggle's change to its radio button.
			radio.toggle.onValueChanged.AddListener(radio.OnValueChanged);
			group.radioButtons.Add(radio);
		}
		group.SetSelectedIndex(0);

		Assert.True(EventSystem.Press("Option2"));
		// Pressing the selected option again leaves it on and selects nothing new.
		Assert.True(EventSystem.Press("Option2"));

		// The 0 comes from SetSelectedIndex(0), the 2 from the first press; the second press adds
		// nothing.
		Assert.Equal(new[] { 0, 2 }, selected);
		Assert.Equal(new[] { false, false, true }, group.radioButtons.ConvertAll(r => r.toggle.isOn));
	}
}
