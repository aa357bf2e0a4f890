/*
 * Spawns a trap with a spawn animation and sends the ammo change to the player's UI. The trap
 * appears on the board when the animator raises a "SpawnTrap" event. If that event never fires,
 * finalizing spawns the trap instead. The spawned flag makes sure only one of these paths runs per
 * play. Skipping reports the ammo change and spawns directly.
 */
using System;

public class SpawnTrapEffects : BaseEffects
{
	private BoardObject spawnedObject;

	private Tile spawnedTile;

	private int ammoDifference;

	private bool spawned;

	protected override void Awake()
	{
		base.Awake();
		paramsRequired = 3;
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		// The item is unboxed as an int and then converted to a BoardObject. It must therefore be
		// a boxed int, or the unboxing throws.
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
		ammoDifference = Convert.ToInt32(animationData.data[2]);
		// Reset on every parse so a previous play's spawn doesn't stop this one.
		spawned = false;
		return true;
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
			array[i].SubscribeToEffectEvent("SpawnTrap", new Action(OnSpawnTrap));
		}
	}

	/// <summary>
	/// Handler for the animation's "SpawnTrap" event. Setting the flag stops FinalizeAnimationSub
	/// from spawning the same trap a second time.
	/// </summary>
	private void OnSpawnTrap()
	{
		SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
		spawned = true;
	}

	protected override void PlayAnimationSub()
	{
		PlayAnimatorAnimations(AnimationEventType.SpawnTrap);
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		if (playerObject != null)
		{
			playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
		}
	}

	protected override void FinalizeAnimationSub()
	{
		// Covers animations that end without raising the event, so the trap is still placed.
		if (!spawned)
		{
			SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
		}
		if (animator.effectPlayers == null)
		{
			return;
		}
		VisualObjectEffectPlayer[] array = animator.effectPlayers;
		foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in array)
		{
			visualObjectEffectPlayer.UnsubscribeToEffectEvent("SpawnTrap", new Action(OnSpawnTrap));
		}
	}

	protected override void SkipAnimationSub()
	{
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		if (playerObject != null)
		{
			playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
		}
		SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
	}
}
