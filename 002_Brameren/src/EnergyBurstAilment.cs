/// <summary>
/// Increased movement points
/// Pool clear affects it
/// Can recycle duration and movement
/// Fortune teller skill
/// </summary>
public class EnergyBurstAilment : BaseAilment
{
    public short duration;
    /// <summary>
    /// Added on top of the target's current movement by ApplyAilment, not set as a fixed value.
    /// </summary>
    public short movement;
    public EnergyBurstAilment(MapData mapData, PlayerObject target, short duration, short movement) 
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.duration = duration;
        this.movement = movement;
    }

    public EnergyBurstAilment(MapData mapData, EnergyBurstAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        this.duration = saveData.duration;
        this.movement = saveData.movement;
    }

    public override void ApplyAilment()
    {
        // Adds to whatever movement value is present when this runs. Example: movement 3 with a
        // bonus of 2 gives 5.
        target.movement.QuickSetValue((short)(target.movement.GetValue() + movement));
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.AilmentsEarly) return;

        this.duration -= 1;
        // Equality check: duration 2 is removed on the second AilmentsEarly tick, while a starting
        // duration of 0 or less goes negative and never matches.
        if (this.duration == 0)
        {
            //remove ailment
            QuickBoardAct boardAct = new QuickBoardAct((int)target);
            new AdjustValueEffects(boardAct, this.remove.CreateValueChangeObject(true));
        }
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new EnergyBurstAilmentSaveData(this);
    }
}
