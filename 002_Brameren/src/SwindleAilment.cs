/*
 * At the Ability priority, rolls once for each tile next to the target that holds a player, and
 * spawns a Swindle object there on success, passing the target's id. The chance is stored as a
 * byte, converted from a float on creation and taken as is from save data.
 */
using System.Collections.Generic;
using LinqExtensions;

public class SwindleAilment : BaseAilment
{
	public byte swindleChance;

	public SwindleAilment(MapData mapData, BoardObject target, float swindleChance) : base(mapData, AilmentCategoryIdentifier.CustomTrigger, target)
	{
		this.swindleChance = MathUtils.FloatToByteChanceValue(swindleChance);
	}

	public SwindleAilment(MapData mapData, SwindleAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.CustomTrigger, saveData)
	{
		swindleChance = saveData.swindleChance;
	}

	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.Ability)
		{
			return;
		}
		Tile value = target.currentPosition.GetValue();
		// The radius result includes the target's own tile, which is removed next so only
		// neighbours are considered.
		List<Tile> tilesInRadius = value.GetTilesInRadius(1, false);
		tilesInRadius.Remove(value);
		PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)target, priority, true);
		foreach (Tile item in tilesInRadius)
		{
			// The random check runs only when a player is present, so tiles without a player use
			// up no roll.
			if (item.boardObjects.AnySafe((BoardObject i) => i is PlayerObject) && BPRandom.PassedRandomCheck(swindleChance))
			{
				BoardObjectIdentifier obj = new BoardObjectIdentifier(base.mapData, ResolveIdentifier.Swindle, target, string.Empty);
				new SpawnObjectEffects(priorityBoardAct, obj, item, new int[] { (int)target });
			}
		}
	}

	public override AilmentSaveData CreateSaveData()
	{
		return new SwindleAilmentSaveData(this);
	}
}
