/*
 * Passive smelling salts gear keeping a PassiveSmellingSalts addition on the player, indexed by
 * gear index. A new gear has no addition until AddGearAdditions is called; the load constructor
 * instead looks up the one already attached.
 */
using UnityEngine;

public class SmellingSaltsGear : PassiveGear
{
    public PassiveSmellingSalts addition;

    public SmellingSaltsGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.SmellingSalts)
    {
        
    }

    public SmellingSaltsGear(MapData mapData, SmellingSaltsGearSaveData saveData) : base(mapData, saveData)
    {
        // The as-cast gives null if the stored addition at gearIndex has a different type.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveSmellingSalts;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new SmellingSaltsGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_SmellingSalts(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        // Removes the addition recorded in the field.
        playerObject.RemoveAddition(addition);
    }
}

public class SmellingSaltsGearSaveData : PassiveGearSaveData
{
    public SmellingSaltsGearSaveData(SmellingSaltsGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new SmellingSaltsGear(mapData, this);
    }
}
