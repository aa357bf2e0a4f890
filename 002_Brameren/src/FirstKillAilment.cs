//change starting movement value for a number of rounds
public class FirstKillAilment : BaseAilment
{
    public short duration;
    public short durationRemaining;
    /// <summary>
    /// Not taken from save data; both constructors read it from current settings, so values changed
    /// in settings apply after a load.
    /// </summary>
    public short movementPoints;
    public short horseMovementPoints;

    public FirstKillAilment(MapData mapData, BoardObject target, short duration) 
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.duration = duration;
        this.durationRemaining = duration;

        //for the settings that can change during gameplay
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FirstKillFirstKillMovement, out this.movementPoints);
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FirstKillFirstKillHorseMovement, out this.horseMovementPoints);
    }

    public FirstKillAilment(MapData mapData, FirstKillAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        duration = saveData.duration;
        durationRemaining = saveData.durationRemaining;

        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FirstKillFirstKillMovement, out this.movementPoints);
        DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FirstKillFirstKillHorseMovement, out this.horseMovementPoints);
    }

    public override void ApplyAilment()
    {
        // Mounted targets get the horse value. Both branches set movement rather than add to it,
        // replacing any value applied earlier.
        if (target.horseMounted.GetValue())
        {
            target.movement.QuickSetValue(this.horseMovementPoints);
        }
        else
        {
            target.movement.QuickSetValue(this.movementPoints);
        }
    }

    public override void PrePriority(Priority priority)
    {
        //only check during the late ailments priority
        if ((int)priority == (int)Priority.AilmentsLate)
        {
            PriorityBoardAct boardAct = new PriorityBoardAct((int)target, priority);

            this.durationRemaining -= 1;

            //done, remove
            if(this.durationRemaining == 0)
            {
                new AdjustValueEffects(boardAct, this.remove.CreateValueChangeObject(true));
            }
            else
            {
                new PlayAnimationEffects(boardAct, EffectsEvent.NewAnimationList(false));
                new PlayAnimationEffects(boardAct, EffectsEvent.UpdateAilment((int)target, this, this.durationRemaining, false));
            }
        }
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new FirstKillAilmentSaveData(this);
    }
}
