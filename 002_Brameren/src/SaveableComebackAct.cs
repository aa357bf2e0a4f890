/*
 * Active-skill act that grants the player a ComebackAilment lasting duration. CreateBoardActSub
 * queues the skill, trigger and particle animations under Ability priority and ends with a
 * callback. When the callback runs, SetActiveSkillUsed marks the ability used, unselects the skill
 * and creates the ailment with mapData.
 */
using System;
public class SaveableComebackAct : NewSaveableBoardAct {
    public SaveableComebackAct(BoardObject boardObject, short duration) : base(boardObject) {
        this.duration = duration;
        // A null boardObject, or an object without a tile, leaves origin null, which
        // GetActPrimaryTargetCoordinates then returns.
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
        // The ailment is constructed here from mapData, the player and the stored duration, and is
        // not kept by this act.
        new ComebackAilment(mapData, playerObject, this.duration);
    }
    public override string GetActPrimaryTargetCoordinates() {
        return this.origin;
    }
    private string origin;
    public short duration;
}
