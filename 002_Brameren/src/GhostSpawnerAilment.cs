/*
 * Turns a board object into a delayed ghost spawn for a player. PrePriority lowers timerRemaining
 * once per GhostSpawn phase and, at exactly zero, hands OnGhostSpawnCallback to a priority act, so
 * the spawn runs when that act resolves. The callback queues removal of the target. It creates a
 * Ghost-class PlayerObject on the target's tile only when every selected class of the player is
 * dead.
 */
using LinqExtensions;

public class GhostSpawnerAilment : BaseAilment
{
	public PlayerObject playerObject;
	public short timer;
	public short timerRemaining;
	public GhostSpawnerAilment(MapData mapData, BoardObject target, PlayerObject playerObject, short timer) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.playerObject = playerObject;
		this.timer = timer;
		// Both counters start equal, and only timerRemaining changes; the save constructor
		// restores the two separately.
		timerRemaining = timer;
	}
	public GhostSpawnerAilment(MapData mapData, GhostSpawnerAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		playerObject = (mapData.GetPlayerObject(saveData.playerObjectUniqueIdentifier));
		timer = (saveData.timer);
		timerRemaining = (saveData.timerRemaining);
	}
	/// <summary>
	/// Counts down in the ghost-spawn phase. At zero the spawner goes and, when the player has no
	/// class left alive, the dead piece rises on its tile as the player's ghost.
	/// </summary>
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.GhostSpawn)
			return;
		timerRemaining -= 1;
		if (timerRemaining != 0)
			return;
		PriorityBoardAct act = new PriorityBoardAct(target, priority);
		new CallbackEffects(act, OnGhostSpawnCallback);
	}
	private void OnGhostSpawnCallback(object[] args)
	{
		// The tile is read before the Remove interaction is queued and is then reused as the
		// ghost's spawn tile.
		Tile tile = target.currentPosition.GetValue();
		SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(target, target, ActionSettingsIdentifier.Remove);
		// One living selected class is enough to skip the ghost, but the target has already been
		// queued for removal either way.
		if (playerObject.playerData.selectedClasses.AnySafe(i => !i.dead))
			return;
		PlayerObject ghost = new PlayerObject(mapData, playerObject.playerData, new ClassData { playerClass = PlayerClassIdentifier.Ghost }, tile);
		ghost.visualIdentifier = playerObject.visualGhostIdentifier;
		EffectsEvent.NewAnimationList(true);
		EffectsEvent.SpecialSpawn((int)ghost, tile, true, true);
		EffectsEvent.BindPlayerToHud(ghost, true);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new GhostSpawnerAilmentSaveData(this);
	}
}
