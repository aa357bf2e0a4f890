/*
 * Counts down a powder keg and then fires its custom trigger. Each SuddenDeathSpecials phase
 * lowers timerRemaining and either updates the shown count or, at zero, adds a callback to the
 * act. That callback queues a CustomTrigger interaction of the target on itself when the act runs.
 * GetDangerousTiles reports the keg's tile and its neighbours only once a single phase is left.
 */
using System.Collections.Generic;

public class PowderKegExplodeTimerAilment : BaseAilment
{
	public short timer;
	public short timerRemaining;
	public PowderKegExplodeTimerAilment(MapData mapData, BoardObject target, short explodeTimer) : base(mapData, AilmentCategoryIdentifier.Buff, target)
	{
		timer = explodeTimer;
		timerRemaining = explodeTimer;
		QuickBoardAct act = new QuickBoardAct(target);
		// The count is shown as stored here, not one lower, so a timer of 3 first shows 3.
		new PlayAnimationEffects(act, EffectsEvent.CreateAilment(target, this, timerRemaining));
	}
	public PowderKegExplodeTimerAilment(MapData mapData, PowderKegExplodeTimerAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Buff, saveData)
	{
		timer = (saveData.timer);
		timerRemaining = (saveData.timerRemaining);
		EffectsEvent.CreateAilment(target, this, timerRemaining, true);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new PowderKegExplodeTimerAilmentSaveData(this);
	}
	public override List<Tile> GetDangerousTiles(PlayerObject playerObject)
	{
		// With two or more phases left no tile is flagged. At one, the base tiles, the keg's own
		// tile and all of its neighbours are returned.
		if (timerRemaining > 1)
			return new List<Tile>();
		List<Tile> dangerousTiles = base.GetDangerousTiles(playerObject);
		Tile bombTile = target.currentPosition.GetValue();
		dangerousTiles.Add(bombTile);
		dangerousTiles.AddRange(bombTile.neighboringTiles);
		return dangerousTiles;
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.SuddenDeathSpecials)
			return;
		PriorityBoardAct act = new PriorityBoardAct(target, priority, true);
		timerRemaining -= 1;
		if (timerRemaining == 0)
		{
			new CallbackEffects(act, OnCustomTriggerCallback);
		}
		else
		{
			new PlayAnimationEffects(act, EffectsEvent.UpdateAilment(target, this, timerRemaining));
		}
	}
	private void OnCustomTriggerCallback(object[] args)
	{
		SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(target, target, ActionSettingsIdentifier.CustomTrigger);
	}
}
