/*
 * Raises a player's maximum ammo and current ammo by the same amount through an Ability-priority
 * act. The act plays the skill, max-ammo, particle and reload animations, then marks the active
 * skill used in a callback.
 */
using System;

public class SaveableSixShooterAct : NewSaveableBoardAct
{
    public int ammoIncrease;

    public SaveableSixShooterAct(BoardObject boardObject, int ammoIncrease) : base(boardObject)
    {
        this.ammoIncrease = ammoIncrease;
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.Ability, false);
        // Both new values are computed from the values read at queue time, with the int sum
        // narrowed to short. For example, maxAmmo 6 and ammo 2 with ammoIncrease 2 give 8 and 4.
        new AdjustValueEffects(priorityBoardAct, playerObject.maxAmmo.CreateValueChangeObject((short)(playerObject.maxAmmo.GetValue() + this.ammoIncrease)));
        new AdjustValueEffects(priorityBoardAct, playerObject.ammo.CreateValueChangeObject((short)(playerObject.ammo.GetValue() + this.ammoIncrease)));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.AdjustMaxAmmo((int)playerObject, this.ammoIncrease, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility((int)playerObject, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle((int)playerObject, ParticleType.ActiveSkill, 2f, 0f, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Reload((int)playerObject, this.ammoIncrease, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));

        new CallbackEffects(priorityBoardAct, new Action<object[]>(SetActiveSkillUsed), new object[]
        {
            playerObject
        });
    }

    /// <summary>
    /// Called by the callback effect with the player as the only array element. The ammo changes
    /// are separate effects queued earlier in the same act.
    /// </summary>
    private void SetActiveSkillUsed(object[] extraData)
    {
        PlayerObject player = extraData[0] as PlayerObject;

        player.activeAbilityUsed = true;
        player.activeSkill.UnSelectActiveSkill();
    }
}
