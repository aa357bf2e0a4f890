/// <summary>
/// Lasts for a number of shots by a player. Both constructors subscribe OnActionDone to the
/// player's onActionDone event. Each ShootAction lowers shots, and once it reaches zero or below
/// the ailment queues its own removal, with OnRemoveAilmentSub detaching the handler. With shots 2,
/// the second shot removes it, and other action types leave the count alone.
/// </summary>
public class ShortFuseAilment : BaseAilment 
{
	public short shots;
	public PlayerObject target;
	public ShortFuseAilment(MapData mapData, PlayerObject target, short shots) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.shots = shots;
		this.target = target;
		target.onActionDone += OnActionDone;
	}
	public ShortFuseAilment(MapData mapData, ShortFuseAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		shots = (saveData.shots);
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
	public override AilmentSaveData CreateSaveData()
	{
		return new ShortFuseAilmentSaveData(this);
	}
}
