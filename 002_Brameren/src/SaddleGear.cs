/*
 * Passive saddle gear whose effect is a PassiveSaddle addition on the player at its gear index.
 * AddGearAdditions creates and remembers the addition, RemoveGearAdditions removes it, and a
 * loaded gear re-fetches it.
 */
using UnityEngine;

public class SaddleGear : PassiveGear
{
    public PassiveSaddle addition;

    public SaddleGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.Saddle)
    {
    }

    public SaddleGear(MapData mapData, SaddleGearSaveData saveData) : base(mapData, saveData)
    {
        // Null when the addition at this index is not a PassiveSaddle.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveSaddle;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new SaddleGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_Saddle(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        playerObject.RemoveAddition(addition);
    }
}

public class SaddleGearSaveData : PassiveGearSaveData
{
    public SaddleGearSaveData(SaddleGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new SaddleGear(mapData, this);
    }
}
