/// <summary>
/// Removes its target after a fixed number of AilmentsEarly phases. Each phase lowers
/// removeTimerRemaining by one, and when it reaches exactly zero a Remove extra interaction is
/// queued with the target as both actor and subject. With removeTimer 3 the removal is queued in
/// the third phase.
/// </summary>
public class LimitedLifetimeAilment : BaseAilment 
{
	public short removeTimer;
	public short removeTimerRemaining;
	public LimitedLifetimeAilment(MapData mapData, BoardObject target, short removeTimer) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.removeTimer = removeTimer;
		removeTimerRemaining = removeTimer;
	}
	public LimitedLifetimeAilment(MapData mapData, LimitedLifetimeAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		removeTimer = (saveData.removeTimer);
		removeTimerRemaining = (saveData.removeTimerRemaining);
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.AilmentsEarly)
			return;
		removeTimerRemaining -= 1;
		if (removeTimerRemaining == 0)
			SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(target, target, ActionSettingsIdentifier.Remove);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new LimitedLifetimeAilmentSaveData(this);
	}
}
