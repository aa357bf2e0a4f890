/// <summary>
/// Holds a trigger chance byte that is rerolled with BPRandom.NextRandomCheck on creation and
/// whenever the source or the target changes position. A loaded instance restores the saved chance
/// and resubscribes to both objects, and removal unsubscribes from both.
/// </summary>
public class TrapOwnerTriggerChanceAilment : BaseAilment
{
	public BoardObject source;

	public byte triggerChance;

	public TrapOwnerTriggerChanceAilment(MapData mapData, BoardObject target, BoardObject source) : base(mapData, AilmentCategoryIdentifier.CustomTrigger, target)
	{
		this.source = source;
		source.currentPosition.onValueChange += HandlePositionChange;
		target.currentPosition.onValueChange += HandlePositionChange;
		triggerChance = BPRandom.NextRandomCheck();
	}

	public TrapOwnerTriggerChanceAilment(MapData mapData, TrapOwnerTriggerChanceAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.CustomTrigger, saveData)
	{
		source = mapData.GetBoardObject(saveData.sourceUniqueIdentifier);
		source.currentPosition.onValueChange += HandlePositionChange;
		target.currentPosition.onValueChange += HandlePositionChange;
		triggerChance = saveData.triggerChance;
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
		return new TrapOwnerTriggerChanceAilmentSaveData(this);
	}
}
