/*
 * Meat slab gear registered as a shoot action with a MeatSlabThrowAction bound to its gear index.
 * The save record only stores base data and the action type; on load the throw action is
 * constructed afresh.
 */
using UnityEngine;

public class MeatSlabGear : ActiveGear
{
    public MeatSlabGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.MeatSlab, ActionType.ShootAction)
    {
        playerAction = new MeatSlabThrowAction(mapData, playerObject, gearIndex);
    }

    public MeatSlabGear(MapData mapData, MeatSlabGearSaveData saveData) : base(mapData, saveData)
    {
        // Same construction as for a new gear, using the restored gearIndex.
        playerAction = new MeatSlabThrowAction(mapData, playerObject, gearIndex);
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new MeatSlabGearSaveData(this);
    }
}

public class MeatSlabGearSaveData : ActiveGearSaveData
{
    public MeatSlabGearSaveData(MeatSlabGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new MeatSlabGear(mapData, this);
    }
}
