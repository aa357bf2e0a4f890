/// <summary>
/// Gear that gives its owner an action while it is selected. Subclasses build playerAction after
/// the base constructor has set the gear index. Selection is never saved, so a loaded gear starts
/// unselected.
/// </summary>
public abstract class ActiveGear : BaseGear
{
    public PlayerAction playerAction;
    public ActionType actionType;
    public readonly EventVariable<ActiveGear, bool> selected;

    public ActiveGear(PlayerObject playerObject, GearIdentifier gearIdentifier, ActionType actionType) : base(playerObject, gearIdentifier)
    {
        this.actionType = actionType;
        selected = new EventVariable<ActiveGear, bool>(this, false);
    }

    public ActiveGear(MapData mapData, ActiveGearSaveData saveData) : base(mapData, saveData)
    {
        actionType = saveData.actionType;
        selected = new EventVariable<ActiveGear, bool>(this, false);
    }

    /// <summary>
    /// Active gear adds nothing to its owner; its action is all it gives.
    /// </summary>
    public override void AddGearAdditions()
    {
    }

    public override void RemoveGearAdditions()
    {
    }

    public override bool IsPassive()
    {
        return false;
    }
}
