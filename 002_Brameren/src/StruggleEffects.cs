/*
 * Shakes the animator around its starting position for struggleTime seconds, with a random
 * horizontal offset each frame. It plays a sound and, if requested, leaves a particle effect on
 * the current tile. The effect cannot be skipped. Finalizing puts the object back where it
 * started.
 */
using UnityEngine;

public class StruggleEffects : BaseEffects
{
	[SerializeField]
	private Vector3 frameOffset;

	[SerializeField]
	private float struggleTime;

	[SerializeField]
	private float heightOffset;

	[SerializeField]
	private ParticleSystemGameObject struggleParticlePrefab;

	[SerializeField]
	private string struggleSoundEffect;

	private float struggleTimeRemaining;

	private UnityEngine.Vector3 startingPosition;

	private BoardObject struggler;

	private bool showParticle;

	protected override void Awake()
	{
		base.Awake();
		// Not skippable, so the shake always runs to the end and FinalizeAnimationSub always
		// restores the position.
		skippable = false;
		paramsRequired = 2;
		SettingsType = typeof(StruggleEffectsSettings);
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		// The first item must be a boxed int, which is converted to a BoardObject. The second must
		// be a boxed bool saying whether to show particles.
		struggler = (BoardObject)(int)animationData.data[0];
		if (struggler == null)
		{
			return false;
		}
		showParticle = (bool)animationData.data[1];
		return true;
	}

	protected override void ParseSettingsSub(EffectsSettings uncastSettings)
	{
		StruggleEffectsSettings struggleEffectsSettings = uncastSettings as StruggleEffectsSettings;
		frameOffset = struggleEffectsSettings.frameOffset;
		struggleTime = struggleEffectsSettings.struggleTime;
	}

	protected override void PlayAnimationSub()
	{
		AudioController.Play(struggleSoundEffect);
		struggleTimeRemaining = struggleTime;
		// Captured before any shaking so every frame's offset is relative to the same point.
		startingPosition = animator.transform.position;
		if (!showParticle)
		{
			return;
		}
		// Spawned on the current tile and raised heightOffset above the animator.
		ParticleSystemGameObject particleObject = UnityEngine.Object.Instantiate<ParticleSystemGameObject>(struggleParticlePrefab, animator.CurrentVisualTile.transform);
		particleObject.transform.localPosition = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 position = particleObject.transform.position;
		position.y = animator.transform.position.y + heightOffset;
		particleObject.transform.position = position;
		// Once placed, the particles are unparented so they stay put while the animator shakes.
		particleObject.transform.parent = null;
		// Emission stops after struggleTime, and the object is destroyed after 7 seconds so the
		// remaining particles can fade.
		DisableEmitterTimer.InstantiateTimer(particleObject.particleSystemComponent, struggleTime);
		DestroyTimer.InstantiateTimer(particleObject.gameObject, 7f);
	}

	protected override void UpdateAnimationSub()
	{
		UnityEngine.Vector3 offset = UnityEngine.Vector3.zero;
		// Each frame picks a fresh random offset rather than adding to the last one, so the object
		// never drifts. For example, with frameOffset.x = 0.1 the x offset stays within ±0.1. The
		// y axis is never shaken.
		offset.x = UnityEngine.Random.Range(-1f, 1f) * frameOffset.x;
		offset.z = UnityEngine.Random.Range(-1f, 1f) * frameOffset.z;
		animator.transform.position = startingPosition + offset;
		struggleTimeRemaining -= UnityEngine.Time.deltaTime;
		if (struggleTimeRemaining <= 0f)
		{
			FinalizeAnimation();
		}
	}

	protected override void FinalizeAnimationSub()
	{
		// Needed because the last frame leaves a random offset in place.
		animator.transform.position = startingPosition;
	}
}
