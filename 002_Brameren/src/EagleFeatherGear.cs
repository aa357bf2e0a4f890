/*
 * Passive eagle feather gear backed by a PassiveEagleFeather addition on the player, looked up by
 * gear index. Creating the gear adds nothing; AddGearAdditions attaches the addition and
 * RemoveGearAdditions detaches it, while loading only re-fetches it.
 */
using UnityEngine;

public class EagleFeatherGear : PassiveGear
{
    public PassiveEagleFeather addition;

    public EagleFeatherGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.EagleFeather)
    {

    }

    public EagleFeatherGear(MapData mapData, EagleFeatherGearSaveData saveData) : base(mapData, saveData)
    {
        // Null if the player holds no PassiveEagleFeather at this index.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveEagleFeather;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new EagleFeatherGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_EagleFeather(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        playerObject.RemoveAddition(addition);
    }
}

public class EagleFeatherGearSaveData : PassiveGearSaveData
{
    public EagleFeatherGearSaveData(EagleFeatherGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new EagleFeatherGear(mapData, this);
    }
}
