/*
 * Spawns short-lived UI fly-offs (gold text, icons, text and skull markers) at canvas positions
 * that match world points. Callers use the static TriggerOnFlyOff, which invokes onFlyOff. Each
 * enabled instance subscribes CreateFlyOff to it and tracks the main camera through
 * MapCameraManager. CreateFlyOff spaces fly-offs that share a queueIndex at least flyoffWait
 * seconds apart. It either spawns at once or schedules a TimedCallback, with the arguments packed
 * into an object array. The gold, icon, text and skull spawns project the world point into canvas
 * space; all but the skull are destroyed after their duration.
 */
using System.Collections.Generic;
using UnityEngine;
using FENRIREX;

public class FlyOffShower : MonoBehaviour {
	[SerializeField] private Canvas canvas;
	[SerializeField] private GameObject flyOffParent;

	private Camera sceneCamera;
	[SerializeField] private Vector2 offset;

	/// <summary>
	/// Maps each queueIndex to the fixedTime at which that queue's latest fly-off was, or will be,
	/// shown.
	/// </summary>
	private Dictionary<int, float> timeStamps;
	[SerializeField] private float flyoffWait = 0.4f;

	public delegate void FlyoffEvent(FlyoffType flyoffType, Vector3 worldLocation, int queueIndex, float duration, params object[] args);
	/// <summary>
	/// Static, so every enabled instance that has subscribed runs CreateFlyOff for each trigger.
	/// </summary>
	public static FlyoffEvent onFlyOff;

	private void Awake() {
		timeStamps = new Dictionary<int, float>();
	}

	private void OnEnable() {
		onFlyOff += CreateFlyOff;

		// The camera is fetched on enable and replaced through the change event, so projections
		// always use the current main camera.
		sceneCamera = MapCameraManager.Instance.GetMainCamera();
		MapCameraManager.Instance.onMainCameraChanged += OnMainCameraChanged;
	}

	private void OnDisable() {
		onFlyOff -= CreateFlyOff;
		MapCameraManager.Instance.onMainCameraChanged -= OnMainCameraChanged;
	}

	private void OnMainCameraChanged(Camera camera) {
		sceneCamera = camera;
	}

	public void CreateFlyOff(FlyoffType flyoffType, Vector3 worldLocation, int queueIndex, float duration, params object[] args) {
		// Common text skips queue timing and positioning and plays right away through
		// UICommonFlyoff.
		if (flyoffType == FlyoffType.CommonFlyoffText) {
			string text = (string)args[0];
			CreateCommonFlyOffText(text, 0);
			return;
		}

		float techStamp;
		// On a queue's first use, the stamp is set flyoffWait in the past, so the computed wait is
		// zero and it shows immediately; the 0 stored by Add is overwritten below.
		if (!timeStamps.TryGetValue(queueIndex, out techStamp)) {
			techStamp = Time.fixedTime - flyoffWait;
			timeStamps.Add(queueIndex, 0);
		}

		// Example with flyoffWait 0.4: a stamp of 10.0 and a time of 10.1 give a wait of 0.3 and a
		// new stamp of 10.4. A further call at 10.1 gets a wait of 0.7 and a stamp of 10.8, so a
		// burst plays out 0.4 seconds apart.
		float wait = (techStamp + flyoffWait - Time.fixedTime);
		if (wait > 0) {
			techStamp = Time.fixedTime + wait;
		} else {
			techStamp = Time.fixedTime;
		}
		timeStamps[queueIndex] = techStamp;

		// Each case casts args by position, so callers must pass a string for Gold and both text
		// types, a FlyOffIconType for Icon, and two PlayerObjects for Skull; other types throw
		// InvalidCastException.
		switch (flyoffType) {
			case (FlyoffType.Gold): {
				string text = (string)args[0];
				if (wait <= 0) {
					CreateFlyOffGold(text, worldLocation, duration);
				} else {
					TimedCallback.InstantiateTimer(CreateFlyOffGold, wait, gameObject, text, worldLocation, duration);
				}
				break;
			}
			case (FlyoffType.Icon): {
				FlyOffIconType icon = (FlyOffIconType)args[0];
				if (wait <= 0) {
					CreateFlyOffIcon(icon, worldLocation, duration);
				} else {
					TimedCallback.InstantiateTimer(CreateFlyOffIcon, wait, gameObject, icon, worldLocation, duration);
				}
				break;
			}
			case (FlyoffType.ShortText): {
				string text = (string)args[0];
				if (wait <= 0) {
					CreateFlyOffText(text, worldLocation, duration);
				} else {
					TimedCallback.InstantiateTimer(CreateFlyOffText, wait, gameObject, text, worldLocation, duration);
				}
				break;
			}
			// LongText goes through the same CreateFlyOffText as ShortText, and so uses the short
			// text template.
			case (FlyoffType.LongText): {
				string text = (string)args[0];
				if (wait <= 0) {
					CreateFlyOffText(text, worldLocation, duration);
				} else {
					TimedCallback.InstantiateTimer(CreateFlyOffText, wait, gameObject, text, worldLocation, duration);
				}
				break;
			}
			// The skull path ignores duration, because CreateFlyOffSkull takes none.
			case (FlyoffType.Skull): {
				PlayerObject ownerPlayer = (PlayerObject)args[0];
				PlayerObject killerPlayer = (PlayerObject)args[1];
				if (wait <= 0) {
					CreateFlyOffSkull(worldLocation, ownerPlayer, killerPlayer);
				} else {
					TimedCallback.InstantiateTimer(CreateFlyOffSkull, wait, gameObject, worldLocation, ownerPlayer, killerPlayer);
				}
				break;
			}
	}}

