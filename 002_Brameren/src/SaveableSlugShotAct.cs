/*
 * Queues the slug-shot ability: skill animations at Ability priority, then a callback. The
 * callback flags the skill used, unselects it, and creates a SlugShotAilment carrying the stored
 * shot count and range. The player's tile at construction is kept as a location string and
 * returned as the act's primary target.
 */
using System;

public class SaveableSlugShotAct : NewSaveableBoardAct
{
    private string origin;
    public short shots;
    public short range;

    /// <summary>
    /// shots and range are public so they are kept with the act. origin is set only when the board
    /// object and its current tile both exist; otherwise it stays null.
    /// </summary>
    public SaveableSlugShotAct(BoardObject boardObject, short shots, short range) : base(boardObject)
    {
        this.shots = shots;
        this.range = range;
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
        // The ailment takes the shot count and range captured when the act was constructed, not
        // values read from the map.
        new SlugShotAilment(map, player, shots, range);
    }

    public override string GetActPrimaryTargetCoordinates()
    {
        return origin;
    }
}
