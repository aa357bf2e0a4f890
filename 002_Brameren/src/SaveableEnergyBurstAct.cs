/*
 * Active-skill act that gives the player an EnergyBurstAilment with a duration and a move speed.
 * Under Ability priority it queues the skill, trigger and particle animations and a closing
 * callback. When the callback runs, SetActiveSkillUsed marks the ability used, unselects the skill
 * and creates the ailment.
 */
using System;
public class SaveableEnergyBurstAct : NewSaveableBoardAct {
    public SaveableEnergyBurstAct(BoardObject boardObject, short duration, short movespeed) : base(boardObject) {
        this.duration = duration;
        this.movespeed = movespeed;
        // origin records the player's tile at build time and stays null when there is no object or
        // no tile.
        if (boardObject != null) {
            Tile value = boardObject.currentPosition.GetValue();
            if (value != null) {
                this.origin = value.TileLocationToString();
            }
        }
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.Ability, false);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility(playerObject, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle(playerObject, ParticleType.ActiveSkill, 2f, 0f, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.SetActiveSkillUsed), new object[] {
            mapData,
            playerObject
        });
    }
    private void SetActiveSkillUsed(object[] extraData) {
        MapData mapData = extraData[0] as MapData;
        PlayerObject playerObject = extraData[1] as PlayerObject;
        playerObject.activeAbilityUsed = true;
        playerObject.activeSkill.UnSelectActiveSkill();
        // duration and movespeed are passed as stored at construction, so both are fixed when the
        // act is recorded.
        new EnergyBurstAilment(mapData, playerObject, this.duration, this.movespeed);
    }
    public override string GetActPrimaryTargetCoordinates() {
        return this.origin;
    }
    public short duration;
    public short movespeed;
    private string origin;
}
