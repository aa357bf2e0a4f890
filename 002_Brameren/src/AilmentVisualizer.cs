/*
 * Displays one ailment's remaining duration as a colored number, a death indicator image, or an
 * infinite-duration text, and blinks the active indicator when one turn remains. BindAilment must
 * be called first: it looks up the category's deadly flag and indicator color, then passes the
 * timer to UpdateAilment, which later calls repeat with new values. A blink coroutine is started
 * at most once while the timer stays at 1 and is stopped on any other value.
 */
using System.Collections;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

// Shows a visualization for a single ailment
public class AilmentVisualizer : MonoBehaviour
{
	// Inspector fields
	[SerializeField] private GameObject durationTextContainer;
	[SerializeField] private Text durationText;
	[SerializeField] private GameObject deathIndicatorContainer;
	[SerializeField] private Image deathIndicator;
	[SerializeField] private GameObject infiniteTextContainer;
	[SerializeField] private Text infiniteText;
	[SerializeField] private NicestOutline outline;

	[SerializeField] private float blinkLoopDuration;
	[SerializeField] private AnimationCurve blinkAlphaCurve;
	[SerializeField] private AnimationCurve blinkOutlineAlphaCurve;
	[SerializeField] private Color blinkColor;


	// Internal data
	private IEnumerator blinkRoutine;
	/// <summary>
	/// Cached by BindAilment, and read by UpdateAilment to choose between the skull and the number
	/// when one turn remains.
	/// </summary>
	private bool isDeadly;
	private string indicatorColor;


	public void BindAilment(BaseAilment ailment, int timerRemaining)
	{
		// Set icons and such
		AilmentCategoryIdentifier ailmentCategoryIdentifier = ailment.ailmentCategory;
		isDeadly = DataManager.AilmentCategoryModel.IsDeadly(ailmentCategoryIdentifier);
		indicatorColor = DataManager.AilmentCategoryModel.GetIndicatorColor(ailmentCategoryIdentifier);

		// We do not want to break it if the color is incorrectly typed in data, for now we just assign it the default
		if (!ColorUtility.TryParseHtmlString(indicatorColor, out Color color))
		{
			Debug.Log($"Color not set properly for ailment category: {ailmentCategoryIdentifier}");
			color = Color.red;
		}

		// All three indicators share this color, and both blink routines capture their start color
		// from it, so this must run before UpdateAilment can start a blink.
		durationText.color = color;
		deathIndicator.color = color;

		infiniteText.color = color;

		UpdateAilment(timerRemaining);
	}

	/// <summary>
	/// Chooses one of three indicators: 1 on a deadly ailment shows the skull, any other positive
	/// value shows the number, and zero or negative shows the infinite text. For example, 3 shows
	/// "3" and 0 shows the infinite text.
	/// </summary>
	public virtual void UpdateAilment(int timerRemaining)
	{
		// Indicators for dead ailments are hard-coded to skulls
		if (isDeadly && timerRemaining == 1)
		{
			deathIndicatorContainer.SetActive(true);
			durationTextContainer.SetActive(false);
			infiniteTextContainer.SetActive(false);
		}
		else if (timerRemaining > 0)
		{
			durationTextContainer.SetActive(true);
			infiniteTextContainer.SetActive(false);
			deathIndicatorContainer.SetActive(false);

			GUIUtil.SetText(durationText, timerRemaining.ToString());
		}
		else
		{
			infiniteTextContainer.SetActive(true);
			durationTextContainer.SetActive(false);
			deathIndicatorContainer.SetActive(false);
		}


		// Blink indicator at the end
		if (timerRemaining == 1)
		{
			// Without this check, every repeated update at 1 would start another coroutine beside
			// the one already running.
			if (blinkRoutine == null)
			{
				if (isDeadly)
				{
					blinkRoutine = BlinkSkull_Routine();
				}
				else
				{
					blinkRoutine = BlinkTextField_Routine();
				}

				StartCoroutine(blinkRoutine);
			}
		}
		else if (blinkRoutine != null)
		{
			// Stopping leaves the indicator at whatever blended color the last frame set, because
			// nothing here restores the start color.
			StopCoroutine(blinkRoutine);
			blinkRoutine = null;
		}
	}

	/// <summary>
	/// Loops until stopped. Each frame it blends blinkColor with the captured text color, using
	/// blinkAlphaCurve evaluated at the time within one loop divided by blinkLoopDuration. A curve
	/// value of 0 gives pure blinkColor and 1 gives the start color, so 0.25 gives 75% blinkColor
	/// and 25% start color.
	/// </summary>
	private IEnumerator BlinkTextField_Routine()
	{
		Color startColor = durationText.color;
		float blinkTime = 0f;

		while (true)
		{
			float blinkColorPercentage = blinkAlphaCurve.Evaluate(blinkTime / blinkLoopDuration);
			float baseColorPercentage = 1f - blinkColorPercentage;
			Color newColor = new Color
			{
				a = (blinkColor.a * baseColorPercentage) + (startColor.a * blinkColorPercentage),
				r = (blinkColor.r * baseColorPercentage) + (startColor.r * blinkColorPercentage),
				g = (blinkColor.g * baseColorPercentage) + (startColor.g * blinkColorPercentage),
				b = (blinkColor.b * baseColorPercentage) + (startColor.b * blinkColorPercentage),
			};

			durationText.color = newColor;

			yield return null;

			blinkTime += Time.deltaTime;
			// The modulo keeps the curve input inside one loop: with a duration of 1, 0.98 plus
			// 0.05 gives 1.03, which wraps to 0.03.
			blinkTime %= blinkLoopDuration;
		}
	}

	/// <summary>
	/// This is the same blend as the text routine, applied to the death indicator image.
	/// </summary>
	private IEnumerator BlinkSkull_Routine()
	{
		Color startColor = deathIndicator.color;
		float blinkTime = 0f;

		while (true)
		{
			float blinkColorPercentage = blinkAlphaCurve.Evaluate(blinkTime / blinkLoopDuration);
			float baseColorPercentage = 1f - blinkColorPercentage;
			Color newColor = new Color
			{
				a = (blinkColor.a * baseColorPercentage) + (startColor.a * blinkColorPercentage),
				r = (blinkColor.r * baseColorPercentage) + (startColor.r * blinkColorPercentage),
				g = (blinkColor.g * baseColorPercentage) + (startColor.g * blinkColorPercentage),
				b = (blinkColor.b * baseColorPercentage) + (startColor.b * blinkColorPercentage),
			};

			deathIndicator.color = newColor;

			yield return null;

			blinkTime += Time.deltaTime;
			blinkTime %= blinkLoopDuration;
		}
	}
}
