/*
 * Snare trap gear registered as a move action, unlike the shoot-action gears, with a
 * SnareTrapMoveAction bound to its gear index. Loading recreates the move action from the restored
 * gear index rather than from saved action state.
 */
using UnityEngine;

public class SnareTrapGear : ActiveGear
{
    public SnareTrapGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.SnareTrap, ActionType.MoveAction)
    {
        playerAction = new SnareTrapMoveAction(mapData, playerObject, gearIndex);
    }

    public SnareTrapGear(MapData mapData, SnareTrapGearSaveData saveData) : base(mapData, saveData)
    {
        // gearIndex comes from the base constructor, which runs first.
        playerAction = new SnareTrapMoveAction(mapData, playerObject, gearIndex);
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new SnareTrapGearSaveData(this);
    }
}

public class SnareTrapGearSaveData : ActiveGearSaveData
{
    public SnareTrapGearSaveData(SnareTrapGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new SnareTrapGear(mapData, this);
    }
}
