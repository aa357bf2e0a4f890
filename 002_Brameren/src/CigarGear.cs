/*
 * Cigar gear registered as a shoot action whose behaviour is a CigarThrowAction bound to its gear
 * index. Both constructors build the action identically, so loading recreates it rather than
 * reading it from the save record.
 */
using UnityEngine;

public class CigarGear : ActiveGear
{
    public CigarGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.Cigar, ActionType.ShootAction)
    {
        // The base constructor runs first, so gearIndex is already set here.
        playerAction = new CigarThrowAction(mapData, playerObject, gearIndex);
    }

    public CigarGear(MapData mapData, CigarGearSaveData saveData) : base(mapData, saveData)
    {
        playerAction = new CigarThrowAction(mapData, playerObject, gearIndex);
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new CigarGearSaveData(this);
    }
}

public class CigarGearSaveData : ActiveGearSaveData
{
    public CigarGearSaveData(CigarGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new CigarGear(mapData, this);
    }
}
