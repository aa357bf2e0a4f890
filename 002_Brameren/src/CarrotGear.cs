/*
 * Passive carrot gear that keeps a PassiveCarrot addition on the player under its gear index. New
 * gear leaves the field unset until AddGearAdditions creates the addition, and the save path
 * re-binds to the existing one.
 */
using UnityEngine;

public class CarrotGear : PassiveGear
{
    public PassiveCarrot addition;

    public CarrotGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.FreshCarrot)
    {
    }

    public CarrotGear(MapData mapData, CarrotGearSaveData saveData) : base(mapData, saveData)
    {
        // The as-cast yields null when the addition at this index has another type.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveCarrot;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new CarrotGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_Carrot(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        playerObject.RemoveAddition(addition);
    }
}

public class CarrotGearSaveData : PassiveGearSaveData
{
    public CarrotGearSaveData(CarrotGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new CarrotGear(mapData, this);
    }
}
