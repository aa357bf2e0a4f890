/*
 * Combines trap spawning and a jump into one effect. It reads four data items: an int for the
 * spawned object, the spawn tile, the landing tile, and the ammo used. From these it builds a
 * SpawnTrap event and a Jump event on the same animator and queues them in that order.
 */
using UnityEngine;

public class SpawnTrapJumpCompositeEffects : CompositeEffects
{
	[SerializeField]
	private SpawnTrapEffects spawnTrapEffects;

	[SerializeField]
	private JumpEffects jumpEffects;

	private int spawnedObject;

	private Tile spawnTile;

	private Tile moveTile;

	private int ammoUsed;

	protected override void Awake()
	{
		base.Awake();
		animations.Add(spawnTrapEffects);
		animations.Add(jumpEffects);
		paramsRequired = 4;
	}

	protected override bool TryParseAnimationDataSub(EffectsEventData animationData)
	{
		spawnedObject = (int)animationData.data[0];
		// Zero counts as no object. Items one and four are unboxed directly, so they must be boxed
		// ints.
		if (spawnedObject == 0)
		{
			return false;
		}
		spawnTile = animationData.data[1] as Tile;
		if (spawnTile == null)
		{
			return false;
		}
		moveTile = animationData.data[2] as Tile;
		if (moveTile == null)
		{
			return false;
		}
		ammoUsed = (int)animationData.data[3];
		EffectsEvent effectsEvent = EffectsEvent.SpawnTrap(eventData.animator, spawnedObject, spawnTile, ammoUsed, false);
		EffectsEvent effectsEvent2 = EffectsEvent.Jump(eventData.animator, moveTile, false);
		animationEvents.Add(effectsEvent);
		animationEvents.Add(effectsEvent2);
		return true;
	}
}
