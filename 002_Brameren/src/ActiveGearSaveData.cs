/*
 * Save record for active gear; it also copies the gear's action type.
 */
using UnityEngine;

public abstract class ActiveGearSaveData : BaseGearSaveData
{
    public ActionType actionType;

    public ActiveGearSaveData(ActiveGear gear) : base(gear)
    {
        actionType = gear.actionType;
    }
}
