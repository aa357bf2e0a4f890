// The start's scene builders for the GUI scenes that stay loaded: the two loading screens (GUI_LoadingScreen,
// GUI_LoadingScreenPlayerIntro), GUI_Popup (the popups, the privacy-terms popup, the spinner, the event system) and
// GUI_Common (the UI camera, rewards, tooltips, notifications, icons).
using System.Collections.Generic;
using FENRIREX;
using GalraTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static partial class Program
{
	static void RegisterGuiScenes()
	{
		Register("GUI_LoadingScreen", () => BuildLoadingScreen("GUI_LoadingScreen"));
		Register("GUI_LoadingScreenPlayerIntro", () => BuildLoadingScreen("GUI_LoadingScreenPlayerIntro"));
		Register("GUI_Popup", BuildPopupScene);
		Register("GUI_Common", BuildCommonScene);
		Register("JailBreakBefore", () => BuildJailScene(true));
		Register("JailBreakAfter", () => BuildJailScene(false));
	}

	/// <summary>A loading screen: the scene-group loader with its loading panel, and the load progress bar.</summary>
	static void BuildLoadingScreen(string sceneName)
	{
		var loader = Make<SceneGroupLoader_BP>("SceneGroupLoader", null, l =>
		{
			Set(l, "loadingSceneName", sceneName);
			Set(l, "alwaysIncludedTemplate", always);
			Set(l, "loadingObject", new SceneGroupLoadingObject
			{
				spinner = new SceneGroupLoadingObject.VisualObject { fadeDuration = 0.2f },
				backgroundObject = new SceneGroupLoadingObject.VisualObject { showDuration = 1f, fadeDuration = 0.3f },
			});
		}, "playersIntroduction");
		var bar = Make<BPLoadProgressBar>("LoadProgressBar");
		Activate(loader, bar);
	}

	/// <summary>
	/// GUI_Popup: TSPopup with its handler and view (button groups of one, two and three buttons, "PopupButton1" ...,
	/// pressing the handler's buttons), the privacy-terms popup (its buttons call its handlers), the spinner, the
	/// master overlay and the event system.
	/// </summary>
	static void BuildPopupScene()
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		var eventSystem = Make<EventSystem>("EventSystem");

		GameObject popupObject = Object("TSPopup");
		var handler = Add<BPPopupHandler>(Object("PopupHandler", popupObject.transform));
		var view = Add<BPPopupView>(Object("PopupView", handler.transform));
		Set(view, "titleTXT", new[] { Echo(Add<Text>(Object("Title", view.transform))) });
		Set(view, "messageTXT", new[] { Echo(Add<Text>(Object("Message", view.transform))) });
		var groups = new List<TSPopupStandardView.ButtonsGroup>();
		for (int count = 1; count <= 3; count++)
		{
			var group = new TSPopupStandardView.ButtonsGroup { group = Object("Buttons" + count, view.transform) };
			var labels = new List<TSPopupStandardView.ButtonsGroup.TextContainer>();
			for (int i = 0; i < count; i++)
			{
				int number = i;
				Button button = Button("PopupButton" + (i + 1), group.group.transform, () => handler.ButtonPressed(number));
				labels.Add(new TSPopupStandardView.ButtonsGroup.TextContainer { texts = new[] { Echo(Add<Text>(Object("Label", button.transform))) } });
			}
			group.buttonTextLabels = labels.ToArray();
			groups.Add(group);
		}
		Set(view, "buttonGroups", groups.ToArray());
		Fill(view);
		view.gameObject.SetActive(false);
		Set(handler, "view", view);
		Add<TSPopup>(popupObject, p => p.popupHandler = handler);

		var gdpr = Add<GDPRPopupReferencer>(Object("GDPRPopupReferencer"));
		var gdprPopup = Make<GDPRPopup>("GDPRPopup", gdpr.transform);
		Echo(Add<Text>(Object("Message", gdprPopup.transform))).text = "gdpr_popup_message";
		gdprPopup.gameObject.SetActive(false);
		Set(gdpr, "gdprPopup", gdprPopup);

		var spinner = Make<UISpinner>("UISpinner");
		var overlay = Make<MasterOverlay>("MasterOverlay");
		Activate(initializer, eventSystem, Gui(popupObject.transform), Gui(gdpr), Gui(spinner), Gui(overlay));
	}

	/// <summary>
	/// GUI_Common: the UI camera (found by the reference "GUI_Common Camera"), the reward manager and its views,
	/// tooltips, fly-offs, notifications and their receivers, and the icon loaders.
	/// </summary>
	static void BuildCommonScene()
	{
		var initializer = Make<SceneInitializer>("SceneInitializer");
		var camera = Make<Camera>("GUI_Common Camera");
		Add<SceneObjectReference>(camera.gameObject, r => Set(r, "referenceName", "GUI_Common Camera"));
		// The event-ended view's field names no view class (GameEventEndedRevealViewController), so it is placed here.
		var rewards = Make<RewardManager>("RewardManager", null, r =>
		{
			var eventEnded = Make<GameEventEndedRevealViewController>("gameEventEndedViewController", r.transform);
			eventEnded.gameObject.SetActive(false);
			Set(r, "gameEventEndedViewController", eventEnded);
		});
		var tooltip = Make<UITooltip>("UITooltip");
		// A tooltip's arrow points with its tip, the arrow's first child.
		foreach (NormalTooltip shape in tooltip.GetComponentsInChildren<NormalTooltip>(true))
		{
			foreach (string arrow in new[] { "arrowTopLeft", "arrowTopCenter", "arrowTopRight", "arrowBottomLeft", "arrowBottomCenter", "arrowBottomRight" })
				Object("Tip", ((GameObject)typeof(NormalTooltip).GetField(arrow, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(shape)).transform);
		}
		var flyoff = Make<UICommonFlyoff>("UICommonFlyoff");
		var notifications = Make<NotificationManager>("NotificationManager");
		Make<WarrantNewNotificationReceiver>("WarrantNewNotificationReceiver", notifications.transform);
		Make<WarrantProgressNotificationReceiver>("WarrantProgressNotificationReceiver", notifications.transform);
		Make<PMInviteNotificationReceiver>("PMInviteNotificationReceiver", notifications.transform);
		var currencyIcons = Make<CurrencyIconsLoader>("CurrencyIconsLoader");
		var icons = Make<IconsAssetBundleLoader>("IconsAssetBundleLoader");
		Activate(initializer, camera, Gui(rewards), Gui(tooltip), Gui(flyoff), Gui(notifications), currencyIcons, icons);
	}

	/// <summary>
	/// A scene of the break-out-of-jail reveal (JailBreakBefore, JailBreakAfter; the jail art is missing): its container
	/// with the object the reveal shows (hidden until then) and the detonator's animator; the before scene also holds
	/// the place where the freed character stands.
	/// </summary>
	static void BuildJailScene(bool before)
	{
		var roots = new List<Component>();
		if (before)
			roots.Add(Object("CharacterContainer").transform);
		roots.Add(Make<SceneContainerObject>("JailBreak", null, c =>
		{
			GameObject shown = Object("Jail", c.transform);
			shown.SetActive(false);
			Set(c, "reference", shown);
			Add<Animator>(Object("Detonator", c.transform));
		}));
		Activate(roots.ToArray());
	}

	/// <summary>A GUI root of the scene: its canvas.</summary>
	static Component Gui(Component root)
	{
		Add<Canvas>(root.gameObject);
		return root;
	}

	/// <summary>Prints what the text shows whenever it changes while it is on screen (the console's view of it).</summary>
	static Text Echo(Text text)
	{
		Add<TextEcho>(text.gameObject);
		return text;
	}
}

/// <summary>The console's view of a text on screen: prints the text when it appears or changes while shown.</summary>
public class TextEcho : MonoBehaviour
{
	Text text;
	string shown;

	void Awake()
	{
		text = GetComponent<Text>();
	}

	void OnDisable()
	{
		shown = null;
	}

	void LateUpdate()
	{
		if (text.text != shown)
		{
			shown = text.text;
			if (!string.IsNullOrEmpty(shown))
				System.Console.WriteLine("[" + transform.parent.name + "/" + name + "] " + shown);
		}
	}
}
