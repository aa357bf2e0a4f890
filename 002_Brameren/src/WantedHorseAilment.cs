/// <summary>
/// An upgrade ailment that, when applied, mounts its target on a horse and sets its movement points
/// and relationship identifier. It then takes the blocking and moveable heights for that identifier
/// from the action-results model. Both values come from the constructor or from save data, so a
/// loaded ailment applies the same stats.
/// </summary>
public class WantedHorseAilment : BaseAilment
{
	public short movementPoints;

	public ActionResultsIdentifier actionIdentifier;

	public WantedHorseAilment(MapData mapData, BoardObject target, short movementPoints, ActionResultsIdentifier actionIdentifier) : base(mapData, AilmentCategoryIdentifier.Upgrade, target)
	{
		this.movementPoints = movementPoints;
		this.actionIdentifier = actionIdentifier;
	}

	public WantedHorseAilment(MapData mapData, WantedHorseAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Upgrade, saveData)
	{
		movementPoints = saveData.movementPoints;
		actionIdentifier = saveData.actionIdentifier;
	}

	public override void ApplyAilment()
	{
		target.horseMounted.QuickSetValue(true);
		target.movement.QuickSetValue(movementPoints);
		target.relationshipIdentifier.QuickSetValue(actionIdentifier);
		target.blockingHeight.QuickSetValue(DataManager.ActionResultsModel.GetBlockingHeight(actionIdentifier));
		target.moveableHeight.QuickSetValue(DataManager.ActionResultsModel.GetMoveableHeight(actionIdentifier));
	}

	public override AilmentSaveData CreateSaveData()
	{
		return new WantedHorseAilmentSaveData(this);
	}
}
