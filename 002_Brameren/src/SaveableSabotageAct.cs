/*
 * Queues the sabotage ability as an Ability-priority act: a run of animation effects for the
 * active skill, followed by a callback. The callback marks the skill used and unselects it. It
 * then gives every other player on the map an ActiveSabotage interaction that points back at the
 * user.
 */
using System;

public class SaveableSabotageAct : NewSaveableBoardAct
{
    public SaveableSabotageAct(BoardObject boardObject) : base(boardObject)
    {
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.Ability, false);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility((int)playerObject, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle((int)playerObject, ParticleType.ActiveSkill, 2f, 0f, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        // The map and the player travel in the callback's object array, player first.
        // SetActiveSkillUsed reads them back by position, so the order here must match.
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.SetActiveSkillUsed), new object[]
        {
            playerObject,
            mapData
        });
    }

    private void SetActiveSkillUsed(object[] extraData)
    {
        PlayerObject playerObject = extraData[0] as PlayerObject;
        MapData mapData = extraData[1] as MapData;
        playerObject.activeAbilityUsed = true;
        playerObject.activeSkill.UnSelectActiveSkill();
        foreach (PlayerObject player in mapData.playerObjects)
        {
            // A reference comparison skips the acting player, so with four players on the map
            // three interactions are added.
            if ((object)playerObject == (object)player)
            {
                continue;
            }
            SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(player, playerObject, ActionSettingsIdentifier.ActiveSabotage);
        }
    }
}