	/// <summary>
	/// Takes an object array to fit the TimedCallback signature; the order is icon, world location,
	/// duration.
	/// </summary>
	public void CreateFlyOffIcon(params object[] args) {
		FlyOffIconType icon = (FlyOffIconType)args[0];
		Vector3 worldLocation = (Vector3)args[1];
		float duration = (float)args[2];
		
		Sprite flyOffSprite = FlyOffReferencer.GetFlyOffSprite(icon);

		FlyOffIcon template = FlyOffReferencer.IconFlyOff;
		FlyOffIcon flyOff = Instantiate(template, transform);
		flyOff.SetIcon(flyOffSprite);

		RectTransform canvasRect = canvas.transform as RectTransform;
		// Viewport coordinates run from 0 to 1 and are turned into an offset from the canvas
		// centre. For example, a canvas 1920 wide with viewport x 0.75 gives 0.75*1920 - 960 =
		// 480.
		Vector2 viewportLocation = sceneCamera.WorldToViewportPoint(worldLocation);
		Vector2 proportionalPosition = new Vector2(
			viewportLocation.x * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x * 0.5f), 
			viewportLocation.y * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y * 0.5f));
		(flyOff.transform as RectTransform).anchoredPosition = proportionalPosition + offset;

		// The instance is destroyed after duration seconds.
		DestroyTimer.InstantiateTimer(flyOff.gameObject, duration);
	}

	public void CreateFlyOffText(params object[] args) {
		string text = (string)args[0];
		Vector3 worldLocation = (Vector3)args[1];
		float duration = (float)args[2];

		FlyOffText template = FlyOffReferencer.ShortTextFlyOff;
		FlyOffText flyOff = Instantiate(template, transform);
		flyOff.SetText(text);

		RectTransform canvasRect = canvas.transform as RectTransform;
		Vector2 viewportLocation = sceneCamera.WorldToViewportPoint(worldLocation);
		Vector2 proportionalPosition = new Vector2(
			viewportLocation.x * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x * 0.5f), 
			viewportLocation.y * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y * 0.5f));
		(flyOff.transform as RectTransform).anchoredPosition = proportionalPosition + offset;

		DestroyTimer.InstantiateTimer(flyOff.gameObject, duration);
	}

	public void CreateCommonFlyOffText(params object[] args) {
		string text = (string)args[0];
		// Only the text is used; there is no world position, duration or queue.
		UICommonFlyoff.Play(text);	
	}

	public void CreateFlyOffGold(params object[] args) {
		string text = (string)args[0];
		Vector3 worldLocation = (Vector3)args[1];
		float duration = (float)args[2];

		FlyOffText template = FlyOffReferencer.GoldFlyOff;
		FlyOffText flyOff = Instantiate(template, transform);
		flyOff.SetText(text);

		RectTransform canvasRect = canvas.transform as RectTransform;
		Vector2 viewportLocation = sceneCamera.WorldToViewportPoint(worldLocation);
		Vector2 proportionalPosition = new Vector2(
			viewportLocation.x * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x * 0.5f), 
			viewportLocation.y * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y * 0.5f));
		(flyOff.transform as RectTransform).anchoredPosition = proportionalPosition + offset;

		DestroyTimer.InstantiateTimer(flyOff.gameObject, duration);
	}

	public void CreateFlyOffSkull(params object[] args) {
		Vector3 worldLocation = (Vector3)args[0];
		PlayerObject ownerPlayer = args[1] as PlayerObject;
		PlayerObject killerPlayer = args[2] as PlayerObject;

		// team is -1 when owner and killer share the same playerData, and 1 otherwise. The same
		// comparison below turns the skull black.
		int team = ownerPlayer.playerData == killerPlayer.playerData ? -1 : 1;

		FlyOffIconSkull template = FlyOffReferencer.SkullFlyOff;
		FlyOffIconSkull flyOff = Instantiate(template, transform);

		SkullColorType color = ownerPlayer.playerData.skullColor;
		if (ownerPlayer.playerData == killerPlayer.playerData) {
			color = SkullColorType.Black;
		}
		flyOff.SetIconColor(color);

		// The animation target is looked up in the HUD by the owner's uid.
		var iconLocation = SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.GetPlayerFlyOffSkullLocation(ownerPlayer.playerData.uid);

		RectTransform canvasRect = canvas.transform as RectTransform;
		Vector2 viewportLocation = sceneCamera.WorldToViewportPoint(worldLocation);
		Vector2 proportionalPosition = new Vector2(
			viewportLocation.x * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x * 0.5f), 
			viewportLocation.y * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y * 0.5f));
		(flyOff.transform as RectTransform).anchoredPosition = proportionalPosition;

		
		HUDPlayerStatsView playerStats;
		// The animation runs toward the owner's player HUD if one is bound, otherwise toward an
		// opponent HUD. With neither bound, the skull is created but not animated.
		if (SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TryGetBoundPlayerHud(ownerPlayer.playerData.uid, out playerStats)) {
			flyOff.StartAnimation(iconLocation, playerStats, team);
		} else {
			HUDOpponentStatsView opponentStats;
			if (SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.TryGetBoundOpponentHud(ownerPlayer.playerData.uid, out opponentStats)) {
				flyOff.StartAnimation(iconLocation, opponentStats, team);
			}
		}
	}

	public static void TriggerOnFlyOff(FlyoffType flyoffType, Vector3 worldLocation, int queueIndex, float duration, params object[] args) {
		// With no subscribed instance the delegate is null, and the trigger does nothing.
		if (onFlyOff != null) {
			onFlyOff(flyoffType, worldLocation, queueIndex, duration, args);
		}
	}
}
