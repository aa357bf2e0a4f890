/// <summary>
/// Keeps its target from moving and removes itself once the target and a source object no longer
/// share a tile. A fresh ailment queues the create-ailment and bound animations. A loaded one
/// resolves its source by unique identifier and calls CreateAilment with true instead. Each
/// position change of the source compares the two tiles, and if they differ it queues the remove
/// value change. The bound animation is queued again at the AilmentsEarly priority, and removal
/// drops the subscription to the source.
/// </summary>
public class StuckAilment : BaseAilment
{
	public BoardObject source;

	public StuckAilment(MapData mapData, BoardObject target, BoardObject source) : base(mapData, AilmentCategoryIdentifier.Stuck, target)
	{
		this.source = source;
		source.currentPosition.onValueChange += HandlePositionChange;
		QuickBoardAct quickBoardAct = new QuickBoardAct((int)target, true);
		new PlayAnimationEffects(quickBoardAct, EffectsEvent.CreateAilment((int)target, this, -1, false));
		new PlayAnimationEffects(quickBoardAct, EffectsEvent.Bound((int)target, false));
	}

	public StuckAilment(MapData mapData, StuckAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Stuck, saveData)
	{
		source = mapData.GetBoardObject(saveData.sourceUniqueIdentifier);
		source.currentPosition.onValueChange += HandlePositionChange;
		EffectsEvent.CreateAilment((int)target, this, -1, true);
	}

	public override void ApplyAilment()
	{
		target.canMove.QuickSetValue(false);
	}

	protected override void OnRemoveAilmentSub()
	{
		source.currentPosition.onValueChange -= HandlePositionChange;
	}

	public override void HandlePositionChange(Tile oldTile, Tile newTile, object extraData)
	{
		if (target.currentPosition.GetValue() != source.currentPosition.GetValue())
		{
			QuickBoardAct quickBoardAct = new QuickBoardAct((int)target, true);
			new AdjustValueEffects(quickBoardAct, remove.CreateValueChangeObject(false));
		}
	}

	public override void PostPriority(Priority priority)
	{
		if (priority == Priority.AilmentsEarly)
		{
			new PlayAnimationEffects(new FinalizeBoardAct((int)target), EffectsEvent.Bound((int)target, false));
		}
	}

	public override AilmentSaveData CreateSaveData()
	{
		return new StuckAilmentSaveData(this);
	}
}
