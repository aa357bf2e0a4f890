/// <summary>
/// Extends a player's range for a number of shots. ApplyAilment adds range to the current maxRange
/// value. The constructors subscribe OnActionDone to the player's onActionDone event, and each
/// ShootAction lowers shots. When shots reaches zero or below, the ailment queues its own removal,
/// after which OnRemoveAilmentSub detaches the handler.
/// </summary>
public class SlugShotAilment : BaseAilment
{
	public short shots;
	public short range;
	/// <summary>
	/// Player-typed reference, assigned in both constructors, through which onActionDone and
	/// maxRange are reached.
	/// </summary>
	public PlayerObject target;
	public SlugShotAilment(MapData mapData, PlayerObject target, short shots, short range) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.shots = shots;
		this.range = range;
		this.target = target;
		target.onActionDone += OnActionDone;
	}
	public SlugShotAilment(MapData mapData, SlugShotAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		shots = (saveData.shots);
		range = (saveData.range);
		target = (mapData.GetPlayerObject(saveData.uniqueIdentifier));
		target.onActionDone += OnActionDone;
	}
	private void OnActionDone(ActionType actionType, object[] args)
	{
		if (actionType != ActionType.ShootAction)
			return;
		shots -= 1;
		if (shots > 0)
			return;
		QuickBoardAct act = new QuickBoardAct(target, true);
		new AdjustValueEffects(act, remove.CreateValueChangeObject(true));
	}
	protected override void OnRemoveAilmentSub()
	{
		target.onActionDone -= OnActionDone;
	}
	public override void ApplyAilment()
	{
		target.maxRange.QuickSetValue((short)(target.maxRange.GetValue() + range));
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new SlugShotAilmentSaveData(this);
	}
}
