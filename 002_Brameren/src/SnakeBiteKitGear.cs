/*
 * Passive snake bite kit gear backed by a PassiveSnakeBiteKit addition on the player under its
 * gear index. Adding and removing go through AddGearAdditions and RemoveGearAdditions; a loaded
 * gear only re-binds to the existing addition.
 */
using UnityEngine;

public class SnakeBiteKitGear : PassiveGear
{
    public PassiveSnakeBiteKit addition;

    public SnakeBiteKitGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.SnakeBiteKit)
    {
    }

    public SnakeBiteKitGear(MapData mapData, SnakeBiteKitGearSaveData saveData) : base(mapData, saveData)
    {
        // Null if no PassiveSnakeBiteKit is stored at this index.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveSnakeBiteKit;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new SnakeBiteKitGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_SnakeBiteKit(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        playerObject.RemoveAddition(addition);
    }
}

public class SnakeBiteKitGearSaveData : PassiveGearSaveData
{
    public SnakeBiteKitGearSaveData(SnakeBiteKitGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new SnakeBiteKitGear(mapData, this);
    }
}
