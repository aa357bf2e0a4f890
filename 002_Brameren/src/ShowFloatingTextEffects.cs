/*
 * Shows floating text on the animated object for a set duration. The effect finishes when the text
 * reports its own destruction through the callback. Ending play early destroys the text instance
 * instead.
 */
using UnityEngine;

public class ShowFloatingTextEffects : BaseEffects
{
	[SerializeField]
	private string text;

	private FloatingText floatingTextInstance;

	[SerializeField]
	private float duration = 2f;

	protected override void Awake()
	{
		base.Awake();
		SettingsType = typeof(FloatingTextEffectsSettings);
	}

	protected override void PlayAnimationSub()
	{
		floatingTextInstance = FloatingText.Instantiate(OnFloatingTextDestroyed, text, duration);
		floatingTextInstance.transform.SetParent(animator.transform);
		floatingTextInstance.transform.localPosition = UnityEngine.Vector3.zero;
		// After being centred on the animator, the text is pulled 0.8 units back along its own
		// forward axis.
		floatingTextInstance.transform.position -= floatingTextInstance.transform.forward * 0.8f;
	}

	protected override void ParseSettingsSub(EffectsSettings uncastSettings)
	{
		FloatingTextEffectsSettings floatingTextEffectsSettings = uncastSettings as FloatingTextEffectsSettings;
		text = floatingTextEffectsSettings.text;
		duration = floatingTextEffectsSettings.duration;
	}

	protected override void EndPlayingAnimationSub()
	{
		Object.Destroy(floatingTextInstance.gameObject);
	}

	/// <summary>
	/// The callback passed to FloatingText.Instantiate. It is what ends the effect once the
	/// duration has run out.
	/// </summary>
	private void OnFloatingTextDestroyed()
	{
		FinalizeAnimation();
	}
}
