/*
 * An ailment that fires once, the first time a custom-trigger interaction reaches it. It spawns
 * sleeping spores on the target's tile and on each neighbouring tile, then queues an agitate
 * animation and a new animation list. The triggered flag is saved and restored, so a loaded
 * ailment that has already fired stays spent.
 */
using System.Collections.Generic;
using UnityEngine;

public class SporesOnTriggerAilment : BaseAilment
{
	public bool triggered;

	public SporesOnTriggerAilment(MapData mapData, BoardObject target) : base(mapData, AilmentCategoryIdentifier.CustomTrigger, target)
	{
		triggered = false;
	}

	public SporesOnTriggerAilment(MapData mapData, SporesOnTriggerAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.CustomTrigger, saveData)
	{
		triggered = saveData.triggered;
	}

	public override AilmentSaveData CreateSaveData()
	{
		return new SporesOnTriggerAilmentSaveData(this);
	}

	public override void HandleInteraction(BoardObject interactor, CategoryType categoryType, List<InteractionData> interactionData)
	{
		// Interactions of any other category are ignored.
		if (categoryType != CategoryType.CustomTrigger)
		{
			return;
		}
		TriggerSpores(interactionData);
	}

	private void TriggerSpores(List<InteractionData> interactionData)
	{
		if (triggered)
		{
			return;
		}
		triggered = true;
		Tile targetTile = target.currentPosition.GetValue();
		// All spawns and animations share one QuickBoardAct keyed by the target's id.
		QuickBoardAct quickBoardAct = new QuickBoardAct((int)target, true);
		BoardObjectIdentifier sporesIdentifier = new BoardObjectIdentifier(base.mapData, ResolveIdentifier.SleepingSpores, target, string.Empty);
		new SpawnObjectEffects(quickBoardAct, sporesIdentifier, targetTile, new int[0]);
		// Each neighbouring tile gets its own identifier and spawn.
		foreach (Tile neighboringTile in targetTile.neighboringTiles)
		{
			BoardObjectIdentifier neighboringSporesIdentifier = new BoardObjectIdentifier(base.mapData, ResolveIdentifier.SleepingSpores, target, string.Empty);
			new SpawnObjectEffects(quickBoardAct, neighboringSporesIdentifier, neighboringTile, new int[0]);
		}
		new PlayAnimationEffects(quickBoardAct, EffectsEvent.Agitate((int)target, false));
		new PlayAnimationEffects(quickBoardAct, EffectsEvent.NewAnimationList(false));
	}
}
