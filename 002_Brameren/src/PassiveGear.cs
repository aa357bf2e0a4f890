/*
 * Base for gear without a player action: IsPassive reports true, and the matching save base adds
 * nothing to BaseGearSaveData.
 */
using UnityEngine;

public abstract class PassiveGear : BaseGear
{
    protected ActionType actionType;

    public PassiveGear(PlayerObject playerObject, GearIdentifier gearIdentifier) : base(playerObject, gearIdentifier)
    {

    }

    public PassiveGear(MapData mapData, PassiveGearSaveData saveData) : base(mapData, saveData)
    {

    }

    public override bool IsPassive()
    {
        return true;
    }
}

public abstract class PassiveGearSaveData : BaseGearSaveData
{
    public PassiveGearSaveData(PassiveGear gear) : base(gear)
    {

    }
}
