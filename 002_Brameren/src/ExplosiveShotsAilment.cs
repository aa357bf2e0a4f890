/// <summary>
/// NOT A BLEED, blunder action
/// After creating ammo, can shoot exploding shot
/// lowers means of projectiles until it reaches 0, when it disappears
/// </summary>
public class ExplosiveShotsAilment : BaseAilment
{
    public short shots;
    /// <summary>
    /// Hides the base target with a PlayerObject typed copy of the same object.
    /// </summary>
    public PlayerObject target;

    public ExplosiveShotsAilment(MapData mapData, PlayerObject target, short shots) 
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.shots = shots;
        this.target = target;

        target.onActionDone += OnActionDone;
    }

    public ExplosiveShotsAilment(MapData mapData, ExplosiveShotsAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        shots = saveData.shots;
        target = mapData.GetPlayerObject(saveData.uniqueIdentifier);

        target.onActionDone += OnActionDone;
    }

    void OnActionDone(ActionType actionType, object[] args)
    {
        //check only when ShootAction
        if (actionType != ActionType.ShootAction) { return; }

        this.shots -= 1;

        // Removed once the shots are spent; the handler is unsubscribed on removal.
        if (this.shots <= 0)
        {
            QuickBoardAct boardAct = new QuickBoardAct((int)target);
            new AdjustValueEffects(boardAct, this.remove.CreateValueChangeObject(true));
        }
    }

    protected override void OnRemoveAilmentSub()
    {
        target.onActionDone -= OnActionDone;
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new ExplosiveShotsAilmentSaveData(this);
    }
}
