/// <summary>
/// Makes a player invisible after it stays on one tile. The countdown drops by one in each
/// AilmentsEarly phase where target.invisibleToUIDs is empty, and any position change resets it to
/// invisibleDurationTrigger. At zero it resets and creates an OutOfSightInvisibleAilment lasting
/// invisibleDuration.
/// </summary>
public class OutOfSightAilment : BaseAilment
{
	public PlayerObject playerTarget;
	public short invisibleDuration;
	public short invisibleDurationRemaining;
	public short invisibleDurationTrigger;
	public OutOfSightAilment(MapData mapData, PlayerObject PlayerTarget, short invisibleDurationTrigger, short invisibleDuration) : base(mapData, AilmentCategoryIdentifier.Minor, PlayerTarget)
	{
		playerTarget = (PlayerTarget);
		this.invisibleDurationTrigger = invisibleDurationTrigger;
		// The first countdown is one phase shorter than later ones. With trigger 3, a new ailment
		// fires after two quiet phases, but after a move it needs three.
		invisibleDurationRemaining = (short)(invisibleDurationTrigger - 1);
		this.invisibleDuration = invisibleDuration;
		PlayerTarget.currentPosition.onValueChange += HandlePositionChange;
	}
	public OutOfSightAilment(MapData mapData, OutOfSightAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		playerTarget = (mapData.GetPlayerObject(saveData.uniqueIdentifier));
		invisibleDuration = (saveData.invisibleDuration);
		invisibleDurationTrigger = (saveData.invisibleDurationTrigger);
		invisibleDurationRemaining = (saveData.invisibleDurationRemaining);
		target.currentPosition.onValueChange += HandlePositionChange;
	}
	protected override void OnRemoveAilmentSub()
	{
		target.currentPosition.onValueChange -= HandlePositionChange;
	}
	public override void HandlePositionChange(Tile oldTile, Tile newTile, object extraData)
	{
		invisibleDurationRemaining = invisibleDurationTrigger;
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new OutOfSightAilmentSaveData(this);
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.AilmentsEarly)
			return;
		// The countdown is paused while the target is already hidden from any player, so no second
		// invisibility is created during an active one.
		if (target.invisibleToUIDs.Count > 0)
			return;
		invisibleDurationRemaining -= 1;
		if (invisibleDurationRemaining == 0)
		{
			invisibleDurationRemaining = invisibleDurationTrigger;
			new OutOfSightInvisibleAilment(mapData, playerTarget, invisibleDuration);
		}
	}
}
