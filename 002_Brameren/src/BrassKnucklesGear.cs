/*
 * Passive gear whose effect sits in a PassiveBrassKnuckles addition on the player, tied to the
 * gear's index. A fresh gear gets its addition only when AddGearAdditions runs, while a loaded
 * gear finds the addition already on the player.
 */
using UnityEngine;

public class BrassKnucklesGear : PassiveGear
{
    public PassiveBrassKnuckles addition;

    public BrassKnucklesGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.BrassKnuckles)
    {
    }

    public BrassKnucklesGear(MapData mapData, BrassKnucklesGearSaveData saveData) : base(mapData, saveData)
    {
        // The as-cast leaves addition null if the addition stored at gearIndex is not a
        // PassiveBrassKnuckles.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveBrassKnuckles;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new BrassKnucklesGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_BrassKnuckles(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        // Removes whichever addition the field currently holds, whether it came from
        // AddGearAdditions or from the load lookup.
        playerObject.RemoveAddition(addition);
    }
}

public class BrassKnucklesGearSaveData : PassiveGearSaveData
{
    public BrassKnucklesGearSaveData(BrassKnucklesGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new BrassKnucklesGear(mapData, this);
    }
}
