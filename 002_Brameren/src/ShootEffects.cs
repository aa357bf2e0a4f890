/*
 * Animates a shot at a list of tiles. During play the shooter turns to face the first target, and
 * the ammo change goes to its player's UI. If the shooter is a player, colored markers are also
 * placed on every target tile. Impact effects and sounds do not run at play time. They run when
 * the animator's effect players raise a "Shoot" event. PrepareAnimationSub subscribes to that
 * event, and FinalizeAnimationSub unsubscribes and destroys the markers. Skipping only reports the
 * ammo change.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;
using FENRIREX;
using UnityEngine;
using Object = UnityEngine.Object;

public class ShootEffects : BaseEffects
{
	[SerializeField]
	private TSEffectsGroup bulletImpactGroupPrefab;

	[SerializeField]
	private string soundEffectShoot;

	[SerializeField]
	private string soundEffectMissFire;

	[SerializeField]
	private float rotationOffset;

	[SerializeField]
	private ColoredTileMarker coloredTileMarkerPrefab;

	/// <summary>
	/// Set on each parse from the first data item and kept until the next parse.
	/// </summary>
	private List<Tile> targetedTiles;

	/// <summary>
	/// Markers created during play; they stay until FinalizeAnimationSub destroys them and clears
	/// the list.
	/// </summary>
	private List<ColoredTileMarker> coloredTileInstances;

	private int ammoDifference;

	protected override void Awake()
	{
		base.Awake();
		// Two data items are expected: a List<Tile> of targets and the ammo change.
		paramsRequired = 2;
		SettingsType = typeof(ShootEffectsSettings);
		coloredTileInstances = new List<ColoredTileMarker>();
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		targetedTiles = animationData.data[0] as List<Tile>;
		if (targetedTiles == null)
		{
			return false;
		}
		ammoDifference = Convert.ToInt32(animationData.data[1]);
		return true;
	}

	protected override void ParseSettingsSub(EffectsSettings uncastSettings)
	{
		ShootEffectsSettings shootEffectsSettings = uncastSettings as ShootEffectsSettings;
		// A null prefab in the settings leaves the serialized prefab in place, and the marker
		// prefab is handled the same way. The rotation and sound names, however, are always
		// overwritten.
		if (shootEffectsSettings.hitEffectGroupPrefab != null)
		{
			bulletImpactGroupPrefab = shootEffectsSettings.hitEffectGroupPrefab;
		}
		rotationOffset = shootEffectsSettings.rotationOffset;
		soundEffectShoot = shootEffectsSettings.soundEffectShoot;
		soundEffectMissFire = shootEffectsSettings.soundEffectMissFire;
		if (shootEffectsSettings.coloredTileMarkerPrefab != null)
		{
			coloredTileMarkerPrefab = shootEffectsSettings.coloredTileMarkerPrefab;
		}
	}

	protected override void PrepareAnimationSub()
	{
		if (animator.effectPlayers == null)
		{
			return;
		}
		VisualObjectEffectPlayer[] effectPlayers = animator.effectPlayers;
		for (int i = 0; i < effectPlayers.Length; i++)
		{
			// Each effect player gets its own subscription. The impact effects therefore follow
			// the timing of the animation clip's "Shoot" event, not the time of PlayAnimationSub.
			effectPlayers[i].SubscribeToEffectEvent("Shoot", new Action(OnPlayShootEffect));
		}
	}

	/// <summary>
	/// Spawns an impact effect group on every targeted tile and picks one sound for the whole shot.
	/// </summary>
	private void OnPlayShootEffect()
	{
		if (targetedTiles.Count == 0)
		{
			return;
		}
		bool anyHit = false;
		foreach (Tile targetedTile in targetedTiles)
		{
			VisualTile visualTile = VisualTile.GetVisualTile(targetedTile);
			CreateEffectGroupInstance(bulletImpactGroupPrefab, visualTile.transform);
			// A tile counts as hit when any visual object standing on it belongs to a player,
			// hazard or helper object.
			if (visualTile.standingVisualBoardObjects.AnySafe(i => i.GetBoardObject() is PlayerObject || i.GetBoardObject() is HazardObject || i.GetBoardObject() is HelperObject))
			{
				anyHit = true;
			}
		}
		// A single hit selects the shoot sound. With no hit, or with an empty shoot sound name,
		// the miss-fire sound plays if its name is set.
		if (anyHit && !string.IsNullOrEmpty(soundEffectShoot))
		{
			AudioController.Play(soundEffectShoot);
		}
		else if (!string.IsNullOrEmpty(soundEffectMissFire))
		{
			AudioController.Play(soundEffectMissFire);
		}
	}

	protected override void PlayAnimationSub()
	{
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		// Markers are only made for player shooters and only when a marker prefab exists. They are
		// placed at the centre of each tile and tinted for that player.
		if (playerObject != null && coloredTileMarkerPrefab != null)
		{
			foreach (Tile targetedTile in targetedTiles)
			{
				VisualTile visualTile = VisualTile.GetVisualTile(targetedTile);
				ColoredTileMarker tileMarker = Object.Instantiate<ColoredTileMarker>(coloredTileMarkerPrefab, visualTile.transform);
				tileMarker.transform.localPosition = UnityEngine.Vector3.zero;
				tileMarker.ColorToPlayer(playerObject);
				coloredTileInstances.Add(tileMarker);
			}
		}
		PlayAnimatorAnimations(AnimationEventType.Shoot);
		// With no targets there is nothing to face, and the Shoot handler returns early anyway. So
		// the ammo change is reported and the effect finishes right away.
		if (targetedTiles.Count == 0)
		{
			if (playerObject != null)
			{
				playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
			}
			FinalizeAnimation();
			return;
		}
		UnityEngine.Vector3 targetPosition = VisualTile.GetVisualTile(targetedTiles[0]).transform.position;
		UnityEngine.Vector3 animatorPosition = animator.transform.position;
		UnityEngine.Vector3 lookDirection = targetPosition - animatorPosition;
		// Flattening the direction limits the turn to the vertical axis, so a target at another
		// height does not tilt the shooter.
		lookDirection.y = 0f;
		animator.transform.LookAt(animator.transform.position + lookDirection);
		// Applied after LookAt, so the model ends up rotationOffset degrees about the vertical
		// axis away from facing the target.
		animator.transform.Rotate(0f, rotationOffset, 0f);
		if (playerObject != null)
		{
			playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
		}
	}

	protected override void FinalizeAnimationSub()
	{
		// Destroying the markers here removes them once the shot is over, whether it ended early
		// or after the animation.
		foreach (ColoredTileMarker coloredTileInstance in coloredTileInstances)
		{
			Object.Destroy(coloredTileInstance.gameObject);
		}
		coloredTileInstances.Clear();
		if (animator.effectPlayers == null)
		{
			return;
		}
		VisualObjectEffectPlayer[] effectPlayers = animator.effectPlayers;
		foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in effectPlayers)
		{
			// A new delegate for the same method and instance compares equal. This therefore
			// removes the handler that PrepareAnimationSub added.
			visualObjectEffectPlayer.UnsubscribeToEffectEvent("Shoot", new Action(OnPlayShootEffect));
		}
	}

	protected override void SkipAnimationSub()
	{
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		if (playerObject != null)
		{
			playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
		}
	}
}
