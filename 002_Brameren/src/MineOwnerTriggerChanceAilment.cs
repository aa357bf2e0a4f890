/// <summary>
/// Keeps a fresh random check value in triggerChance for a target and its source. The constructors
/// subscribe HandlePositionChange to the position of both objects, so a move by either one rerolls
/// the value through BPRandom.NextRandomCheck. OnRemoveAilmentSub detaches both handlers, so the
/// rerolling stops once the ailment is removed.
/// </summary>
public class MineOwnerTriggerChanceAilment : BaseAilment
{
	public BoardObject source;
	public byte triggerChance;
	public MineOwnerTriggerChanceAilment(MapData mapData, BoardObject target, BoardObject source) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.source = source;
		source.currentPosition.onValueChange += HandlePositionChange;
		target.currentPosition.onValueChange += HandlePositionChange;
		// Rolled once at creation; the save constructor restores the stored value instead of
		// rolling again.
		triggerChance = BPRandom.NextRandomCheck();
	}
	public MineOwnerTriggerChanceAilment(MapData mapData, MineOwnerTriggerChanceAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		source = mapData.GetBoardObject(saveData.sourceUniqueIdentifier);
		source.currentPosition.onValueChange += HandlePositionChange;
		target.currentPosition.onValueChange += HandlePositionChange;
		triggerChance = (saveData.triggerChance);
	}
	protected override void OnRemoveAilmentSub()
	{
		source.currentPosition.onValueChange -= HandlePositionChange;
		target.currentPosition.onValueChange -= HandlePositionChange;
	}
	public override void HandlePositionChange(Tile oldTile, Tile newTile, object extraData)
	{
		triggerChance = BPRandom.NextRandomCheck();
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new MineOwnerTriggerChanceAilmentSaveData(this);
	}
}
