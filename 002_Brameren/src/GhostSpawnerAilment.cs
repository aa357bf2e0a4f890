public class GhostSpawnerAilment : BaseAilment
{
	public PlayerObject playerObject;
	public short timer;
	public short timerRemaining;
	/// <summary>
	/// Starts the countdown full; the save-data constructor restores both the full length and what
	/// is left of it.
	/// </summary>
	public GhostSpawnerAilment(MapData mapData, BoardObject target, PlayerObject playerObject, short timer) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.playerObject = playerObject;
		this.timer = timer;
		timerRemaining = timer;
	}
	public GhostSpawnerAilment(MapData mapData, GhostSpawnerAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		playerObject = (mapData.GetPlayerObject(saveData.playerObjectUniqueIdentifier));
		timer = (saveData.timer);
		timerRemaining = (saveData.timerRemaining);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new GhostSpawnerAilmentSaveData(this);
	}
}
