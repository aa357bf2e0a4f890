/*
 * Machete gear registered as a shoot action that carries a MacheteAttackAction tied to its gear
 * index. A loaded gear rebuilds that action from mapData, playerObject and gearIndex exactly as a
 * new one does.
 */
using UnityEngine;

public class MacheteGear : ActiveGear
{
    public MacheteGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.Machete, ActionType.ShootAction)
    {
        playerAction = new MacheteAttackAction(mapData, playerObject, gearIndex);
    }

    public MacheteGear(MapData mapData, MacheteGearSaveData saveData) : base(mapData, saveData)
    {
        // gearIndex comes from the base constructor, which has already run.
        playerAction = new MacheteAttackAction(mapData, playerObject, gearIndex);
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new MacheteGearSaveData(this);
    }
}

public class MacheteGearSaveData : ActiveGearSaveData
{
    public MacheteGearSaveData(MacheteGear gear) : base(gear)
    {
        
    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new MacheteGear(mapData, this);
    }
}
