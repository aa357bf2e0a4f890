/*
 * Passive splint gear that keeps a PassiveSplint addition on the player at its gear index.
 * AddGearAdditions attaches and remembers the addition, RemoveGearAdditions detaches it, and
 * loading fetches the addition already present.
 */
using UnityEngine;

public class SplintGear : PassiveGear
{
    public PassiveSplint addition;

    public SplintGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.Splint)
    {
    }

    public SplintGear(MapData mapData, SplintGearSaveData saveData) : base(mapData, saveData)
    {
        // The as-cast leaves addition null if the stored addition is not a PassiveSplint.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveSplint;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new SplintGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_Splint(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        playerObject.RemoveAddition(addition);
    }
}

public class SplintGearSaveData : PassiveGearSaveData
{
    public SplintGearSaveData(SplintGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new SplintGear(mapData, this);
    }
}
