/*
 * Controls a floating action-confirm button placed over a map tile. Show and Hide set its
 * visibility and buttonEnabled. The group blocks raycasts only while the button is shown and
 * raycastBlocked is true. UpdateSubmitButton picks the icon, moves the button above the tile and
 * passes the icon type to the reload counter. Pressing the button raises OnSubmitAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControllerView : MonoBehaviour
{
	[Serializable]
	private struct ActionImage
	{
		public string name;
		public Sprite image;
	}
		
	[SerializeField] Canvas canvas;
	[SerializeField] RectTransform buttonLocation;
    [SerializeField] private CanvasGroup canvasGroup;
    
    [SerializeField] private Button submitActionButton;
    [SerializeField] private Image actionImageSprite;
    [SerializeField] private RawImage actionImageTexture;

    [SerializeField] private DemolitionistReloadCounterActionButton demolitionistReloadCounter;

    public event Action OnSubmitAction;
    
	private bool buttonEnabled = false;
	/// <summary>
	/// Starts true, so a shown button blocks raycasts until DisableActionButtonRaycasting clears
	/// it.
	/// </summary>
	private bool raycastBlocked = true;

	public void OnSubmitActionPressed()
	{
		this.OnSubmitAction?.Invoke();
	}

	public void Hide()
	{
		this.buttonEnabled = false;
        this.canvasGroup.alpha = 0f;
        this.canvasGroup.interactable = false;

        SetRaycasting();
	}
	
	public void Show()
	{
		this.buttonEnabled = true;
        this.canvasGroup.alpha = 1f;
        this.canvasGroup.interactable = true;

        SetRaycasting();
	}

	public void EnableActionButtonRaycasting()
	{
		this.raycastBlocked = true;
		this.SetRaycasting();
	}
	
	public void DisableActionButtonRaycasting()
	{
		this.raycastBlocked = false;
		this.SetRaycasting();
	}

	/// <summary>
	/// Both flags must hold: a hidden button never blocks raycasts, whatever raycastBlocked says.
	/// </summary>
	private void SetRaycasting()
	{
        if (this.raycastBlocked && this.buttonEnabled)
        {
            canvasGroup.blocksRaycasts = true;
        }
        else
        {
            canvasGroup.blocksRaycasts = false;
        }
	}

	public void SetActionButtonEnabled(bool enabled)
	{
		if(enabled)
		{
			Show();
		}
		else
		{
			Hide();
		}

		// Set after Show or Hide, so the button's interactable state matches the requested one.
		this.submitActionButton.interactable = enabled;
	}

	public void UpdateSubmitButton(bool enabled, Tile tile, ActionIconType actionIconType)
	{
		if(enabled)
		{
			Show();

			Sprite sprite;
			// A sprite is preferred over a texture. If neither exists for the type, the previously
			// shown icon stays as it is.
			if (ConfirmIconReferencer.TryGetSprite(actionIconType, out sprite))
			{
				this.actionImageSprite.sprite = sprite;
				this.actionImageSprite.gameObject.SetActive(true);
				this.actionImageTexture.gameObject.SetActive(false);
			}
			else
			{
				Texture2D texture;
				if (ConfirmIconReferencer.TryGetTexture(actionIconType, out texture))
				{
					this.actionImageTexture.texture = texture;
					this.actionImageTexture.gameObject.SetActive(true);
					this.actionImageSprite.gameObject.SetActive(false);
				}
			}
			Camera camera = MapCameraManager.Instance.GetMainCamera();
			// The tile's world position is shifted by a fixed z offset before it is converted into
			// a canvas position.
			buttonLocation.position = worldToUISpace(camera, canvas, VisualTile.GetVisualTile(tile).transform.position + new Vector3(0.0f, 0.0f, -0.844f));

			this.demolitionistReloadCounter.actionIconType.value = actionIconType;
        }
        else
        {
            Hide();
        }
	}

	/// <summary>
	/// Projects the world point to screen space, converts it to the canvas's local space using the
	/// canvas camera, then back to world space through the canvas transform, so the result can be
	/// assigned to a RectTransform's position.
	/// </summary>
	public Vector3 worldToUISpace(Camera camera, Canvas parentCanvas, Vector3 worldPos)
	{
		Vector3 screenPos = camera.WorldToScreenPoint(worldPos);
		Vector2 movePos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)parentCanvas.transform, screenPos, parentCanvas.worldCamera, out movePos);
		return parentCanvas.transform.TransformPoint(movePos);
	}
}
