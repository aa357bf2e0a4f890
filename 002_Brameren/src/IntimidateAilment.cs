/*
 * Lets a board object frighten objects near it that have little room to move. In each Ability
 * phase it walks every tile within intimidateRange except its own tile. For each tile that holds
 * objects and has at most two free neighbours at the height of its tallest object, it rolls
 * intimidateChance on its own. On success it spawns an Intimidate resolve object on that tile,
 * tied to the target.
 */
using System.Collections.Generic;

public class IntimidateAilment : BaseAilment 
{
	public byte intimidateChance;
	public short intimidateRange;
	public IntimidateAilment(MapData mapData, BoardObject target, float intimidateChance, short intimidateRange) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.intimidateChance = MathUtils.FloatToByteChanceValue(intimidateChance);
		this.intimidateRange = intimidateRange;
	}
	public IntimidateAilment(MapData mapData, IntimidateAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		intimidateChance = (saveData.intimidateChance);
		intimidateRange = (saveData.intimidateRange);
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.Ability)
			return;
		Tile targetPosition = target.currentPosition.GetValue();
		List<Tile> radiusHex = targetPosition.GetTilesInRadius(intimidateRange, false);
		radiusHex.Remove(targetPosition);
		PriorityBoardAct act = new PriorityBoardAct(target, priority, true);
		foreach (Tile hex in radiusHex)
		{
			// Stays -1 when no object on the tile has a moveable height above -1, which skips the
			// tile. For objects at heights 0 and 2 it ends at 2, and free neighbours are then
			// counted at height 2.
			int largestObjectHeightLevel = -1;
			foreach (BoardObject boardObject in hex.boardObjects)
			{
				if (largestObjectHeightLevel < boardObject.moveableHeight.GetValue())
					largestObjectHeightLevel = boardObject.moveableHeight.GetValue();
			}
			if (largestObjectHeightLevel == -1)
				continue;
			int freeNeighborCount = hex.FreeNeighboringTiles(largestObjectHeightLevel);
			if (freeNeighborCount > 2)
				continue;
			if (BPRandom.PassedRandomCheck(intimidateChance))
			{
				BoardObjectIdentifier fearIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Intimidate, target);
				new SpawnObjectEffects(act, fearIdentifier, hex, new int[]{ target });
			}
		}
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new IntimidateAilmentSaveData(this);
	}
}
