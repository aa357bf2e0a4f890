/// <summary>
/// Stops a board object from moving, but not from acting, for a number of AilmentsEarly phases.
/// ApplyAilment clears only canMove. Each AilmentsEarly phase lowers turnsSnaredRemaining and
/// removes the ailment at zero. Otherwise, on a new animation list, it updates the shown count and
/// replays the bound animation.
/// </summary>
public class SnaredAilment : BaseAilment
{
	public short turnsSnared;
	public short turnsSnaredRemaining;
	public SnaredAilment(MapData mapData, BoardObject target, short turnsSnared) : base(mapData, AilmentCategoryIdentifier.Snared, target)
	{
		this.turnsSnared = turnsSnared;
		turnsSnaredRemaining = turnsSnared;
		QuickBoardAct act = new QuickBoardAct(target, true);
		// The count is shown one lower than stored, which matches the value after the next
		// AilmentsEarly decrement: turnsSnared 2 shows 1, then 1, then the ailment is removed.
		new PlayAnimationEffects(act, EffectsEvent.CreateAilment(target, this, (short)(turnsSnaredRemaining - 1)));
		new PlayAnimationEffects(act, EffectsEvent.Bound(target));
	}
	public SnaredAilment(MapData mapData, SnareAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Snared, saveData)
	{
		turnsSnared = (saveData.turnsSnared);
		turnsSnaredRemaining = (saveData.turnsSnaredRemaining);
		EffectsEvent.CreateAilment(target, this, turnsSnaredRemaining, true);
	}
	public override void ApplyAilment()
	{
		target.canMove.QuickSetValue(false);
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.AilmentsEarly)
			return;
		PriorityBoardAct act = new PriorityBoardAct(target, Priority.AilmentsEarly, true);
		turnsSnaredRemaining -= 1;
		if (turnsSnaredRemaining == 0)
		{
			new AdjustValueEffects(act, remove.CreateValueChangeObject(true));
		}
		else
		{
			new PlayAnimationEffects(act, EffectsEvent.NewAnimationList(false));
			new PlayAnimationEffects(act, EffectsEvent.UpdateAilment(target, this, turnsSnaredRemaining));
			new PlayAnimationEffects(act, EffectsEvent.Bound(target));
		}
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new SnareAilmentSaveData(this);
	}
}
