/*
 * Throws a spawned object along an arc from a named child transform of the animator to a target
 * tile. During play the thrower faces the tile, and if it is a player the affected tiles get
 * markers. When the animator raises a "Throw" event, the object is spawned at the hand, the ammo
 * change is reported, and per-frame updates move it. Arrival snaps the object or stops it short,
 * then finalizes and removes the markers. Skipping only spawns the object on the tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;
using Object = UnityEngine.Object;

public class ThrowEffects : BaseEffects
{
	[SerializeField]
	private float projectileSpeed;

	[SerializeField]
	private float slope;

	[SerializeField]
	private string thrownParentName;

	[SerializeField]
	private bool lookAtDirection;

	[SerializeField]
	private float distanceToIgnore;

	[SerializeField]
	private bool snapToTileOnEnd;

	[SerializeField]
	private Vector3 rotationPerSecond;

	[SerializeField]
	private ColoredTileMarker coloredTileMarkerPrefab;

	private List<ColoredTileMarker> coloredTileInstances;

	private Vector3 direction;

	private BoardObject spawnedObject;

	private Tile spawnedTile;

	private List<Tile> affectedTiles;

	private VisualTile visualTile;

	private float startingHeight;

	private int ammoDifference;

	/// <summary>
	/// Straight-line vertical gradient from launch point to target: height change per unit of
	/// horizontal distance.
	/// </summary>
	private float s;

	/// <summary>
	/// Weight of the parabolic part of the arc, chosen so the launch gradient equals slope.
	/// </summary>
	private float slopeFactor;

	private Vector3 startingPosition;

	private Transform thrownParent;

	/// <summary>
	/// Fraction of the horizontal distance covered so far, from 0 at launch to about 1 at the
	/// target.
	/// </summary>
	private float distanceFactor;

	private float startingDistance;

	private BaseVisualBoardObject thrownObject;

	private bool throwTriggered;

	protected override void Awake()
	{
		base.Awake();
		// The fourth data item, the ammo change, may be left out.
		paramsRequired = 3;
		skippable = false;
		SettingsType = typeof(ThrowEffectsSettings);
		coloredTileInstances = new List<ColoredTileMarker>();
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		// Looks up the launch point among the animator's child transforms by name. The parse fails
		// if none matches.
		thrownParent = animator.GetComponentsInChildren<Transform>().FindSafe(i => i.name == thrownParentName);
		if (thrownParent == null)
		{
			return false;
		}
		// The item must be a boxed int, which is converted to a BoardObject.
		spawnedObject = (BoardObject)(int)animationData.data[0];
		if (spawnedObject == null)
		{
			return false;
		}
		spawnedTile = animationData.data[1] as Tile;
		if (spawnedTile == null)
		{
			return false;
		}
		affectedTiles = animationData.data[2] as List<Tile>;
		// ElementAtOrDefault gives null when the fourth item is absent, and null becomes an ammo
		// change of 0.
		ammoDifference = (int)(animationData.data.ElementAtOrDefault(3) ?? 0);
		visualTile = VisualTile.GetVisualTile(spawnedTile);
		// Cleared so updates do nothing until this play's Throw event arrives.
		throwTriggered = false;
		return true;
	}

	protected override void ParseSettingsSub(EffectsSettings uncastSettings)
	{
		ThrowEffectsSettings throwEffectsSettings = uncastSettings as ThrowEffectsSettings;
		projectileSpeed = throwEffectsSettings.projectileSpeed;
		slope = throwEffectsSettings.slope;
		thrownParentName = throwEffectsSettings.thrownParentName;
		lookAtDirection = throwEffectsSettings.lookAtDirection;
		snapToTileOnEnd = throwEffectsSettings.snapToTileOnEnd;
		distanceToIgnore = throwEffectsSettings.distanceToIgnore;
		rotationPerSecond = throwEffectsSettings.rotationPerSecond;
	}

	protected override void PrepareAnimationSub()
	{
		if (animator.effectPlayers == null)
		{
			return;
		}
		VisualObjectEffectPlayer[] array = animator.effectPlayers;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].SubscribeToEffectEvent("Throw", new Action(OnPlayThrowEffect));
		}
	}

	protected override void PlayAnimationSub()
	{
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		// Markers are only created for player throwers, so a thrower that is not a player never
		// reads affectedTiles.
		if (playerObject != null)
		{
			foreach (Tile affectedTile in affectedTiles)
			{
				VisualTile visualTile = VisualTile.GetVisualTile(affectedTile);
				ColoredTileMarker tileMarker = Object.Instantiate<ColoredTileMarker>(coloredTileMarkerPrefab, visualTile.transform);
				tileMarker.transform.localPosition = UnityEngine.Vector3.zero;
				tileMarker.ColorToPlayer(playerObject);
				coloredTileInstances.Add(tileMarker);
			}
		}
		PlayAnimatorAnimations(AnimationEventType.Throw);
		// The field, not the loop's local of the same name, is the target tile.
		UnityEngine.Vector3 targetPosition = this.visualTile.transform.position;
		UnityEngine.Vector3 animatorPosition = animator.transform.position;
		UnityEngine.Vector3 lookDirection = targetPosition - animatorPosition;
		lookDirection.y = 0f;
		// Flattened so the thrower turns only about the vertical axis.
		lookDirection.Normalize();
		animator.transform.LookAt(animator.transform.position + lookDirection);
	}

	private void OnPlayThrowEffect()
	{
		// Handler for the animation's "Throw" event. It spawns the object, moves it to the launch
		// point, and sets up the arc from there.
		throwTriggered = true;
		distanceFactor = 0f;
		thrownObject = SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
		thrownObject.transform.position = thrownParent.transform.position;
		startingPosition = thrownObject.transform.position;
		UnityEngine.Vector3 targetPosition = visualTile.transform.position;
		UnityEngine.Vector3 thrownPosition = thrownObject.transform.position;
		UnityEngine.Vector3 toTarget = targetPosition - thrownPosition;
		direction = toTarget;
		direction.y = 0f;
		direction.Normalize();
		// Horizontal distance only. Height is handled separately by the arc formula.
		startingDistance = Mathf.Sqrt(toTarget.x * toTarget.x + toTarget.z * toTarget.z);
		// For example, a target 1 unit lower at 4 units away gives s = -0.25.
		s = toTarget.y / startingDistance;
		// The arc's starting gradient is slopeFactor + s, which equals slope.
		slopeFactor = slope - s;
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		if (playerObject != null)
		{
			playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
		}
		// Moves the object one step in the same frame so it doesn't sit at the hand for a frame.
		UpdateAnimationSub();
	}

	protected override void UpdateAnimationSub()
	{
		if (!throwTriggered)
		{
			return;
		}
		// Advances by speed over distance per second, so the flight takes startingDistance /
		// projectileSpeed seconds. For example, 4 units at speed 2 gives 0.5 per second and 2 s in
		// flight.
		distanceFactor += projectileSpeed / startingDistance * UnityEngine.Time.deltaTime;
		float travelledDistance = startingDistance * distanceFactor;
		UnityEngine.Vector3 currentPosition = thrownObject.transform.position;
		UnityEngine.Vector3 targetPosition = visualTile.transform.position;
		UnityEngine.Vector3 fromTarget = currentPosition - targetPosition;
		float remainingDistance = Mathf.Sqrt(fromTarget.x * fromTarget.x + fromTarget.y * fromTarget.y + fromTarget.z * fromTarget.z);
		// h(d) = (d − d²/D)·slopeFactor + d·s + start height. This equals the start height at d =
		// 0 and the target height at d = D. For example, D = 4, slope = 1 and a level target give
		// s = 0, so at d = 2 the object is 1 unit above its start.
		float height = (travelledDistance - Mathf.Pow(travelledDistance, 2f) / startingDistance) * slopeFactor + travelledDistance * s + startingPosition.y;
		UnityEngine.Vector3 nextPosition = startingPosition + direction * travelledDistance;
		nextPosition.y = height;
		// A point one more step ahead along the current motion, so the object faces its direction
		// of travel.
		UnityEngine.Vector3 lookTarget = nextPosition + (nextPosition - currentPosition);
		UnityEngine.Vector3 step = nextPosition - currentPosition;
		float stepDistance = Mathf.Sqrt(step.x * step.x + step.y * step.y + step.z * step.z);
		if (lookAtDirection)
		{
			thrownObject.transform.LookAt(lookTarget);
		}
		else
		{
			thrownObject.transform.Rotate(rotationPerSecond * UnityEngine.Time.deltaTime);
		}
		// Arrival is declared when the next step plus the ignore margin would reach or pass the
		// target. This is checked before moving so the object never overshoots.
		if (stepDistance + distanceToIgnore > remainingDistance)
		{
			if (snapToTileOnEnd)
			{
				VisualTile.SnapToTile(thrownObject, spawnedTile, false);
				UnityEngine.Vector3 flatDirection = fromTarget;
				flatDirection.y = 0f;
				// Faces along the last horizontal approach direction.
				thrownObject.transform.LookAt(thrownObject.transform.position + flatDirection);
			}
			else
			{
				UnityEngine.Vector3 normalized = fromTarget.normalized;
				// Stops distanceToIgnore short of the tile centre, on the side it came from.
				thrownObject.transform.position = visualTile.transform.position + normalized * distanceToIgnore;
			}
			FinalizeAnimation();
		}
		else
		{
			thrownObject.transform.position = nextPosition;
		}
	}

	protected override void FinalizeAnimationSub()
	{
		// Markers live from play until the object lands.
		foreach (ColoredTileMarker coloredTileInstance in coloredTileInstances)
		{
			Object.Destroy(coloredTileInstance.gameObject);
		}
		coloredTileInstances.Clear();
		if (animator.effectPlayers == null)
		{
			return;
		}
		VisualObjectEffectPlayer[] array = animator.effectPlayers;
		foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in array)
		{
			// Equal delegates for the same method and instance remove the earlier subscription.
			visualObjectEffectPlayer.UnsubscribeToEffectEvent("Throw", new Action(OnPlayThrowEffect));
		}
	}

	protected override void SkipAnimationSub()
	{
		SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
	}
}
