/// <summary>
/// Keeps a board object mounted on a horse and may throw it off. ApplyAilment writes the mounted
/// flag and the movement points. It also writes the relationship and the blocking and moveable
/// heights, which come from the action-results model for actionIdentifier. In each Move phase
/// PrePriority rolls buckChance unless the target carries a PassiveSaddle. On success it clears the
/// target's queued Move acts and builds one act that removes this ailment, moves the target to a
/// random free neighbour and spawns a wild horse on the tile it left.
/// </summary>
public class HorseMountedAilment : BaseAilment
{
	public short movementPoints;
	public byte buckChance;
	public ActionResultsIdentifier actionIdentifier;
	public HorseMountedAilment(MapData mapData, BoardObject target, short movementPoints, float buckChance, ActionResultsIdentifier actionIdentifier) : base(mapData, AilmentCategoryIdentifier.Mounted, target)
	{
		this.movementPoints = movementPoints;
		// The float chance is stored as a byte chance value, the form BPRandom.PassedRandomCheck
		// takes; save data already holds the byte.
		this.buckChance = MathUtils.FloatToByteChanceValue(buckChance);
		this.actionIdentifier = actionIdentifier;
	}
	public HorseMountedAilment(MapData mapData, HorseMountedAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Mounted, saveData)
	{
		movementPoints = (saveData.movementPoints);
		buckChance = (saveData.buckChance);
		actionIdentifier = (saveData.actionIdentifier);
	}
	public override void ApplyAilment()
	{
		target.horseMounted.QuickSetValue(true);
		target.movement.QuickSetValue(movementPoints);
		target.relationshipIdentifier.QuickSetValue(actionIdentifier);
		target.blockingHeight.QuickSetValue(DataManager.ActionResultsModel.GetBlockingHeight(actionIdentifier));
		target.moveableHeight.QuickSetValue(DataManager.ActionResultsModel.GetMoveableHeight(actionIdentifier));
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.Move)
			return;
		if (target.ContainsAddition<PassiveSaddle>(out PassiveSaddle saddle))
			return;
		if (!BPRandom.PassedRandomCheck(buckChance))
			return;
		Tile tile = target.currentPosition.GetValue();
		// The free-neighbour search uses the default moveable height rather than GetValue, and
		// when no neighbour is free the buck does not happen at all.
		if (!tile.TryGetRandomFreeNeighboringTile(target.moveableHeight.GetDefaultValue(), out Tile bestTile))
			return;
		// The target's already queued Move acts for this phase are dropped before the bucked move
		// to bestTile is added.
		SingleSceneSingleton<BoardManager>.Instance.priorityActManager.RemoveBoardActs(Priority.Move, target);
		PriorityBoardAct act = new PriorityBoardAct(target, priority);
		new AdjustValueEffects(act, remove.CreateValueChangeObject(true));
		new AdjustValueEffects(act, target.currentPosition.CreateValueChangeObject(bestTile));
		// The horse identifier is built first so that its reservedIdentifier can be shared by the
		// spawn effect and both horse animations.
		BoardObjectIdentifier horseIdentifier = new BoardObjectIdentifier(mapData, HelperIdentifier.WildHorse, "");
		new SpawnObjectEffects(act, horseIdentifier, tile);
		if (target is PlayerObject)
		{
			PlayerObject targetPlayerObject = target as PlayerObject;
			new PlayAnimationEffects(act, EffectsEvent.ShowBanner(BannerType.BuckedFromHorse, false, targetPlayerObject.playerData));
			new QuestEffects(act, targetPlayerObject, QuestEffects.QuestEvent.Bucked);
		}
		new PlayAnimationEffects(act, EffectsEvent.MountHorse(target, horseIdentifier.reservedIdentifier, false));
		new PlayAnimationEffects(act, EffectsEvent.SpecialSpawn(horseIdentifier.reservedIdentifier, tile, false, false));
		new PlayAnimationEffects(act, EffectsEvent.Move(target, bestTile));
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new HorseMountedAilmentSaveData(this);
	}
}
