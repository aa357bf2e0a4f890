/// <summary>
/// After an action, change back to targeting type
/// </summary>
public class ArcShotAilment : BaseAilment
{
    public short arcShots;
    /// <summary>
    /// Hides the base target field with a PlayerObject typed copy; both point at the same object.
    /// </summary>
    public PlayerObject target;

    public ArcShotAilment(MapData mapData, PlayerObject target, short arcShots)
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.arcShots = arcShots;
        this.target = target;

        // The handler stays subscribed until removal, where OnRemoveAilmentSub takes it off again.
        target.onActionDone += OnActionDone;
    }

    public ArcShotAilment(MapData mapData, ArcShotAilmentSaveData saveData)
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        arcShots = saveData.arcShots;
        target = mapData.GetPlayerObject(saveData.uniqueIdentifier);

        target.onActionDone += OnActionDone;
    }

    void OnActionDone(ActionType actionType, object[] args)
    {
        //check only when ShootAction
        if (actionType != ActionType.ShootAction) { return; }

        this.arcShots -= 1;

        // Zero or below removes, so a count that starts at zero or less still ends after the first
        // shot.
        if (this.arcShots <= 0)
        {
            QuickBoardAct boardAct = new QuickBoardAct((int)target);
            new AdjustValueEffects(boardAct, this.remove.CreateValueChangeObject(true));
        }
    }

    protected override void OnRemoveAilmentSub()
    {
        target.onActionDone -= OnActionDone;
    }

    public override void ApplyAilment()
    {
        // Called when values are recalculated, so the arc targeting holds only while the ailment
        // is present.
        target.targetingType.QuickSetValue(TargetingType.Arc);
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new ArcShotAilmentSaveData(this);
    }
}
