// made for witte data recoding
public class SaveableWittleAct : NewSaveableBoardAct
{
    /// <summary>
    /// Amount added to both max ammo and ammo; -1 is handled as its own case.
    /// </summary>
    public int ammoIncrease;
    public SaveableWittleAct(BoardObject boardObject, int ammoIncrease) : base(boardObject)
    {
        this.ammoIncrease = ammoIncrease;
    }

    /// <summary>
    /// Uses Ability priority, unlike the Move priority of the trapper and trigger acts.
    /// </summary>
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.Ability);
        // With -1, both values are set to -1 itself rather than lowered by one, and no ammo adjust
        // animations play.
        if(ammoIncrease == -1)
        {
            new AdjustValueEffects(priorityBoardAct, playerObject.maxAmmo.CreateValueChangeObject((short)(-1)));
            new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(-1)));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility(playerObject));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle(playerObject, ParticleType.ActiveSkill, 2f));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        }
        else
        {
            // For example, with max ammo 3, ammo 2 and an increase of 2, max ammo becomes 5 and
            // ammo becomes 4; both sums are cast to short.
            new AdjustValueEffects(priorityBoardAct, playerObject.maxAmmo.CreateValueChangeObject((short)(playerObject.maxAmmo.GetValue() + this.ammoIncrease)));
            new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + this.ammoIncrease)));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
            // The max ammo and ammo animations play between the skill animation and the trigger,
            // matching the two value changes.
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.AdjustMaxAmmo(playerObject, this.ammoIncrease));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.AdjustAmmo(playerObject, this.ammoIncrease));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility(playerObject));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle(playerObject, ParticleType.ActiveSkill, 2f));
            new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        }
        // Added in both branches, so the skill is always marked used and unselected when the
        // callback runs.
        new CallbackEffects(priorityBoardAct, SetActiveSkillUsed, playerObject);
    }

    /// <summary>
    /// The argument must be a PlayerObject; otherwise the as cast yields null and the next line
    /// throws.
    /// </summary>
    private void SetActiveSkillUsed(object[] extraData)
    {
        PlayerObject player = extraData[0] as PlayerObject;
        player.activeAbilityUsed = true;
        player.activeSkill.UnSelectActiveSkill();
    }
}
