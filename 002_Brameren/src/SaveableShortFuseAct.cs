/*
 * Turns a short-fuse ability into an Ability-priority act of skill animations that ends in a
 * callback. The callback marks the skill used and unselects it, then creates a ShortFuseAilment on
 * the player with the stored shot count. The origin tile is captured once at construction and
 * reported as the act's primary target.
 */
using System;

public class SaveableShortFuseAct : NewSaveableBoardAct
{
    private string origin;
    public short shots;

    /// <summary>
    /// origin stays null when there is no board object or it has no current tile, and
    /// GetActPrimaryTargetCoordinates then returns null.
    /// </summary>
    public SaveableShortFuseAct(BoardObject boardObject, short shots) : base(boardObject)
    {
        this.shots = shots;
        if (boardObject != null)
        {
            Tile tile = boardObject.currentPosition.GetValue();
            if (tile != null)
            {
                this.origin = tile.TileLocationToString();
            }
        }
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

        // Unlike the sabotage act, the map comes first here; SetActiveSkillUsed indexes the array
        // in that order.
        new CallbackEffects(priorityBoardAct, new Action<object[]>(SetActiveSkillUsed), new object[]
        {
            mapData,
            playerObject
        });
    }

    private void SetActiveSkillUsed(object[] extraData)
    {
        MapData map = extraData[0] as MapData;
        PlayerObject player = extraData[1] as PlayerObject;

        player.activeAbilityUsed = true;
        player.activeSkill.UnSelectActiveSkill();
        new ShortFuseAilment(map, player, shots);
    }

    public override string GetActPrimaryTargetCoordinates()
    {
        return origin;
    }
}
