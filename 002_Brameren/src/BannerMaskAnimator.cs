using UnityEngine;

/**
 * Script for animating the banner so it unfolds from the center and then fades into the screen
 **/
public class BannerMaskAnimator : MonoBehaviour
{
	// Mask with a child which the mask will unveil
	[SerializeField] private RectTransform maskRectTransform;
	[SerializeField] private RectTransform maskParentRectTransform;

	// Alpha animation
	[SerializeField] private CanvasGroup canvasGroup;

	// Settings
	[SerializeField] private float foldDuration;
	[SerializeField] private float openDuration;
	[SerializeField] private float fadeDuration;
	[SerializeField] private float fadeFinalScale;
	[SerializeField] private float foldSpeedFactor;

	// Internal data
	private float animatedDuration;

	// Lifecycle
	private void Awake()
	{
		animatedDuration = 0f;
		UIHelpers.SetWidth(maskRectTransform, 0f);
	}

	/// <summary>
	/// The timeline runs in order: unfold over foldDuration, hold for openDuration, then fade and
	/// scale over fadeDuration, and finally the object is destroyed. Each phase subtracts its
	/// length from the elapsed time.
	/// </summary>
	private void Update()
	{
		float time = animatedDuration;

		// Unfold effect
		if (time < foldDuration)
		{
			// A foldSpeedFactor above 1 starts slowly and speeds up. Example: half way with a
			// factor of 2 gives 0.25 of the full width.
			float proportionOfMaxWidth = Mathf.Pow(time / foldDuration, foldSpeedFactor);
			UIHelpers.SetWidth(maskRectTransform, proportionOfMaxWidth * UIHelpers.GetWidth(maskParentRectTransform));
		}

		// Update time
		time -= foldDuration;

		// Open
		if (time >= 0 && time < openDuration)
		{
		}

		// Update time
		time -= openDuration;

		// Fade effect
		if (time >= 0 && time < fadeDuration)
		{
			float proportionFromFolding = time / fadeDuration;
			canvasGroup.alpha = 1f - proportionFromFolding;
			// Scale moves in a straight line from 1 to fadeFinalScale while the alpha drops to 0.
			maskParentRectTransform.transform.localScale = Vector3.one * (1f + (proportionFromFolding * (fadeFinalScale - 1f)));
		}

		// Update time
		time -= fadeDuration;



		// Destroy
		if (time > 0f)
		{
			Destroy(gameObject);
		}
		else
		{
			animatedDuration += Time.deltaTime;
		}
	}
}
