/// <summary>
/// Puts a board object to sleep. ApplyAilment clears canAct and canMove, and each AilmentsEarly
/// phase lowers the timer, then removes the ailment at zero or updates the shown count. A timer of
/// -1 is never lowered, so that sleep never ends through the countdown. playEffect limits the sleep
/// animation replayed in Special_HorseMounted to once between GhostSpawn phases.
/// </summary>
public class SleepAilment : BaseAilment 
{
	public BoardObject bleedingSource;
	public short sleepTimer;
	public short sleepTimerRemaining;
	/// <summary>
	/// Set true after the constructor's own sleep animation, so the next Special_HorseMounted phase
	/// skips it; GhostSpawn clears it. The save constructor leaves it false, so a loaded sleep
	/// plays once at the next Special_HorseMounted phase.
	/// </summary>
	private bool playEffect;
	public SleepAilment(MapData mapData, BoardObject target, short sleepTimer) : base(mapData, AilmentCategoryIdentifier.Disabled, target)
	{
		this.sleepTimer = sleepTimer;
		sleepTimerRemaining = sleepTimer;
		QuickBoardAct act = new QuickBoardAct(target, true);
		if(sleepTimerRemaining == -1)
			new PlayAnimationEffects(act, EffectsEvent.CreateAilment(target, this, sleepTimerRemaining));
		else
			new PlayAnimationEffects(act, EffectsEvent.CreateAilment(target, this, (short)(sleepTimerRemaining - 1)));
		new PlayAnimationEffects(act, EffectsEvent.Sleep(target));
		playEffect = true;
	}
	public SleepAilment(MapData mapData, SleepAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Disabled, saveData)
	{
		sleepTimer = (saveData.sleepTimer);
		sleepTimerRemaining = (saveData.sleepTimerRemaining);
		EffectsEvent.CreateAilment(target, this, sleepTimerRemaining, true);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new SleepAilmentSaveData(this);
	}
	public override void ApplyAilment()
	{
		target.canAct.QuickSetValue(false);
		target.canMove.QuickSetValue(false);
	}
	public override void PrePriority(Priority priority)
	{
		switch(priority)
		{
			case Priority.Special_HorseMounted:
				if (playEffect)
					break;
				PriorityBoardAct act = new PriorityBoardAct(target, priority);
				new PlayAnimationEffects(act, EffectsEvent.Sleep(target));
				playEffect = true;
				break;
			case Priority.AilmentsEarly:
				if (sleepTimerRemaining != -1)
					sleepTimerRemaining -= 1;
				PriorityBoardAct ailmentAct = new PriorityBoardAct(target, priority);
				if (sleepTimerRemaining == 0)
				{
					new AdjustValueEffects(ailmentAct, remove.CreateValueChangeObject(true));
				}
				else
				{
					new PlayAnimationEffects(ailmentAct, EffectsEvent.UpdateAilment(target, this, sleepTimerRemaining));
				}
				break;
			case Priority.GhostSpawn:
				playEffect = false;
				break;
		}
	}
}
