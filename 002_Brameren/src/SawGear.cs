/*
 * Saw gear registered as a shoot action whose behaviour is a SawAttackAction bound to its gear
 * index. Loading builds the same action again from the restored gear rather than from saved action
 * state.
 */
using UnityEngine;

public class SawGear : ActiveGear
{
    public SawGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.Saw, ActionType.ShootAction)
    {
        playerAction = new SawAttackAction(mapData, playerObject, gearIndex);
    }

    public SawGear(MapData mapData, SawGearSaveData saveData) : base(mapData, saveData)
    {
        // gearIndex is set by the base constructor before this body runs.
        playerAction = new SawAttackAction(mapData, playerObject, gearIndex);
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new SawGearSaveData(this);
    }
}

public class SawGearSaveData : ActiveGearSaveData
{
    public SawGearSaveData(SawGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new SawGear(mapData, this);
    }
}
