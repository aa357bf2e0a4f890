/// <summary>
/// Stops a board object from acting or moving for a number of AilmentsEarly phases. ApplyAilment
/// clears canAct and canMove, and each Move phase replays the paralyze animation. Each
/// AilmentsEarly phase lowers the timer, then removes the ailment at zero or otherwise updates the
/// shown count. UpdateDuration can lengthen a paralysis that is already running.
/// </summary>
public class ParalyzeAilment : BaseAilment
{
	public short paralyzeTimer;
	public short paralyzeTimerRemaining;
	public ParalyzeAilment(MapData mapData, BoardObject target, short paralyzeTimer) : base(mapData, AilmentCategoryIdentifier.Immobilized, target)
	{
		this.paralyzeTimer = paralyzeTimer;
		paralyzeTimerRemaining = paralyzeTimer;
		QuickBoardAct act = new QuickBoardAct(target, true);
		// A timer of -1 is shown as is. Any other value is shown one lower, which matches what
		// AilmentsEarly displays after its next decrement: timer 3 shows 2, then 2, then 1, and
		// the ailment is removed in the third phase.
		if(paralyzeTimerRemaining == -1)
			new PlayAnimationEffects(act, EffectsEvent.CreateAilment(target, this, paralyzeTimerRemaining));
		else
			new PlayAnimationEffects(act, EffectsEvent.CreateAilment(target, this, (short)(paralyzeTimerRemaining - 1)));
		new PlayAnimationEffects(act, EffectsEvent.Paralyze(target));
	}
	/// <summary>
	/// Loaded under the Immobilized category, the same as a new instance.
	/// </summary>
	public ParalyzeAilment(MapData mapData, ParalyzeAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Immobilized, saveData)
	{
		paralyzeTimer = (saveData.paralyzeTimer);
		paralyzeTimerRemaining = (saveData.paralyzeTimerRemaining);
		EffectsEvent.CreateAilment(target, this, paralyzeTimerRemaining, true);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new ParalyzeAilmentSaveData(this);
	}
	public void UpdateDuration(short duration)
	{
		// Durations shorter than what remains are ignored, so a new paralysis never shortens one
		// in progress. With 2 remaining, a duration of 3 sets the counter to 3 and shows 2.
		if (duration < paralyzeTimerRemaining)
			return;
		paralyzeTimerRemaining = duration;
		QuickBoardAct act = new QuickBoardAct(target, true);
		new PlayAnimationEffects(act, EffectsEvent.UpdateAilment(target, this, (short)(paralyzeTimerRemaining - 1)));
	}
	public override void ApplyAilment()
	{
		target.canAct.QuickSetValue(false);
		target.canMove.QuickSetValue(false);
	}
	public override void PrePriority(Priority priority)
	{
		if (priority == Priority.Move)
		{
			PriorityBoardAct act = new PriorityBoardAct(target, priority);
			new PlayAnimationEffects(act, EffectsEvent.Paralyze(target));
		}
		if (priority == Priority.AilmentsEarly)
		{
			paralyzeTimerRemaining -= 1;
			PriorityBoardAct act = new PriorityBoardAct(target, priority);
			if (paralyzeTimerRemaining == 0)
			{
				new AdjustValueEffects(act, remove.CreateValueChangeObject(true));
			}
			else
			{
				new PlayAnimationEffects(act, EffectsEvent.UpdateAilment(target, this, paralyzeTimerRemaining));
				new PlayAnimationEffects(act, EffectsEvent.Paralyze(target));
			}
		}
	}
}
