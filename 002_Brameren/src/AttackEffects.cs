/*
 * Turns the animated object toward a target tile, then plays the first attack-style animation its
 * effect players have. After a set delay it spawns an optional particle effect. The tile comes
 * from the event's first parameter, and settings can replace the particle prefab and the delay.
 * Update counts the delay down. If no animation was found, the effect finalizes when the delay
 * runs out. Otherwise it ends through the base class: an effect player's "End" event or the
 * timeout.
 */
using System;
using UnityEngine;

public class AttackEffects : BaseEffects
{
	[SerializeField]
	private ParticleSystemGameObject particleSystemPrefab;

	[SerializeField]
	private float particleDelay;

	private float particleDelayRemaining;

	private bool animationPlayed;

	private Tile targetedTile;

	protected override void Awake()
	{
		base.Awake();
		// The base class rejects events with fewer data entries than this, so data[0] always
		// exists here.
		paramsRequired = 1;
		base.SettingsType = typeof(AttackEffectsSettings);
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		targetedTile = (animationData.data[0] as Tile);
		if (targetedTile == null)
		{
			return false;
		}
		return true;
	}

	protected override void ParseSettingsSub(EffectsSettings uncastSettings)
	{
		AttackEffectsSettings attackEffectsSettings = uncastSettings as AttackEffectsSettings;
		// A settings entry with no prefab keeps the one assigned in the inspector.
		if (attackEffectsSettings.particleSystemPrefab != null)
		{
			particleSystemPrefab = attackEffectsSettings.particleSystemPrefab;
		}
		particleDelay = attackEffectsSettings.particleDelay;
	}

	protected override void PlayAnimationSub()
	{
		particleDelayRemaining = particleDelay;
		VisualTile visualTile = VisualTile.GetVisualTile(targetedTile);
		Vector3 vector = visualTile.transform.position - animator.transform.position;
		// The vertical offset is dropped so the object only turns around its up axis and does not
		// tilt toward a higher or lower tile.
		vector.y = 0f;
		animator.transform.LookAt(animator.transform.position + vector);
		animationPlayed = true;
		// Animations are tried in this fixed order, and only the first one found is played.
		if (base.ContainsAnimation(AnimationEventType.ArmSwing))
		{
			PlayAnimatorAnimations(AnimationEventType.ArmSwing);
		}
		else if (base.ContainsAnimation(AnimationEventType.Attack))
		{
			PlayAnimatorAnimations(AnimationEventType.Attack);
		}
		else if (base.ContainsAnimation(AnimationEventType.Shoot))
		{
			PlayAnimatorAnimations(AnimationEventType.Shoot);
		}
		else if (base.ContainsAnimation(AnimationEventType.Punch))
		{
			PlayAnimatorAnimations(AnimationEventType.Punch);
		}
		else if (base.ContainsAnimation(AnimationEventType.SpawnTrap))
		{
			PlayAnimatorAnimations(AnimationEventType.SpawnTrap);
		}
		else
		{
			// With nothing played, UpdateAnimationSub has to finalize the effect once the particle
			// delay has elapsed.
			animationPlayed = false;
		}
	}

	protected override void UpdateAnimationSub()
	{
		// A negative remainder marks the delay as spent. For example, a delay of 0.5 with 0.2 s
		// frames goes 0.3, 0.1, -0.1, so the particle fires on the third frame and this branch is
		// skipped after that.
		if (!(particleDelayRemaining < 0f))
		{
			particleDelayRemaining -= Time.deltaTime;
			if (particleDelayRemaining <= 0f)
			{
				if (particleSystemPrefab != null)
				{
					// The particle is parented to this effect and reset to its local origin, so it
					// appears where the effect component sits.
					ParticleSystemGameObject particleSystemGameObject = UnityEngine.Object.Instantiate(particleSystemPrefab, base.transform);
					particleSystemGameObject.transform.localPosition = default(Vector3);
					particleSystemGameObject.particleSystemComponent.Play();
				}
				if (!animationPlayed)
				{
					FinalizeAnimation();
				}
			}
		}
	}
}
