/// <summary>
/// Ailment snapshot that stores the spawn object type and its type identifier; LoadSaveData
/// rebuilds a SpawnOnDeathAilment from them.
/// </summary>
public class SpawnOnDeathAilmentSaveData : AilmentSaveData
{
    public MapSpawnObjectType objectType;

    public short typeIdentifier;

    public SpawnOnDeathAilmentSaveData(SpawnOnDeathAilment ailment) : base(ailment)
    {
        objectType = ailment.objectType;
        typeIdentifier = ailment.typeIdentifier;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new SpawnOnDeathAilment(mapData, this);
    }
}
