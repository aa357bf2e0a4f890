/// <summary>
/// Has the same fields as its base class, but LoadSaveData rebuilds the ammo variant,
/// SpawnOnDeathAilmentAmmo.
/// </summary>
public class SpawnOnDeathAilmentAmmoSaveData : SpawnOnDeathAilmentSaveData
{
    public SpawnOnDeathAilmentAmmoSaveData(SpawnOnDeathAilment ailment) : base(ailment)
    {
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new SpawnOnDeathAilmentAmmo(mapData, this);
    }
}
