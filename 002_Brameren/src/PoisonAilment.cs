/// <summary>
/// Kills a board object after a set number of AilmentsEarly phases. Each such phase plays the
/// poison animation on a new animation list and lowers deathTimerRemaining. At zero it queues a
/// Death interaction between target and source, followed by a CustomTrigger from source to target.
/// Otherwise it updates the shown count. With deathTimer 2, creation shows 1, the first phase shows
/// 1 and the second queues the death.
/// </summary>
public class PoisonAilment : BaseAilment
{
	public BoardObject source;
	public short deathTimer;
	public short deathTimerRemaining;
	public PoisonAilment(MapData mapData, BoardObject target, BoardObject source, short deathTimer) : base(mapData, AilmentCategoryIdentifier.Damaging, target)
	{
		this.source = source;
		this.deathTimer = deathTimer;
		deathTimerRemaining = deathTimer;
		QuickBoardAct act = new QuickBoardAct(target, true);
		new PlayAnimationEffects(act, EffectsEvent.CreateAilment(target, this, (short)(deathTimerRemaining - 1)));
		new PlayAnimationEffects(act, EffectsEvent.Poison(target));
	}
	public PoisonAilment(MapData mapData, PoisonAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Damaging, saveData)
	{
		// The source is looked up by unique identifier, so it must already exist in mapData when
		// the save is loaded.
		source = (mapData.GetBoardObject(saveData.sourceUniqueIdentifier));
		deathTimer = (saveData.deathTimer);
		deathTimerRemaining = (saveData.deathTimerRemaining);
		EffectsEvent.CreateAilment(target, this, deathTimerRemaining, true);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new PoisonAilmentSaveData(this);
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.AilmentsEarly)
			return;
		PriorityBoardAct priorityAct = new PriorityBoardAct(target, Priority.AilmentsEarly, true);
		new PlayAnimationEffects(priorityAct, EffectsEvent.NewAnimationList(false));
		new PlayAnimationEffects(priorityAct, EffectsEvent.Poison(target));
		deathTimerRemaining -= 1;
		if (deathTimerRemaining == 0)
		{
			SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(target, source, ActionSettingsIdentifier.Death);
			SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(source, target, ActionSettingsIdentifier.CustomTrigger);
		}
		else
		{
			new PlayAnimationEffects(priorityAct, EffectsEvent.UpdateAilment(target, this, deathTimerRemaining));
		}
	}
}
