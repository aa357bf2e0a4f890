/*
 * Displays one bounty value on a canvas, pinned to a board object's screen position. Initialize
 * must run before SetPosition, because it supplies the canvas, camera and target object that
 * SetPosition reads.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

// Shows the effect bounty on the given visual board objects screen position, with a given offset and scale
public class BountyVisualizer : MonoBehaviour
{
	// Inspector fields
	[SerializeField] private TSEffectsGroup updateBountyEffectGroup;
	[SerializeField] private RectTransform bountyRectTransform;
	[SerializeField] private Text bountyText;
	[SerializeField] private CanvasGroup canvasGroup;

	[SerializeField] private float fadeInDuration;
	[SerializeField] private float fadeInWait;
	[SerializeField] private float showBountyWait;
	[SerializeField] private float fadeOutDuration;


	// Internal data
	private new Canvas canvas;
	private Camera sceneCamera;

	public BaseVisualBoardObject chasingObject;

	// Set data
	public void Initialize(
		Canvas canvas,
		Camera sceneCamera,
		BaseVisualBoardObject chasingObject,
		int oldBounty,
		int newBounty)
	{
		this.canvas = canvas;
		this.sceneCamera = sceneCamera;
		this.chasingObject = chasingObject;
		canvasGroup.alpha = 1f;
		GUIUtil.SetTextNumber(bountyText, newBounty);

		// The update effect plays only when the value actually changes, so showing the same bounty
		// again just refreshes the text and alpha.
		if (newBounty != oldBounty)
		{
			updateBountyEffectGroup.Play();
		}
	}

	// Set position with an offset
	public void SetPosition(Vector2 offset)
	{
		// A board object that has been destroyed compares equal to null, so the marker stays where
		// it was until BountyShower removes it.
		if (chasingObject == null)
		{
			return;
		}

		Vector3 worldPos = chasingObject.transform.position;
		RectTransform canvasRectTransform = (RectTransform) canvas.transform;

		// This uses the same center-relative mapping as the ailment shower: viewport (0.5, 0.5)
		// lands at the canvas center, and (0, 0) lands at minus half the canvas size.
		Vector2 viewportPosition = sceneCamera.WorldToViewportPoint(worldPos);
		Vector2 proportionalPosition = new Vector2(
			(viewportPosition.x * canvasRectTransform.sizeDelta.x) - canvasRectTransform.sizeDelta.x * 0.5f,
			(viewportPosition.y * canvasRectTransform.sizeDelta.y) - canvasRectTransform.sizeDelta.y  * 0.5f);
		bountyRectTransform.anchoredPosition = proportionalPosition + offset;
	}
}
