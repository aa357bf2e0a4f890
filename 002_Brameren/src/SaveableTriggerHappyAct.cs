// made for trigger data recoding
public class SaveableTriggerHappyAct : NewSaveableBoardAct
{
    /// <summary>
    /// Tile string of the object's position when the act is recorded. It stays null if the object
    /// had no tile, and it is what GetActPrimaryTargetCoordinates returns.
    /// </summary>
    string origin;
    public SaveableTriggerHappyAct(BoardObject boardObject) : base(boardObject)
    {
        Tile current = boardObject.currentPosition.GetValue();
        if (current != null)
        {
            origin = current.TileLocationToString();
        }
    }

    /// <summary>
    /// Rebuilds the trigger as a Move-priority act with the reload preset: skill animation,
    /// trigger, an active-skill particle, then the callback that applies the state.
    /// </summary>
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.Move);
        priorityBoardAct.SetPreventivePreset_Reload();
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility(playerObject));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle(playerObject, ParticleType.ActiveSkill, 2f));
        new CallbackEffects(priorityBoardAct, SetActiveSkillUsed, playerObject, mapData);
    }

    /// <summary>
    /// Arguments come in the order given to CallbackEffects: player, then map. Marks the ability
    /// used and registers a CustomTrigger extra interaction for each resolve object the player owns
    /// whose relationship identifier is Mine.
    /// </summary>
    private void SetActiveSkillUsed(object[] extraData)
    {
        PlayerObject player = extraData[0] as PlayerObject;
        MapData mapData = extraData[1] as MapData;
        player.activeAbilityUsed = true;
        player.activeSkill.UnSelectActiveSkill();
        foreach(BoardObject boardObject in mapData.boardObjects)
        {
            if (boardObject.relationshipIdentifier.GetValue() == ActionResultsIdentifier.Mine)
            {
                // Board objects that are not a ResolveObject are skipped.
                ResolveObject resolveObject = boardObject as ResolveObject;
                if (resolveObject != null)
                {
                    if(resolveObject.owner == player)
                    {
                        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(boardObject, player, ActionSettingsIdentifier.CustomTrigger);
                    }
                }
            }
        }
    }

    public override string GetActPrimaryTargetCoordinates()
    {
        return origin;
    }
}
