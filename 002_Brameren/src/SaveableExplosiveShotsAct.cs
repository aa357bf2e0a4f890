/// <summary>
/// Builds the board act for an active skill that grants explosive shots. The ability-priority act
/// plays the skill animations, then a final callback marks the active ability used, unselects the
/// skill and creates an ExplosiveShotsAilment with the stored shot count, which
/// SaveableOutlawShootAct later checks to add fire to its shots.
/// </summary>
public class SaveableExplosiveShotsAct : NewSaveableBoardAct {
    /// <summary>
    /// Tile string of the actor at construction. It is left null if the actor or its position is
    /// null, and GetActPrimaryTargetCoordinates returns it unchanged.
    /// </summary>
    string origin;
    public short shots;

    public SaveableExplosiveShotsAct(BoardObject boardObject, short shots) : base(boardObject) {
        this.shots = shots;
        if (boardObject != null) {
            Tile position = boardObject.currentPosition.GetValue();
            if (position != null) {
                origin = position.TileLocationToString();
            }
        }
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;

        PriorityBoardAct act = new PriorityBoardAct(playerObject, Priority.Ability);
        new PlayAnimationEffects(act, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(act, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill));
        new PlayAnimationEffects(act, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(act, EffectsEvent.TriggerActiveAbility(playerObject));
        new PlayAnimationEffects(act, EffectsEvent.Particle(playerObject, ParticleType.ActiveSkill));
        new PlayAnimationEffects(act, EffectsEvent.NewAnimationList(false));

        // The ability is flagged used only when this callback runs, after the animation effects
        // created above, not when the act is built.
        new CallbackEffects(act, SetActiveSkillUsed, mapData, playerObject);
    }

    void SetActiveSkillUsed(object[] extraData) {
        MapData mapData = extraData[0] as MapData;
        PlayerObject playerObject = extraData[1] as PlayerObject;

        playerObject.activeAbilityUsed = true;
        playerObject.activeSkill.UnSelectActiveSkill();
        new ExplosiveShotsAilment(mapData, playerObject, shots);
    }

    public override string GetActPrimaryTargetCoordinates() {
        return origin;
    }
}
