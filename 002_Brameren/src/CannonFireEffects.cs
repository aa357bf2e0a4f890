/*
 * Fires a cannonball along an arc from a named child transform to a target tile, then spawns an
 * explosion on that tile. Parsing takes the tile from the first parameter and finds the muzzle
 * child by name. Play starts the Shoot animation, and the effect player's "Shoot" event launches
 * the ball. Update moves the ball each frame until the travelled fraction reaches 1, then
 * finalizes, which destroys the ball and spawns a timed explosion. Since skippable is false, the
 * landing or the base timeout ends the effect, not the "End" event.
 */
using System;
using LinqExtensions;
using UnityEngine;

public class CannonFireEffects : BaseEffects
{
	[SerializeField]
	private float projectileSpeed;

	[SerializeField]
	private float slope;

	[SerializeField]
	private string cannonballParentName;

	[SerializeField]
	private GameObject cannonballPrefab;

	[SerializeField]
	private GameObject explosionPrefab;

	private Vector3 direction;

	private BoardObject spawnedObject;

	private Tile aimedTile;

	private VisualTile visualTile;

	private float startingHeight;

	private string visualIdentifier;

	/// <summary>
	/// The height change per unit of horizontal distance from muzzle to tile, computed at launch.
	/// </summary>
	private float s;

	private float slopeFactor;

	private Vector3 startingPosition;

	private Transform cannonballParent;

	private float distanceFactor;

	private float startingDistance;

	private GameObject cannonballInstance;

	private bool shotsFired;

	protected override void Awake()
	{
		base.Awake();
		paramsRequired = 1;
		skippable = false;
		base.SettingsType = typeof(CannonFireEffectsSettings);
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		aimedTile = (animationData.data[0] as Tile);
		if (aimedTile == null)
		{
			return false;
		}
		// Searches every child transform by name. If none matches, the event is rejected.
		cannonballParent = animator.GetComponentsInChildren<Transform>().FindSafe((Transform i) => i.name == cannonballParentName);
		if (cannonballParent == null)
		{
			return false;
		}
		visualTile = VisualTile.GetVisualTile(aimedTile);
		return true;
	}

	protected override void PrepareAnimationSub()
	{
		shotsFired = false;
		if (animator.effectPlayers != null)
		{
			VisualObjectEffectPlayer[] effectPlayers = animator.effectPlayers;
			foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in effectPlayers)
			{
				visualObjectEffectPlayer.SubscribeToEffectEvent("Shoot", OnPlayShootEffect);
			}
		}
	}

	protected override void ParseSettingsSub(EffectsSettings uncastSettings)
	{
		CannonFireEffectsSettings cannonFireEffectsSettings = uncastSettings as CannonFireEffectsSettings;
		projectileSpeed = cannonFireEffectsSettings.projectileSpeed;
		slope = cannonFireEffectsSettings.slope;
		cannonballParentName = cannonFireEffectsSettings.cannonballParentName;
		if (cannonFireEffectsSettings.cannonballPrefab != null)
		{
			cannonballPrefab = cannonFireEffectsSettings.cannonballPrefab;
		}
		if (cannonFireEffectsSettings.explosionPrefab != null)
		{
			explosionPrefab = cannonFireEffectsSettings.explosionPrefab;
		}
	}

	protected override void PlayAnimationSub()
	{
		PlayAnimatorAnimations(AnimationEventType.Shoot);
	}

	private void OnPlayShootEffect()
	{
		distanceFactor = 0f;
		cannonballInstance = UnityEngine.Object.Instantiate(cannonballPrefab);
		cannonballInstance.transform.position = cannonballParent.transform.position;
		startingPosition = cannonballInstance.transform.position;
		Vector3 toTile = visualTile.transform.position - cannonballInstance.transform.position;
		direction = toTile;
		direction.y = 0f;
		direction.Normalize();
		// Horizontal distance only. For example, an offset of (3, -1, 4) gives 5, and s becomes
		// -0.2.
		startingDistance = Mathf.Sqrt(toTile.x * toTile.x + toTile.z * toTile.z);
		s = toTile.y / startingDistance;
		// The arc height is scaled by how far the set slope exceeds the straight-line slope. With
		// slope 1 and s -0.2 this gives 1.2.
		slopeFactor = slope - s;
		shotsFired = true;
	}

	protected override void UpdateAnimationSub()
	{
		if (shotsFired)
		{
			// The fraction grows by projectileSpeed * 4 horizontal units per second. With speed 2
			// and distance 5 that is 1.6 per second, so a flight of about 0.625 s.
			distanceFactor += projectileSpeed * 4f / startingDistance * Time.deltaTime;
			float travelledDistance = startingDistance * distanceFactor;
			// Tracing the example midway: fraction 0.5 gives 2.5 travelled, a parabola term of
			// 1.25, times 1.2 = 1.5, plus 2.5 * -0.2 = -0.5, so the ball is 1.0 above the muzzle.
			if (distanceFactor < 1f)
			{
				// The parabola term travelledDistance - travelledDistance²/d is zero at both ends, so
				// the ball starts at the muzzle and lands at the tile height.
				float y = (travelledDistance - Mathf.Pow(travelledDistance, 2f) / startingDistance) * slopeFactor + travelledDistance * s + startingPosition.y;
				// Horizontal movement is linear along the flattened direction; only y follows the
				// arc.
				Vector3 position = startingPosition + direction * (startingDistance * distanceFactor);
				position.y = y;
				cannonballInstance.transform.position = position;
			}
			else
			{
				// Once the fraction reaches 1 the ball is not moved again, and finalizing removes
				// it.
				FinalizeAnimation();
			}
		}
	}

	protected override void FinalizeAnimationSub()
	{
		UnityEngine.Object.Destroy(cannonballInstance);
		// The explosion is spawned on the aimed tile on every finalize, including a timeout, and
		// is removed after 2 seconds.
		GameObject explosion = UnityEngine.Object.Instantiate(explosionPrefab);
		VisualTile.SnapToTile(explosion.gameObject, aimedTile, 0f);
		DestroyTimer.InstantiateTimer(explosion, null, 2f);
	}

	private void OnFloatingTextDestroyed()
	{
		FinalizeAnimation();
	}
}
