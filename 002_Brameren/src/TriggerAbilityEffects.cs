/*
 * Tells the animated player's UI that an ability fired. SkillType.Active sends TriggerActive, and
 * any other skill type sends TriggerPassive. Board objects that are not players get nothing.
 * Playing sends the event and finalizes at once; skipping sends the same event without calling
 * FinalizeAnimation itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class TriggerAbilityEffects : BaseEffects
{
    private SkillType skillType;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 1;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        this.skillType = (SkillType)animationData.data[0];
        return true;
    }

    protected override void PlayAnimationSub()
    {
        PlayerObject playerObj = animator.GetBoardObject() as PlayerObject;
        if(playerObj != null)
        {
            // Only Active is checked, so every other SkillType value counts as passive.
            if(skillType == SkillType.Active)
            {
                playerObj.TriggerUIEvent(UIEventType.TriggerActive);
            }
            else
            {
                playerObj.TriggerUIEvent(UIEventType.TriggerPassive);
            }
        }
        FinalizeAnimation();
    }

    protected override void SkipAnimationSub()
    {
        PlayerObject playerObj = animator.GetBoardObject() as PlayerObject;
        if(playerObj != null)
        {
            if(skillType == SkillType.Active)
            {
                playerObj.TriggerUIEvent(UIEventType.TriggerActive);
            }
            else
            {
                playerObj.TriggerUIEvent(UIEventType.TriggerPassive);
            }
        }
    }
}
