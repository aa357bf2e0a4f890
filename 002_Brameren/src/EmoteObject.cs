/*
 * A single emote bubble for one player. Play fills in either a sprite or localized text, plays a
 * sound and starts FadeRoutine. That routine fades in, holds, then fades out and destroys the
 * object. Each frame, Update places the bubble over the player's board object in canvas space. It
 * uses the HUD or results slot instead while results are showing or the board object is missing.
 * When the board object is gone, it looks it up again by uid at most every 0.2 unscaled seconds.
 * ForceStop ends the hold early and goes straight to fade-out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using FENRIREX;

public class EmoteObject : MonoBehaviour
{
	#region Static Variables
	/// <summary>
	/// Real-time seconds from the start of the fade-in to the start of the fade-out. The fade-in
	/// runs inside this window and the fade-out is added after it.
	/// </summary>
	public const float C_EmoteShowTime = 3f;
	#endregion


	#region Inspector Variables
	[SerializeField] TSEffectsGroup effect;

	[Header("Containers")]
	[SerializeField] GameObject iconContainer;
	[SerializeField] GameObject textContainer;
	[SerializeField] GameObject topLeftTip;
	[SerializeField] GameObject bottomCenterTip;

	[Header("Fields")]
	[SerializeField] Image icon;
	[SerializeField] Text text;

	[Header("Settings")]
	[SerializeField] Vector2 offset = Vector2.zero;
	#endregion 



	#region Instance Variables
	Camera sceneCamera;
	Canvas parentCanvas;
	long uid;
	BaseVisualBoardObject objectReference;
	RectTransform rectTransform;
	EmoteReferenceData.EmoteReference emoteReference;
	/// <summary>
	/// Unscaled seconds left before the next lookup of a missing board object.
	/// </summary>
	float objectReferenceFindAgainCooldown;
	#endregion



	#region MonoBehaviour
	void Awake()
	{
		rectTransform = transform as RectTransform;
	}

	void OnEnable()
	{
		// Keeps sceneCamera current across camera switches. OnDisable removes the same handler.
		sceneCamera = MapCameraManager.Instance.GetMainCamera();
		MapCameraManager.Instance.onMainCameraChanged += OnMainCameraChanged;
	}

	void OnDisable()
	{
		MapCameraManager.Instance.onMainCameraChanged -= OnMainCameraChanged;
	}
	#endregion 



	#region Setup/tear down
	void OnMainCameraChanged(Camera camera)
	{
		sceneCamera = camera;
	}

	/// <summary>
	/// EmoteShower calls this right after instantiating the prefab, and Update relies on the
	/// references stored here.
	/// </summary>
	public void Play(Canvas parentCanvas, long uid, BaseVisualBoardObject objectReference, EmoteReferenceData.EmoteReference emoteReference)
	{
		this.parentCanvas = parentCanvas;
		this.uid = uid;
		this.objectReference = objectReference;
		this.emoteReference = emoteReference;
		
		// A null sprite marks a text emote. That emote shows its localized key in the text
		// container, and every other emote shows its sprite in the icon container.
		bool isTextEmote = emoteReference.image == null;
		
		iconContainer.SetActive(!isTextEmote);
		textContainer.SetActive(isTextEmote);
		
		if(isTextEmote)
			GUIUtil.SetTextLocalization(text, emoteReference.textLocalizationKey);
		else
			GUIUtil.SetImageSprite(icon, emoteReference.image);
			
		AudioController.Play("SfxEmoteAppear");
		effect.ResetToStart();
		
		StartCoroutine(FadeRoutine());
	}

	public void ForceStop()
	{
		// Stopping every coroutine first also ends FadeRoutine, so its own timed fade-out cannot
		// run a second time after this one.
		StopAllCoroutines();
		StartCoroutine(FadeOutAndDestroy());
	}
	#endregion


	#region Effects
	IEnumerator FadeRoutine()
	{
		// FadeIn is started but not awaited, so the show-time wait counts down while the fade-in
		// plays.
		StartCoroutine(FadeIn());
		yield return CoroutineUtil.WaitForSecondsRealtime(C_EmoteShowTime);
		yield return StartCoroutine(FadeOutAndDestroy());
	}

	IEnumerator FadeIn()
	{
		effect.Play(true);
		while(effect.IsPlaying)
			yield return null;
	}

	/// <summary>
	/// Plays the effect group with false and waits until it stops playing before destroying the
	/// whole emote.
	/// </summary>
	IEnumerator FadeOutAndDestroy()
	{
		effect.Play(false);
		while(effect.IsPlaying)
			yield return null;
		Destroy(gameObject);
	}
	#endregion 


	#region Update loop
	void Update()
	{
		bool isShowingResults = IsShowingResults();

		if(!isShowingResults && objectReference != null)
		{
			Vector3 pos = objectReference.transform.position;

			// This early return also skips the missing-reference lookup below for that frame.
			if(parentCanvas == null || sceneCamera == null)
				return;
			
			RectTransform canvasRect = parentCanvas.transform as RectTransform;
			
			// The viewport point runs from 0 to 1 and is shifted so the canvas centre is 0. On a
			// 1920x1080 canvas, viewport (0.75, 0.25) gives (1440-960, 270-540) = (480, -270)
			// before the offset is added.
			Vector2 viewportPoint = sceneCamera.WorldToViewportPoint(pos);
			Vector2 rectPos = new Vector2(viewportPoint.x * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x*0.5f), 
											viewportPoint.y * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y*0.5f));
			
			rectTransform.anchoredPosition = rectPos + offset;
			// While tracking the board object only the bottom-centre tip is shown. At the HUD the
			// top-left tip is shown, and on the results screen the bottom-centre tip is shown.
			topLeftTip.SetActive(false);
			bottomCenterTip.SetActive(true);
		}
		else
		{
			PositionAtHUD();
			topLeftTip.SetActive(!isShowingResults);
			bottomCenterTip.SetActive(isShowingResults);
		}

		// If the object reference was destroyed, find it again
		if(SingleSceneSingleton<BoardManager>.Exists && objectReference == null)
		{
			if(objectReferenceFindAgainCooldown <= 0f)
			{
				PlayerObject player = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(uid, true);
				BaseVisualBoardObject visObj = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.GetVisualBoardObject(player);
				
				objectReference = visObj;
				
				// The cooldown is reset even if the lookup returned null, so retries happen every
				// 0.2 seconds until the object is found.
				objectReferenceFindAgainCooldown = 0.2f;
			}
			else
			{
				objectReferenceFindAgainCooldown -= Time.unscaledDeltaTime;
			}
		}
	}

	bool IsShowingResults()
	{
		return SingleSceneSingleton<IngameGUIManager>.Instance.ResultsVC.gameObject.activeSelf;
	}

	void PositionAtHUD()
	{
		if(!SingleSceneSingleton<IngameGUIManager>.Exists)
			return;

		ResultsViewController results = SingleSceneSingleton<IngameGUIManager>.Instance.ResultsVC;
		HUDViewController hud = SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController;

		// The results screen takes precedence over the HUD. Text emotes use the player's message
		// slot there, and sprite emotes use the icon slot.
		RectTransform targetRectTransform = null;
		if(results.gameObject.activeSelf)
		{
			// Show over result graphic, depending on the type of emote
			if(emoteReference.image == null)
				targetRectTransform = results.GetMessageEmoteRectTransformForPlayer(uid);
			else
				targetRectTransform = results.GetIconRectTransformForPlayer(uid);
		}
		else if(hud.gameObject.activeSelf)
			hud.TryGetEmoteRectTransformForPlayer(uid, out targetRectTransform);

		// With no slot found, the bubble keeps its previous position. Matching uses the world
		// position rather than the anchored position.
		if(targetRectTransform != null)
		{
			// Match the position of the target rect transform
			rectTransform.position = targetRectTransform.position;
		}
	}
	#endregion 
}
