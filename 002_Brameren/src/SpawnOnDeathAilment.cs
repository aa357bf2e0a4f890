/// <summary>
/// Spawns an object on a board object's tile when that object dies. Both constructors subscribe
/// OnDeadChanged to the target's dead value, and only a change to true calls SpawnObject.
/// SpawnObject builds an identifier from objectType, the target and typeIdentifier. It then creates
/// the object on the target's current tile and plays a special spawn for it.
/// </summary>
public class SpawnOnDeathAilment : BaseAilment
{
	public MapSpawnObjectType objectType;
	public short typeIdentifier;
	public SpawnOnDeathAilment(MapData mapData, BoardObject target, MapSpawnObjectType objectType, short typeIdentifier) : base(mapData, AilmentCategoryIdentifier.Minor, target)
	{
		this.objectType = objectType;
		this.typeIdentifier = typeIdentifier;
		target.dead.onValueChange += OnDeadChanged;
	}
	public SpawnOnDeathAilment(MapData mapData, SpawnOnDeathAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		objectType = (saveData.objectType);
		typeIdentifier = (saveData.typeIdentifier);
		target.dead.onValueChange += OnDeadChanged;
	}
	/// <summary>
	/// Virtual, so the delegate subscribed in the base constructors calls a subclass override
	/// instead of this body.
	/// </summary>
	public virtual void OnDeadChanged(bool oldValue, bool newValue, object extraData)
	{
		if (!newValue)
			return;
		SpawnObject();
	}
	protected void SpawnObject()
	{
		BoardObjectIdentifier identifier = new BoardObjectIdentifier(mapData, objectType, target, typeIdentifier);
		BoardObject boardObject = identifier.CreateBoardObject(target.currentPosition.GetValue());
		EffectsEvent.SpecialSpawn(boardObject, boardObject.currentPosition.GetValue(), true, true);
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new SpawnOnDeathAilmentSaveData(this);
	}
}

/// <summary>
/// Player variant that spawns on death only while the player's ammo is above zero; the dead-value
/// subscription comes from the base constructors.
/// </summary>
public class SpawnOnDeathAilmentAmmo : SpawnOnDeathAilment
{
	public PlayerObject target;
	public SpawnOnDeathAilmentAmmo(MapData mapData, PlayerObject target, MapSpawnObjectType objectType, short typeIdentifier) : base(mapData, target, objectType, typeIdentifier)
	{
		this.target = target;
	}
	public SpawnOnDeathAilmentAmmo(MapData mapData, SpawnOnDeathAilmentAmmoSaveData saveData) : base(mapData, saveData)
	{
		// The player is looked up by unique identifier and cast with as, after the base
		// constructor has already subscribed the handler.
		target = (mapData.GetBoardObject(saveData.uniqueIdentifier) as PlayerObject);
	}
	public override void OnDeadChanged(bool oldValue, bool newValue, object extraData)
	{
		if (!newValue)
			return;
		if (target.ammo.GetValue() > 0)
			SpawnObject();
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new SpawnOnDeathAilmentAmmoSaveData(this);
	}
}
