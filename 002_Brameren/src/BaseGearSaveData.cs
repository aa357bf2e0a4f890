/// <summary>
/// Saved state of one gear, keyed to its owner by unique identifier. Loading constructs the gear
/// again, which adds it to its owner.
/// </summary>
public abstract class BaseGearSaveData
{
    public short playerObjectID;
    public GearIdentifier gearIdentifier;
    public int gearIndex;
    public int usesRemaining;
    public bool disabled;
    public bool additionsRemoved;

    public BaseGearSaveData(BaseGear gear)
    {
        playerObjectID = gear.playerObject.uniqueIdentifier;
        gearIdentifier = gear.gearIdentifier;
        gearIndex = gear.gearIndex;
        usesRemaining = gear.usesRemaining;
        disabled = gear.disabled;
        additionsRemoved = gear.additionsRemoved;
    }

    public abstract void LoadSaveData(MapData mapData);
}
