/*
 * Represents one player's class piece on the board and drives its turn options and reactions.
 * Either constructor reads the class stats. AddPlayerValues then builds the class's default
 * actions, visuals and, on fresh construction only, its passives, active skill and ailments, and
 * it copies those defaults into the current actions. Gear and active-skill selection feed
 * playerActions, which offers either the selected skill, the selected gear or the standard current
 * actions, and every change is announced through onActionsChanged. The interaction handlers queue
 * animation and value-change effects on a QuickBoardAct and update the player's MatchResolveData.
 * The handled-identifier lists stop score, kill and swindle credit from being counted twice, and
 * they are carried through save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LinqExtensions;


using UnityEngine;

using IdentifierExtensions;


/// <summary>
/// Has two construction paths, fresh from class data and a starting tile, or restored from
/// PlayerObjectSaveData. Both call AddPlayerValues before wiring the selection handlers, so default
/// and current actions exist on either path.
/// </summary>
public class PlayerObject : BoardObject
{
    /// <summary>
    /// Owning player's shared data; its uid separates own pieces from enemies in scoring and kills,
    /// and its MatchResolveData receives death, kill, holdup, tornado and swindle results.
    /// </summary>
    public MultiplayerCollectionData playerData;
    /// <summary>
    /// Starts empty in each constructor. The loops that hook gear selection run after
    /// BaseGear.CreateGear or gear save-data loading, so gear added to this list by those calls
    /// gets hooked.
    /// </summary>
    public List<BaseGear> gears;
    public ClassData classData;
    /// <summary>
    /// Position of classData within playerData.selectedClasses; IndexOf gives -1 when the class is
    /// not in the selection, and the restore constructor reads -1 as a ghost.
    /// </summary>
    public int classDataIndex;
    
    /// <summary>
    /// Restored from save data on the load path; the fresh constructor starts it false.
    /// </summary>
    public bool activeAbilityUsed;
    
    /// <summary>
    /// Readonly, so it can only be assigned in the constructors, where both paths take it from the
    /// class's PlayerStats.
    /// </summary>
    public readonly Priority shootPriority;
    public short targetableHeight;

    /// <summary>
    /// Upper bound used when clamping every ammo change in HandleAdjustAmmo and the class pickup
    /// handlers.
    /// </summary>
    public LateVariable<short> maxAmmo;
    /// <summary>
    /// Current ammo; the handlers below never let it go below 0 or above maxAmmo.
    /// </summary>
    public LateVariable<short> ammo;
    public short target;
    /// <summary>
    /// minRange, maxRange and targetingType are reverted to their LateVariable defaults by
    /// SubRecalculate.
    /// </summary>
    public LateVariable<short> minRange;
    public LateVariable<short> maxRange;
    public LateVariable<TargetingType> targetingType;

    /// <summary>
    /// Set per class in the Add*Values helpers; the Ghost class never assigns it.
    /// </summary>
    public string visualGhostIdentifier;

    /// <summary>
    /// The currently chosen active gear, null when none; the two gear selection handlers keep it in
    /// step with each gear's own selected flag.
    /// </summary>
    public readonly EventVariable<PlayerObject, ActiveGear> selectedGear;
    public PassiveSkillAddition passiveSkill;
    public ActiveSkill activeSkill;
    public delegate void UIEvent(UIEventType uiEventType, params object[] extraData);
    public delegate void ActionEvent(ActionType uiEventType, params object[] extraData);

    /// <summary>
    /// A real event, so outside code can only subscribe; onUIEvent and onActionDone below are plain
    /// delegate fields and can also be overwritten by assignment.
    /// </summary>
    public event Action<PlayerObject> onActionsChanged;
    public UIEvent onUIEvent;
    public ActionEvent onActionDone;

    /// <summary>
    /// Unique identifiers of interacting players whose score on this piece has already been
    /// counted; a repeat entry is skipped in HandleScorePoint_Sub.
    /// </summary>
    public List<short> scoresHandled = new List<short>();
    /// <summary>
    /// Unique identifiers of killer players already credited in HandleDeath; only PlayerObject
    /// killers are recorded here.
    /// </summary>
    public List<short> deathsHandled = new List<short>();
    /// <summary>
    /// Unique identifiers of objects already swindled; HandlePassiveSwindle ignores them so each
    /// object pays out once.
    /// </summary>
    public List<short> swindledObjects = new List<short>();
    
    /// <summary>
    /// Convenience overload: no adjacent tiles and the default unique identifier of -1.
    /// </summary>
    public PlayerObject(MapData mapData, MultiplayerCollectionData playerData, ClassData classData, Tile startingPosition)
        : this(mapData, playerData, classData, startingPosition, new Tile[0])
    {
    }

    /// <summary>
    /// The base call needs the action-result identifier before any instance exists, so it goes
    /// through the static GetActionResultIdentifier on the class.
    /// </summary>
    public PlayerObject(MapData mapData, MultiplayerCollectionData playerData, ClassData classData, Tile startingPosition, Tile[] adjacentTiles, short uniqueIdentifier = -1)
        : base(mapData, MapSpawnObjectType.Player, GetActionResultIdentifier(classData.playerClass), startingPosition, adjacentTiles, uniqueIdentifier)
    {
        this.playerData = playerData;
        this.classData = classData;
        activeAbilityUsed = false;

        // Gives -1 if classData is not one of the player's selected classes.
        classDataIndex = playerData.selectedClasses.IndexOf(classData);

        // Stats are looked up by class and rarity; every per-stat field below is seeded from them,
        // and ammo starts equal to maxAmmo.
        PlayerStats playerStats = DataManager.PlayerClassModel.GetPlayerStats(classData.playerClass, classData.rarity);

        targetableHeight = playerStats.targetableHeight;
        targetingType = new LateVariable<TargetingType>(playerStats.targetingType);
        movement = new LateVariable<short>(playerStats.movementPoints);
        shootPriority = playerStats.shootPriority;
        maxAmmo = new LateVariable<short>(playerStats.ammo);
        ammo = new LateVariable<short>(playerStats.ammo);
        minRange = new LateVariable<short>(playerStats.minRange);
        maxRange = new LateVariable<short>(playerStats.maxRange);
        target = playerStats.target;
        noiseRadius = playerStats.noiseRadius;

        // Must exist before BaseGear.CreateGear and the selection loop further down.
        gears = new List<BaseGear>();

        // Subscribed before AddPlayerValues, so later mount changes swap currentMoveAction between
        // the horse and foot defaults.
        horseMounted.onValueChange += OnHorseMountedChanged;

        // Created with no gear selected; its change handler is attached only after the
        // preview-scene check.
        selectedGear = new EventVariable<PlayerObject, ActiveGear>(this, null);

        // Builds default actions, visuals and, since fromSaveData is false, passives, active skill
        // and class ailments, then sets the current actions from the defaults.
        AddPlayerValues(mapData, this, false);

		// A wanted player's piece gets the wanted ailment at spawn, except for a Ghost.
		if(playerData.MatchResolveData.wanted && classData.playerClass != PlayerClassIdentifier.Ghost)
        {
            new WantedHorseAilment(mapData, this, 2, ActionResultsIdentifier.WantedStarted);
        }

        // Runs after AddPlayerValues, so the player's actions and skill already exist when gear is
        // created.
        BaseGear.CreateGear(mapData, this);

        // In the "BOPreviewer" scene construction stops here: no visual identifier is fetched and
        // no selection handlers are attached.
        if(GalraTix.GalraTixManager.GetIsSceneLoaded("BOPreviewer"))
        {
            return;
        }

        // Needs BoardManager.Instance and its map visualizer, which is why the preview-scene
        // return comes first.
        visualIdentifier = BoardManager.Instance.mapVisualizer.GetVisualIdentifier(this);

        selectedGear.onValueChange += OnValueChanged_SelectedGear;

        // Only ActiveGear has a selected flag to watch; other gear in the list is skipped.
        foreach(ActiveGear gear in gears.OfType<ActiveGear>())
        {
            gear.selected.onValueChange += OnValueChanged_ActiveGear_Selected;
        }

        // activeSkill stays null when active skills are disallowed by the match rules or the class
        // builds no skill, as with Ghost.
        if(activeSkill != null)
        {
            activeSkill.selected.onValueChange += OnValueChanged_ActiveSkill_Selected;
        }
    }

    /// <summary>
    /// Restores a piece from save data; most stats are reread from PlayerStats, while ammo, handled
    /// lists, gear and active skill come from the save.
    /// </summary>
    public PlayerObject(MapData mapData, PlayerObjectSaveData saveData)
        : base(mapData, saveData)
    {
        // Looks up the owning player by the uid stored in the save.
        MultiplayerCollectionData[] playersData = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;

        playerData = playersData.FindSafe(i => i.uid == saveData.uid);

        // A missing player only logs an error here; construction carries on.
        if(playerData == null)
        {
            Debug.LogError("Playerdata is somehow not loaded properly.");
        }

        // Index -1 is a class outside the player's selection: the player's ghost, as the ghost
        // spawner raises it.
        classData = saveData.classDataIndex == -1 ? new ClassData { playerClass = PlayerClassIdentifier.Ghost } : playerData.selectedClasses[saveData.classDataIndex];

        // Ammo and maxAmmo come from the save rather than the stats. AddPlayerValues skips
        // passives when restoring, so a Survivalist's extra ammo survives only through these saved
        // values.
        ammo = new LateVariable<short>(saveData.ammo);
        maxAmmo = new LateVariable<short>(saveData.maxAmmo);

        activeAbilityUsed = saveData.activeAbilityUsed;

        // The save does not store the remaining stats, so they are recalculated from class and
        // rarity exactly as in the fresh constructor.
        PlayerStats playerStats = DataManager.PlayerClassModel.GetPlayerStats(classData.playerClass, classData.rarity);

        targetableHeight = playerStats.targetableHeight;
        targetingType = new LateVariable<TargetingType>(playerStats.targetingType);
        movement = new LateVariable<short>(playerStats.movementPoints);
        shootPriority = playerStats.shootPriority;
        minRange = new LateVariable<short>(playerStats.minRange);
        maxRange = new LateVariable<short>(playerStats.maxRange);
        target = playerStats.target;
        noiseRadius = playerStats.noiseRadius; 
                
        gears = new List<BaseGear>();

        horseMounted.onValueChange += OnHorseMountedChanged;

        selectedGear = new EventVariable<PlayerObject, ActiveGear>(this, null);

        // short.MinValue in the saved X coordinate marks a piece that was off the board, so it
        // joins removedPlayerObjects instead of being placed.
        if (saveData.currentPositionX == short.MinValue)
        {
            mapData.removedPlayerObjects.Add(this);
        }

        // Restoring the handled lists keeps a reloaded match from paying out the same score, kill
        // or swindle again.
        foreach(short score in saveData.scoresHandled)
        {
            scoresHandled.Add(score);
        }

        foreach(short death in saveData.deathsHandled)
        {
            deathsHandled.Add(death);
        }

        foreach (short swindle in saveData.swindledObjects)
        {
            swindledObjects.Add(swindle);
        }

        // fromSaveData true rebuilds actions and visuals only. The passive additions, ailments and
        // active skill are not recreated here; the active skill is loaded from the save just
        // below.
        AddPlayerValues(mapData, this, true);

        // Gear is rebuilt from its own save entries; the gears list was created above so loaded
        // gear has somewhere to go.
        foreach (BaseGearSaveData gearSaveData in saveData.gears)
        {
            gearSaveData.LoadSaveData(mapData);
        }

        // Restores the active skill object, if one was saved, before its selection handler is
        // attached.
        if(saveData.activeSkill != null)
        {
            activeSkill = saveData.activeSkill.LoadSaveData(mapData, this);
        }

        selectedGear.onValueChange += OnValueChanged_SelectedGear;

        foreach (ActiveGear gear in gears.OfType<ActiveGear>())
        {
            gear.selected.onValueChange += OnValueChanged_ActiveGear_Selected;
        }

        if (activeSkill != null)
        {
            activeSkill.selected.onValueChange += OnValueChanged_ActiveSkill_Selected;
        }
    }

    /// <summary>
    /// Builds a new list on every read. A selected active skill returns only its action, otherwise
    /// a selected gear returns only its action, otherwise every non-null current standard action is
    /// returned in a fixed order.
    /// </summary>
    public List<PlayerAction> playerActions
    {
        get
        {
            List<PlayerAction> actions = new List<PlayerAction>();

            // The skill is checked first, so it wins even when a gear is also selected; choosing a
            // skill does not clear selectedGear.
            if (activeSkill != null && activeSkill.selected.value)
            {
                actions.Add(activeSkill.action);
                return actions;
            }

            if (selectedGear.value != null)
            {
                actions.Add(selectedGear.value.playerAction);
                return actions;
            }

            // The cant-shoot actions near the end are only non-null for a local player below the
            // level lock, so most players never see them here.
            if (currentMoveAction != null)
            {
                actions.Add(currentMoveAction);
            }

            if (currentShootAction != null)
            {
                actions.Add(currentShootAction);
            }

            if (currentReloadAction != null)
            {
                actions.Add(currentReloadAction);
            }

            if (currentCantReloadAction != null)
            {
                actions.Add(currentCantReloadAction);
            }

            if (currentCantShootNoAmmoAction != null)
            {
                actions.Add(currentCantShootNoAmmoAction);
            }
            
            if (currentCantShootOutOfRangeAction != null)
            {
                actions.Add(currentCantShootOutOfRangeAction);
            }
            
            return actions;
        }
    }

    /// <summary>
    /// Gathers every action the piece could take: the current standard actions, the defaults not
    /// already listed, and each active gear's action. The skill action and the cant-shoot actions
    /// are not included. Contains prevents duplicates when a current action is still its default.
    /// When mounted, for example, the current horse move and the foot defaultMoveAction both
    /// appear.
    /// </summary>
    public List<PlayerAction> GetAllPossiblePlayerActions()
    {
        List<PlayerAction> actions = new List<PlayerAction>();

        if (currentMoveAction != null)
        {
            actions.Add(currentMoveAction);
        }
        
        if (currentShootAction != null)
        {
            actions.Add(currentShootAction);
        }
        
        if (currentReloadAction != null)
        {
            actions.Add(currentReloadAction);
        }
        
        if (currentCantReloadAction != null)
        {
            actions.Add(currentCantReloadAction);
        }

        if(defaultMoveAction != null && !actions.Contains(defaultMoveAction))
        {
            actions.Add(defaultMoveAction);
        }

        if(defaultShootAction != null && !actions.Contains(defaultShootAction))
        {
            actions.Add(defaultShootAction);
        }

        if(defaultReloadAction != null && !actions.Contains(defaultReloadAction))
        {
            actions.Add(defaultReloadAction);
        }

        if(defaultCantReloadAction != null && !actions.Contains(defaultCantReloadAction))
        {
            actions.Add(defaultCantReloadAction);
        }

        // Only ActiveGear carries a player action; other gear types are skipped.
        foreach (BaseGear gear in gears)
        {
            ActiveGear activeGear = gear as ActiveGear;

            if (activeGear == null)
            {
                continue;
            }

            if (!actions.Contains(activeGear.playerAction))
            {
                actions.Add(activeGear.playerAction);
            }
        }

        return actions;
    }

    /// <summary>
    /// Assigned by the per-class helpers; classes leave some of them null, for example Pugilist has
    /// no reload, Trapper and Bomber have no shoot or reload, and Ghost has only a move.
    /// </summary>
    public PlayerAction defaultShootAction { get; private set; }
    public PlayerAction defaultReloadAction { get; private set; }
    public PlayerAction defaultCantReloadAction { get; private set; }
    public PlayerAction defaultMoveAction { get; private set; }
    public PlayerAction defaultHorseMoveAction { get; private set; }
    /// <summary>
    /// The two cant-shoot defaults are built for every class in AddPlayerValues, regardless of
    /// class.
    /// </summary>
    public PlayerAction defaultCantShootNoAmmoAction { get; private set; }
    public PlayerAction defaultCantShootOutOfRangeAction { get; private set; }

    /// <summary>
    /// Current actions start as copies of the defaults, are replaced by ChangedAction and restored
    /// by ResetAction; the move action also follows horse mounting.
    /// </summary>
    public PlayerAction currentShootAction { get; private set; }
    public PlayerAction currentReloadAction { get; private set; }
    public PlayerAction currentCantReloadAction { get; private set; }
    public PlayerAction currentMoveAction { get; private set; }
    public PlayerAction currentCantShootNoAmmoAction { get; private set; }
    public PlayerAction currentCantShootOutOfRangeAction { get; private set; }

    /// <summary>
    /// Only move, reload and shoot types are stored; any other ActionType changes nothing but still
    /// raises onActionsChanged.
    /// </summary>
    public void ChangedAction(PlayerAction action, ActionType type)
    {
        switch (type)
        {
            case ActionType.MoveAction:
                {
                    currentMoveAction = action;

                    break;
                }
            case ActionType.ReloadAction:
                {
                    currentReloadAction = action;

                    break;
                }
            case ActionType.ShootAction:
                {
                    currentShootAction = action;

                    break;
                }
        }

        if(onActionsChanged != null)
        {
            onActionsChanged(this);
        }
    }

    /// <summary>
    /// Puts the given action type back to its default. A reset move picks the horse variant while
    /// mounted, and unknown types change nothing but still notify.
    /// </summary>
    public void ResetAction(ActionType type)
    {
        switch (type)
        {
            case ActionType.MoveAction:
                {
                    currentMoveAction = horseMounted.GetValue() ? defaultHorseMoveAction : defaultMoveAction;

                    break;
                }
            case ActionType.ReloadAction:
                {
                    currentReloadAction = defaultReloadAction;

                    break;
                }
            case ActionType.ShootAction:
                {
                    currentShootAction = defaultShootAction;

                    break;
                }
        }

        TriggerOnActionsChanged();
    }

    /// <summary>
    /// The null check covers an event with no subscribers, which would otherwise throw on
    /// invocation.
    /// </summary>
    private void TriggerOnActionsChanged()
    {
        if(onActionsChanged != null)
        {
            onActionsChanged(this);
        }
    }

    /// <summary>
    /// Forwards the params array unchanged to the single onUIEvent delegate, if one is assigned.
    /// </summary>
    public void TriggerUIEvent(UIEventType uiEventType, params object[] extraData)
    {
        if (onUIEvent != null)
        {
            onUIEvent(uiEventType, extraData);
        }
    }

    /// <summary>
    /// Same forwarding for onActionDone; nothing happens when no delegate is assigned.
    /// </summary>
    public void TriggerActionDone(ActionType actionType, params object[] extraData)
    {
        if (onActionDone != null)
        {
            onActionDone(actionType, extraData);
        }
    }

    /// <summary>
    /// Keeps mapData's on-board and removed player lists in step with the piece's position. The
    /// base handler runs first, and a move from one tile to another touches neither list.
    /// </summary>
    public override void OnCurrentPositionChanged(Tile oldValue, Tile newValue, object extraData)
    {
        base.OnCurrentPositionChanged(oldValue, newValue, extraData);

		// A change to the same tile needs no list update.
		if(oldValue == newValue)
		{
			return;
		}

        // Leaving the board moves the piece from playerObjects to removedPlayerObjects.
        if (oldValue != null && newValue == null)
        {
            mapData.playerObjects.Remove(this);
            mapData.removedPlayerObjects.Add(this);
        }

        // Returning to the board does the reverse.
        if (oldValue == null && newValue != null)
        {
            mapData.playerObjects.Add(this);
            mapData.removedPlayerObjects.Remove(this);
        }
    }

    /// <summary>
    /// Replaces currentMoveAction with the mounted or unmounted default, which discards any move
    /// action set by ChangedAction; onActionsChanged is not raised here.
    /// </summary>
    private void OnHorseMountedChanged(bool oldValue, bool newValue, object[] extraData)
    {
        currentMoveAction = newValue ? defaultHorseMoveAction : defaultMoveAction;
    }

    /// <summary>
    /// Moves the selected flag from the previously chosen gear to the new one, then announces the
    /// action change. For example, switching from gear A to gear B clears A.selected and sets
    /// B.selected.
    /// </summary>
    private void OnValueChanged_SelectedGear(PlayerObject source, ActiveGear oldValue, ActiveGear newValue)
    {
        if(oldValue != null)
        {
            oldValue.selected.value = false;
        }

        if(newValue != null)
        {
            newValue.selected.value = true;
        }

        TriggerOnActionsChanged();
    }

    /// <summary>
    /// Mirrors a gear's own selected flag into selectedGear. Deselecting clears the selection, and
    /// selecting makes this gear the selection and deselects the active skill, so picking gear
    /// takes the player out of skill mode.
    /// </summary>
    private void OnValueChanged_ActiveGear_Selected(ActiveGear source, bool oldValue, bool newValue)
    {
        if(oldValue)
        {
            selectedGear.value = null;
        }

        if(newValue)
        {
            selectedGear.value = source;

            if(activeSkill != null)
            {
                activeSkill.selected.value = false;
            }
        }
    }

    /// <summary>
    /// Selecting or deselecting the skill only re-announces actions; playerActions gives the skill
    /// priority while it is selected.
    /// </summary>
    private void OnValueChanged_ActiveSkill_Selected(ActiveSkill source, bool oldValue, bool newValue)
    {
        TriggerOnActionsChanged();
    }

    /// <summary>
    /// Records the interaction category with analytics before the base handling runs.
    /// </summary>
    public override void HandleInteraction(CategoryType categoryType, List<InteractionData> interactionData)
    {
        MetaAnalytics.RegisterGameplayInteraction(categoryType);

        base.HandleInteraction(categoryType, interactionData);
    }

    /// <summary>
    /// After base handling, records the death, marks this class dead and may spawn a ghost spawner
    /// where the piece died.
    /// </summary>
    protected override void HandleDeathCallback(object[] args)
    {
        base.HandleDeathCallback(args);

        playerData.MatchResolveData.OnDeath();

        classData.dead = true;
        // Counts dead classes after this one was marked, so the order starts at 1; with two
        // classes already dead this one gets 3.
        classData.deadOrder = playerData.selectedClasses.CountSafe(i => i.dead);

        // With ghosts allowed, the ghost spawner object is created on the tile the piece occupied
        // when it died, and a GhostSpawnerAilment is attached to it.
        if(GameController.Instance.GameModeData.matchRules.allowGhosts)
        {
            Tile tile = currentPosition.GetValue();

            BoardObjectIdentifier objectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GhostSpawner, this, string.Empty);

            BoardObject ghostObject = objectIdentifier.CreateBoardObject(tile);

            new GhostSpawnerAilment(mapData, ghostObject, this, 2);
        }
    }

    /// <summary>
    /// Union of every possible action's unsafe tiles with duplicates removed; unlike
    /// GetPossibleLocationTiles it does not check AllowAction.
    /// </summary>
    public override List<Tile> GetUnsafeTiles(PlayerObject playerObject)
    {
        List<Tile> unsafeTiles = new List<Tile>();

        List<PlayerAction> playerActions = GetAllPossiblePlayerActions();

        foreach (PlayerAction playerAction in playerActions)
        {
            List<Tile> actionMoveTiles = playerAction.GetUnsafeTiles(mapData, playerObject);

            unsafeTiles.AddRange(actionMoveTiles);
        }

        return unsafeTiles.DistinctSafeList();
    }

    /// <summary>
    /// Current tile first, then the move tiles of every possible action that AllowAction permits,
    /// deduplicated.
    /// </summary>
    public override List<Tile> GetPossibleLocationTiles(PlayerObject playerObject)
    {
        List<Tile> moveTiles = new List<Tile>();

        // Staying put always counts as a possible location.
        moveTiles.Add(currentPosition.GetValue());

        List<PlayerAction> playerActions = GetAllPossiblePlayerActions();

        foreach (PlayerAction playerAction in playerActions)
        {
            if (!playerAction.AllowAction())
            {
                continue;
            }

            List<Tile> actionMoveTiles = playerAction.GetMoveTiles(mapData, playerObject);

            moveTiles.AddRange(actionMoveTiles);
        }

        return moveTiles.DistinctSafeList();
    }

    /// <summary>
    /// Yields null when no BoardManager exists.
    /// </summary>
    private IScoreManager ScoreManager { get { return BoardManager.Exists ? BoardManager.Instance.ScoreManager : null; } }

    /// <summary>
    /// Totals points from the scoring datas, pays the holdup bounty, refreshes first-place markers
    /// and may trigger the first-kill banner, all queued on one QuickBoardAct.
    /// </summary>
    public override void HandleScorePoint_Sub(List<ScorePointData> datas)
    {
        QuickBoardAct act = new QuickBoardAct(this, true);

        // collect score
        int allScore = 0;
        int bountyScore = 0;
        bool killPlayer = false;

        // Only player interactors count, and each interacting player is counted once across calls
        // through scoresHandled.
        foreach (ScorePointData data in datas)
        {
            if (!(data.interactor is PlayerObject))
            {
                continue;
            }

            PlayerObject playerObject = data.interactor as PlayerObject;

            if (scoresHandled.Contains(playerObject.uniqueIdentifier))
            {
                continue;
            }

            scoresHandled.Add(playerObject.uniqueIdentifier);

            // A piece of the same player costs a point and adds nothing to the bounty. Any other
            // player adds its scoreModifier to both totals while ScoreManager.Score gets +1. For
            // example, two enemies with modifiers 1 and 2 give bountyScore 3, allScore 3, two +1
            // calls and killPlayer true.
            if (playerObject.playerData.uid == playerData.uid)
            {
                allScore--;

                ScoreManager.Score(playerData.uid, -1);
            }
            else
            {
                // Only a modifier of exactly 1 counts as a player kill for the first-kill check.
                if (data.scoreModifier == 1)
                {
                    killPlayer = true;
                }

                bountyScore += data.scoreModifier;
                allScore += data.scoreModifier;

                ScoreManager.Score(playerData.uid, 1);
            }

            // Same interactor as above, already known to be a PlayerObject; it gets the skull
            // fly-off.
            PlayerObject player = data.interactor as PlayerObject;

            if (player != null)
            {
                new PlayAnimationEffects(act, EffectsEvent.FlyOff(player, FlyoffType.Skull, false, this, player));
            }
        }

        PassiveHoldUp passiveHoldUp;

        // The holdup passive pays only on enemy points. Gold is ceil(ante times payoutPercentage)
        // times bountyScore, so an ante of 100 at 0.25 gives 25 per point, or 50 for two.
        if (ContainsAddition(out passiveHoldUp) && bountyScore > 0)
        {
            float matchAnte = DataManager.MatchAnteModel.GetMatchAnte(GameController.Instance.GameModeData.goldMatchAnte);

            int goldEarned = Mathf.CeilToInt(matchAnte * passiveHoldUp.payoutPercentage) * bountyScore;

            // The gold amount is only shown in the fly-off; OnHoldup receives the bounty point
            // count.
            new PlayAnimationEffects(act, EffectsEvent.FlyOff(this, FlyoffType.Gold, false, goldEarned.ToString()));

            new PlayAnimationEffects(act, EffectsEvent.TriggerPassiveAbility(this));
            new PlayAnimationEffects(act, EffectsEvent.Particle(this, ParticleType.PassiveSkill, 2));

            playerData.MatchResolveData.OnHoldup(bountyScore);
        }

        // A net of zero skips the first-place refresh and the first-kill check, for example one
        // own point and one enemy point worth 1, or every data already handled.
        if (allScore == 0)
        {
            return;
        }

        // The loop stops at the first Ghost-class entry. A player shows the first-place marker
        // only when at position 1 with a score above zero.
        foreach (PlayerObject player in mapData.playerObjects)
        {
			if(player.classData.playerClass == PlayerClassIdentifier.Ghost)
			{
				break;
			}

            long uid = player.playerData.uid;
            bool hasFirstPlace = ScoreManager.GetPlayerPosition(uid) == 1;
            bool hasScore = ScoreManager.GetScoreForPlayer(uid) > 0;

            new PlayAnimationEffects(act, EffectsEvent.AdjustFirstPlace(player, hasFirstPlace && hasScore));
        }

        // Pieces off the board get the same first-place refresh.
        foreach (PlayerObject player in mapData.removedPlayerObjects)
        {
			if(player.classData.playerClass == PlayerClassIdentifier.Ghost)
			{
				break;
			}

            long uid = player.playerData.uid;
            bool hasFirstPlace = ScoreManager.GetPlayerPosition(uid) == 1;
            bool hasScore = ScoreManager.GetScoreForPlayer(uid) > 0;

            new PlayAnimationEffects(act, EffectsEvent.AdjustFirstPlace(player, hasFirstPlace && hasScore));
        }

        // The first kill on the map adds the ailment and banner. The flag is set by KillCallback
        // queued on the act rather than directly here.
        if (killPlayer && !mapData.firstKill)
        {
            new FirstKillAilment(mapData, this, 2);

            new CallbackEffects(act, KillCallback);

            new PlayAnimationEffects(act, EffectsEvent.ShowBanner(BannerType.FirstKill, false, playerData));
        }
    }

    /// <summary>
    /// Queued as a CallbackEffects; marks the map so no later kill counts as first.
    /// </summary>
    public void KillCallback(object [] args)
    {
        mapData.firstKill = true;
    }

    /// <summary>
    /// Debug and display text is the owner's nickname, shared by all of that player's pieces.
    /// </summary>
    public override string ToString()
    {
        return playerData.nickName;
    }

    /// <summary>
    /// Parses the identifier string as a PlayerClassIdentifier and matches it against this piece's
    /// class.
    /// </summary>
    protected override bool CompareIdentifier(string identifier)
    {
        return classData.playerClass == identifier.ParseIdentifierEnum<PlayerClassIdentifier>();
    }

    /// <summary>
    /// Sums all ammo deltas, clamps the result to 0 through maxAmmo, and queues an animation plus
    /// value change only for the real difference. For example, ammo 2, max 6 and deltas +3 and +3
    /// give 8, clamped to 6, so the change shown is +4.
    /// </summary>
    protected override void HandleAdjustAmmo(List<AdjustAmmoData> datas)
    {
        base.HandleAdjustAmmo(datas);

        short ammoDif = 0;

        foreach(AdjustAmmoData data in datas)
        {
            ammoDif += data.ammoDifference;
        }

        // Deltas that cancel out queue nothing.
        if(ammoDif == 0)
        {
            return;
        }

        short prevAmmo = ammo.GetValue();
        short newAmmo = (short)(prevAmmo + ammoDif);

        if(newAmmo < 0)
        {
            newAmmo = 0;
        }
        else if(newAmmo > maxAmmo.GetValue())
        {
            newAmmo = maxAmmo.GetValue();
        }

        // The adjustment is recomputed after clamping, so a full or empty piece may end with no
        // effects at all.
        short adjustment = (short)(newAmmo - prevAmmo);

        if(adjustment == 0)
        {
            return;
        }

        QuickBoardAct boardAct = new QuickBoardAct(this, true);

        new PlayAnimationEffects(boardAct, EffectsEvent.AdjustAmmo(this, adjustment));
        new AdjustValueEffects(boardAct, ammo.CreateValueChangeObject(newAmmo));
    }

    /// <summary>
    /// Arrow pickups refill only a Survivalist, with the same clamping. For example, ammo 1 and a
    /// delta of -3 clamp to 0, so the change shown is -1.
    /// </summary>
    protected override void HandleArrowUp(List<ArrowUpData> datas)
    {
        if(classData.playerClass != PlayerClassIdentifier.Survivalist)
        {
            return;
        }

        short ammoDif = 0;

        foreach (ArrowUpData data in datas)
        {
            ammoDif += data.ammoDifference;
        }

        if (ammoDif == 0)
        {
            return;
        }

        short prevAmmo = ammo.GetValue();
        short newAmmo = (short)(prevAmmo + ammoDif);

        if (newAmmo < 0)
        {
            newAmmo = 0;
        }
        else if (newAmmo > maxAmmo.GetValue())
        {
            newAmmo = maxAmmo.GetValue();
        }

        short adjustment = (short)(newAmmo - prevAmmo);

        if (adjustment == 0)
        {
            return;
        }

        QuickBoardAct boardAct = new QuickBoardAct(this, true);

        new PlayAnimationEffects(boardAct, EffectsEvent.AdjustAmmo(this, adjustment));
        new AdjustValueEffects(boardAct, ammo.CreateValueChangeObject(newAmmo));
    }

    /// <summary>
    /// Spear pickups refill only a Hermit, summed and clamped to 0 through maxAmmo as in
    /// HandleAdjustAmmo.
    /// </summary>
    protected override void HandleSpearUp(List<SpearUpData> datas)
    {
        if (classData.playerClass != PlayerClassIdentifier.Hermit)
        {
            return;
        }

        short ammoDif = 0;

        foreach (SpearUpData data in datas)
        {
            ammoDif += data.ammoDifference;
        }

        if (ammoDif == 0)
        {
            return;
        }

        short prevAmmo = ammo.GetValue();
        short newAmmo = (short)(prevAmmo + ammoDif);

        if (newAmmo < 0)
        {
            newAmmo = 0;
        }
        else if (newAmmo > maxAmmo.GetValue())
        {
            newAmmo = maxAmmo.GetValue();
        }

        short adjustment = (short)(newAmmo - prevAmmo);

        if (adjustment == 0)
        {
            return;
        }

        QuickBoardAct boardAct = new QuickBoardAct(this, true);

        new PlayAnimationEffects(boardAct, EffectsEvent.AdjustAmmo(this, adjustment));
        new AdjustValueEffects(boardAct, ammo.CreateValueChangeObject(newAmmo));
    }

    /// <summary>
    /// Knife pickups refill only a Thief; a Thief already at maxAmmo gets an adjustment of 0 and
    /// nothing is queued.
    /// </summary>
    protected override void HandleKnifeUp(List<KnifeUpData> datas)
    {
        if (classData.playerClass != PlayerClassIdentifier.Thief)
        {
            return;
        }

        short ammoDif = 0;

        foreach (KnifeUpData data in datas)
        {
            ammoDif += data.ammoDifference;
        }

        if (ammoDif == 0)
        {
            return;
        }

        short prevAmmo = ammo.GetValue();
        short newAmmo = (short)(prevAmmo + ammoDif);

        if (newAmmo < 0)
        {
            newAmmo = 0;
        }
        else if (newAmmo > maxAmmo.GetValue())
        {
            newAmmo = maxAmmo.GetValue();
        }

        short adjustment = (short)(newAmmo - prevAmmo);

        if (adjustment == 0)
        {
            return;
        }

        QuickBoardAct boardAct = new QuickBoardAct(this, true);

        new PlayAnimationEffects(boardAct, EffectsEvent.AdjustAmmo(this, adjustment));
        new AdjustValueEffects(boardAct, ammo.CreateValueChangeObject(newAmmo));
    }

    /// <summary>
    /// Mine pickups refill only a Bomber, with the same summing and clamping.
    /// </summary>
    protected override void HandleMineUp(List<MineUpData> datas)
    {
        if (classData.playerClass != PlayerClassIdentifier.Bomber)
        {
            return;
        }

        short ammoDif = 0;

        foreach (MineUpData data in datas)
        {
            ammoDif += data.ammoDifference;
        }

        if (ammoDif == 0)
        {
            return;
        }

        short prevAmmo = ammo.GetValue();
        short newAmmo = (short)(prevAmmo + ammoDif);

        if (newAmmo < 0)
        {
            newAmmo = 0;
        }
        else if (newAmmo > maxAmmo.GetValue())
        {
            newAmmo = maxAmmo.GetValue();
        }

        short adjustment = (short)(newAmmo - prevAmmo);

        if (adjustment == 0)
        {
            return;
        }

        QuickBoardAct boardAct = new QuickBoardAct(this, true);

        new PlayAnimationEffects(boardAct, EffectsEvent.AdjustAmmo(this, adjustment));
        new AdjustValueEffects(boardAct, ammo.CreateValueChangeObject(newAmmo));
    }

    /// <summary>
    /// Besides the base handling, the local player below the second level lock gets a punish
    /// fly-off text when any sleep data is a punishment.
    /// </summary>
    protected override void HandleSleep(List<SleepData> datas)
    {
        base.HandleSleep(datas);

        if(playerData.uid == PlayerProfile.Instance.UID)
        {
            int level = PlayerProfile.Instance.Level.value;
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.SecondLevelLock, out int levelLock);
            if(level < levelLock)
            {
                if(datas.AnySafe(d => d.isPunish))
                {
                    FlyoffType flyf = FlyoffType.CommonFlyoffText;
                    EffectsEvent.FlyOff(this, flyf, true, TSLocalization.GetTranslation(@"hud_punish_flyoff", false, true));
                }
            }
        }
    }

    /// <summary>
    /// After base handling, works out who is responsible for the death and queues the matching
    /// banners, bounty and wanted handling, then updates wanted status and deathmatch scoring.
    /// </summary>
    protected override void HandleDeath(List<DeathData> datas)
    {
        base.HandleDeath(datas);

        QuickBoardAct act = new QuickBoardAct(this, true);

        List<BoardObject> responsibleObjects = new List<BoardObject>();

        foreach (DeathData data in datas)
        {
            if (data.interactor == null)
            {
                continue;
            }

            // Each interactor may name several responsible objects; the list is deduplicated
            // before banners are chosen.
            responsibleObjects.AddRange(data.interactor.GetReponsible());
        }

        responsibleObjects = responsibleObjects.DistinctSafeList();

        foreach (BoardObject boardObject in responsibleObjects)
        {
            // Self-inflicted deaths and killers already credited are skipped.
            if (boardObject == this || deathsHandled.Contains(boardObject.uniqueIdentifier))
            {
                continue;
            }

            if (boardObject is PlayerObject)
            {
                deathsHandled.Add(boardObject.uniqueIdentifier);

                PlayerObject player = boardObject as PlayerObject;
                MultiplayerCollectionData killer = player.playerData;

                new PlayAnimationEffects(act, EffectsEvent.ShowBanner(BannerType.PlayerKilledPlayer, false, playerData, killer));

                // The bounty is read before OnKill and again after it, so the wanted banner can
                // show the values before and after the kill.
                int bounty = killer.MatchResolveData.wantedBounty;

                killer.MatchResolveData.OnKill(killer.matchAnte);

                float IGCreward = killer.MatchResolveData.wantedBounty;

                if (killer.MatchResolveData.wanted)
                {
                    new PlayAnimationEffects(act, EffectsEvent.ShowWantedBounty(player, bounty, (int)IGCreward));
                }

                // When the victim was wanted, its bounty is reported for the killer and credited
                // to the killer's match data.
                if (playerData.MatchResolveData.wanted)
                {
                    long killerUid = player.playerData.uid;
                    int reward = playerData.MatchResolveData.wantedBounty;

                    MetaGame.Wanted.OnKilledOtherWantedPlayer(killerUid, playerData.uid, reward);

                    player.playerData.MatchResolveData.OnWantedBountyEarned(reward);
                }
            }
            else if (boardObject is HazardObject)
            {
                HazardObject hazard = boardObject as HazardObject;

                // Buffalo deaths get no banner.
                if (hazard.hazardIdentifier == HazardIdentifier.Buffalo)
                {
					continue;
                }

                new PlayAnimationEffects(act, EffectsEvent.ShowBanner(BannerType.NonPlayerKilledPlayer, false, playerData, hazard));
            }
            else if (boardObject is HelperObject)
            {
                HelperObject helper = boardObject as HelperObject;

                new PlayAnimationEffects(act, EffectsEvent.ShowBanner(BannerType.NonPlayerKilledPlayer, false, playerData, helper));
            }
            else if (boardObject is ResolveObject)
            {
                ResolveObject resolve = boardObject as ResolveObject;

                // Among resolve objects only a dust storm gets a banner; any other resolve object
                // is skipped.
                if (resolve.resolveIdentifier != ResolveIdentifier.DustStorm)
                {
                    continue;
                }

                new PlayAnimationEffects(act, EffectsEvent.ShowBanner(BannerType.NonPlayerKilledPlayer, false, playerData, resolve));
            }
        }
       
        // Dying clears wanted status unless the Notorious passive exists and its random check
        // passes; a passed check shows the Notorious fly-off instead.
        if(playerData.MatchResolveData.wanted)
        {
            if(ContainsAddition(out PassiveNotorious notorious))
            {
                if(BPRandom.PassedRandomCheck(notorious.notoriousChance))
                {
                    new PlayAnimationEffects(act, EffectsEvent.FlyOff(this, FlyoffType.LongText, false, "Notorious!"));
                    new PlayAnimationEffects(act, EffectsEvent.TriggerPassiveAbility(this));
                    new PlayAnimationEffects(act, EffectsEvent.Particle(this, ParticleType.PassiveSkill, 2));
                }
                else
                {
                    playerData.MatchResolveData.wanted = false;
                }
            }
            else
            {
                playerData.MatchResolveData.wanted = false;
            }
        }

        // In deathmatch the score manager is cast to the deathmatch type and told about this
        // player's death.
        if(Singleton<GameController>.Instance.GameModeData.GameMode == GameMode.DeathMatch)
        {
            ((DeathMatchScoreManager)ScoreManager).OnDeath(playerData.uid);
        }
    }

    /// <summary>
    /// After base handling, reports a tornado once when any push came from a tornado hazard,
    /// however many pushes the batch contains.
    /// </summary>
    protected override void HandlePushRandom(List<PushRandomData> datas)
    {
        base.HandlePushRandom(datas);

        bool isTornado = false;
        foreach(PushRandomData data in datas)
        {
            HazardObject hazard = data.interactor as HazardObject;

            if(hazard == null)
            {
                continue;
            }

            if(hazard.hazardIdentifier == HazardIdentifier.Tornado)
            {
                isTornado = true;
                break;
            }
        }

        if(isTornado)
        {
            playerData.MatchResolveData.OnTornado();
        }
    }

    /// <summary>
    /// After base handling, credits each paralyzing player once per data entry, so a player
    /// appearing twice is credited twice.
    /// </summary>
    protected override void HandleParalyze(List<ParalyzeData> datas)
    {
        base.HandleParalyze(datas);

        foreach(ParalyzeData data in datas)
        {
            PlayerObject player = data.interactor as PlayerObject;

            if(player == null)
            {
                continue;
            }

            player.playerData.MatchResolveData.OnParalyze();
        }
    }

    /// <summary>
    /// Each sabotage entry disables one random gear among those whose additionsRemoved is false,
    /// and stops early once none are left. The local selectedGear is the random pick and hides the
    /// field of the same name.
    /// </summary>
    protected override void HandleActiveSabotage(List<ActiveSabotageData> datas)
    {
        NewBoardAct boardAct = new QuickBoardAct(this, true);

        foreach (ActiveSabotageData data in datas)
        {

            BaseGear[] enabledGear = gears.WhereSafe(i => !i.additionsRemoved).ToArray();

            if (enabledGear.Length == 0)
            {
                break;
            }

            BaseGear selectedGear = enabledGear[BPRandom.Next(enabledGear.Length)];

            selectedGear.SetDisabled(true);

            new PlayAnimationEffects(boardAct, EffectsEvent.DisableGear(this, selectedGear.gearIndex));
        }
    }

    /// <summary>
    /// Pays out only for interactors not swindled before and records them. Gold is ceil(ante times
    /// 0.05) per new object, so an ante of 200 gives 10 each and 30 for three.
    /// </summary>
    protected override void HandlePassiveSwindle(List<PassiveSwindleData> datas)
    {
        List<PassiveSwindleData> acteciveDatas = datas.WhereSafeList(i => !swindledObjects.Contains(i.interactor.uniqueIdentifier));

        if(acteciveDatas.Count == 0)
        {
            return;
        }

        foreach (PassiveSwindleData data in acteciveDatas)
        {
            swindledObjects.Add(data.interactor.uniqueIdentifier);
        }

        QuickBoardAct boardAct = new QuickBoardAct(this, false);
        
        float matchAnte = DataManager.MatchAnteModel.GetMatchAnte(GameController.Instance.GameModeData.goldMatchAnte);

        int goldEarned = Mathf.CeilToInt(matchAnte * 0.05f) * acteciveDatas.Count;

        new PlayAnimationEffects(boardAct, EffectsEvent.FlyOff(this, FlyoffType.Gold, false, goldEarned.ToString()));
        new PlayAnimationEffects(boardAct, EffectsEvent.TriggerPassiveAbility(this));
        new PlayAnimationEffects(boardAct, EffectsEvent.Particle(this, ParticleType.PassiveSkill, 2));

        playerData.MatchResolveData.OnSwindle(acteciveDatas.Count);
    }

    /// <summary>
    /// Save data is built from the whole object; the restore constructor reads it back.
    /// </summary>
    public override BoardObjectSaveData CreateSaveData()
    {
        return new PlayerObjectSaveData(this);
    }

    public override string GetName()
    {
        return playerData.nickName;
    }

    /// <summary>
    /// Static so the constructor can pass it to the base constructor before the instance exists.
    /// </summary>
    public static ActionResultsIdentifier GetActionResultIdentifier(PlayerClassIdentifier playerClassIdentifier)
    {
        return DataManager.PlayerClassModel.GetActionResultsIdentifier(playerClassIdentifier);
    }

    /// <summary>
    /// Builds the class's default actions through the matching helper; a class with no case adds
    /// nothing. It then copies defaults into the current actions and always creates the cant-shoot
    /// actions, but makes them current only for the local player below the second level lock.
    /// </summary>
    public static void AddPlayerValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        switch (playerObject.classData.playerClass)
        {
            case PlayerClassIdentifier.Bandit:
                {
                    AddBanditValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Outlaw:
                {
                    AddOutlawValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Marauder:
                {
                    AddMarauderValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Pugilist:
                {
                    AddPugilistValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Sniper:
                {
                    AddSniperValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Survivalist:
                {
                    AddSurvivalistValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Trapper:
                {
                    AddTrapperValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Demolitionist:
                {
                    AddDemolitionistValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Hermit:
                {
                    AddHermitValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Desperado:
                {
                    AddDesperadoValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Bomber:
                {
                    AddBomberValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Thief:
                {
                    AddThiefValues(mapData, playerObject, fromSaveData);

                    break;
                }

            case PlayerClassIdentifier.Ghost:
                {
                    AddGhostValues(mapData, playerObject, fromSaveData);

                    break;
                }
        }

        // Respects the mount state at the time of the call, matching what OnHorseMountedChanged
        // would choose.
        playerObject.currentMoveAction = playerObject.horseMounted.GetValue() ? playerObject.defaultHorseMoveAction : playerObject.defaultMoveAction;
        playerObject.currentShootAction = playerObject.defaultShootAction;
        playerObject.currentReloadAction = playerObject.defaultReloadAction;
        playerObject.currentCantReloadAction = playerObject.defaultCantReloadAction;

        playerObject.defaultCantShootNoAmmoAction = new CantShootNoAmmoAction(mapData, playerObject);
        playerObject.defaultCantShootOutOfRangeAction = new CantShootOutOfRangeAction(mapData, playerObject);

        // Only the player on this device is compared to the level lock, so other players' pieces
        // never list the cant-shoot actions.
        if (playerObject.playerData.uid == PlayerProfile.Instance.UID)
        {
            int level = PlayerProfile.Instance.Level.value;
            DataManager.SettingsModel.TryGetValue(SettingsIdentifier.SecondLevelLock, out int levelLock);

            if (level < levelLock)
            {
                playerObject.currentCantShootNoAmmoAction = playerObject.defaultCantShootNoAmmoAction;
                playerObject.currentCantShootOutOfRangeAction = playerObject.defaultCantShootOutOfRangeAction;
            }
        }
    }

    /// <summary>
    /// Bandit: standard movement and reload with its own shoot action. On a fresh build it gets the
    /// Holdup passive, enabled with its effectiveness when one is found, and a six-shooter skill
    /// whose shot count is the first skill value.
    /// </summary>
    private static void AddBanditValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new BanditShootAction(mapData, playerObject);
        playerObject.defaultReloadAction = new StandardReloadAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new StandardCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "BanditCorpse00";
        playerObject.visualGhostIdentifier = "GhostBandit00";

        // The passive and skill blocks run only on fresh construction; on restore the skill comes
        // from save data instead.
        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if(DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_Holdup(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_Holdup(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                float[] values = DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity);

                short shots = (short)values[0];
                playerObject.activeSkill = new SixShooterSkill(mapData, playerObject, shots, active);
            }
        }
    }

    /// <summary>
    /// Outlaw: standard movement and reload with its own shoot action. It gets the Notorious
    /// passive, which HandleDeath checks when a wanted Outlaw dies, and an explosive-shots skill
    /// taking damage from the first skill value.
    /// </summary>
    private static void AddOutlawValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new OutlawShootAction(mapData, playerObject);
        playerObject.defaultReloadAction = new StandardReloadAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new StandardCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "OutlawCorpse00";
        playerObject.visualGhostIdentifier = "GhostOutlaw00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_Notorious(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_Notorious(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                short damage = (short)DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity)[0];
                playerObject.activeSkill = new ExplosiveShotsSkill(mapData, playerObject, damage, active);
            }
        }
    }

    /// <summary>
    /// Marauder: the Intimidate passive adds an IntimidateAilment only when an effectiveness value
    /// is found, and the slug-shot skill takes hit chance and force from the first two values.
    /// </summary>
    private static void AddMarauderValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new MarauderShootAction(mapData, playerObject);
        playerObject.defaultReloadAction = new StandardReloadAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new StandardCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "MarauderCorpse00";
        playerObject.visualGhostIdentifier = "GhostMarauder00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_Intimidate(playerObject, true);

                    new IntimidateAilment(mapData, playerObject, value, 1);
                }
                else
                {
                    BoardObjectAddition.AddPassive_Intimidate(playerObject, false);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);

                float[] values = DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity);

                short hitChance = (short)values[0];
                short force = (short)values[1];

                playerObject.activeSkill = new SlugShotSkill(mapData, playerObject, hitChance, force, active);
            }
        }
    }

    /// <summary>
    /// Pugilist: punching replaces shooting and no reload action is built, so its reload entries
    /// stay null. It gets the Reflexes passive and a comeback skill with a success rate.
    /// </summary>
    private static void AddPugilistValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new PugilistPunchAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new StandardCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "PugilistCorpse00";
        playerObject.visualGhostIdentifier = "GhostPugilist00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_Reflexes(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_Reflexes(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                short successRate = (short)DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity)[0];
                playerObject.activeSkill = new ComebackSkill(mapData, playerObject, successRate, active);
            }
        }
    }

    /// <summary>
    /// Sniper: the effectiveness is read as a short, and an OutOfSightAilment is added only when it
    /// is above zero. The Ricochet skill takes a hit chance.
    /// </summary>
    private static void AddSniperValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new SniperShootAction(mapData, playerObject);
        playerObject.defaultReloadAction = new StandardReloadAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new StandardCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "SniperCorpse00";
        playerObject.visualGhostIdentifier = "GhostSniper00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out short value))
                {
                    BoardObjectAddition.AddPassive_OutOfSight(playerObject, true, value);

                    if (value > 0)
                    {
                        new OutOfSightAilment(mapData, playerObject, 3, value);
                    }
                }
                else
                {
                    BoardObjectAddition.AddPassive_OutOfSight(playerObject, false, value);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                short hitChance = (short)DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity)[0];
                playerObject.activeSkill = new RicochetSkill(mapData, playerObject, hitChance, active);
            }
        }
    }

    /// <summary>
    /// Survivalist: no reload action; ammo comes back through HandleArrowUp. The Fletcher passive
    /// raises both maxAmmo and ammo by its value, so base ammo 3 with value 2 becomes 5 of 5.
    /// Energy burst takes damage and extra ammo.
    /// </summary>
    private static void AddSurvivalistValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new SurvivalistFireAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new PickupCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "SurvivalistCorpse00";
        playerObject.visualGhostIdentifier = "GhostSurvivalist00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out short value))
                {
                    playerObject.maxAmmo.QuickSetValue((short)(playerObject.maxAmmo.GetValue() + value));
                    playerObject.ammo.QuickSetValue((short)(playerObject.ammo.GetValue() + value));

                    BoardObjectAddition.AddPassive_Fletcher(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_Fletcher(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);

                float[] values = DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity);

                short damage = (short)values[0];
                short extraAmmo = (short)values[1];

                playerObject.activeSkill = new EnergyBurstSkill(mapData, playerObject, damage, extraAmmo, active);
            }
        }
    }

    /// <summary>
    /// Trapper: its own move actions and no shoot or reload action; its cant-reload action is the
    /// out-of-ammo variant. It gets the LightFoot passive and a check-for-traps skill with no extra
    /// values.
    /// </summary>
    private static void AddTrapperValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new TrapperMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new TrapperHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new OutOfAmmoCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "TrapperCorpse00";
        playerObject.visualGhostIdentifier = "GhostTrapper00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_LightFoot(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_LightFoot(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                playerObject.activeSkill = new CheckForTrapsSkill(mapData, playerObject, active);
            }
        }
    }

    /// <summary>
    /// Hermit: no reload action; ammo returns through HandleSpearUp. It gets the AnimalWhisperer
    /// passive and a whittle skill taking a block count from the first value.
    /// </summary>
    private static void AddHermitValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new HermitShootAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new PickupCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "HermitCorpse00";
        playerObject.visualGhostIdentifier = "GhostHermit00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_AnimalWhisperer(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_AnimalWhisperer(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                
                short xBlocks = (short)DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity)[0];
                
                playerObject.activeSkill = new WittleSkill(mapData, playerObject, xBlocks, active);
            }
        }
    }

    /// <summary>
    /// Desperado: standard movement and reload with its own shoot action, the FastFingers passive
    /// and a smoking-guns skill with no extra values.
    /// </summary>
    private static void AddDesperadoValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new DesperadoShootAction(mapData, playerObject);
        playerObject.defaultReloadAction = new StandardReloadAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new StandardCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "DesperadoCorpse00";
        playerObject.visualGhostIdentifier = "GhostDesperado00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_FastFingers(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_FastFingers(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                playerObject.activeSkill = new SmokingGunsSkill(mapData, playerObject, active);
            }
        }
    }

    /// <summary>
    /// Demolitionist: its own throw and reload actions. The reload counter and the TNT
    /// spawn-on-death ailment are added on every fresh build, whatever the match rules. It gets the
    /// ThickSkin passive and a short-fuse skill taking a chance.
    /// </summary>
    private static void AddDemolitionistValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultShootAction = new DemolitionistThrowAction(mapData, playerObject);
        playerObject.defaultReloadAction = new DemolitionistReloadAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new StandardCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "DemolitionistCorpse00";
        playerObject.visualGhostIdentifier = "GhostDemolitionist00";

        if (!fromSaveData)
        {
            new DemolitionistReloadCounter(mapData, playerObject, 3);
            new SpawnOnDeathAilmentAmmo(mapData, playerObject, MapSpawnObjectType.Resolve, (short)ResolveIdentifier.TNT);

            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_ThickSkin(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_ThickSkin(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                float[] values = DataManager.ClassUpgradeModel.GetActiveSkillValues(playerObject.classData.playerClass, playerObject.classData.rarity);

                short chance = (short)values[0];
                playerObject.activeSkill = new ShortFuseSkill(mapData, playerObject, chance, active);
            }
        }
    }

    /// <summary>
    /// Bomber: its own move actions and no shoot or reload action; ammo returns through
    /// HandleMineUp. It gets the Stockpile passive and a trigger-happy skill.
    /// </summary>
    private static void AddBomberValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new BomberMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new BomberHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new OutOfAmmoCantReloadAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "BomberCorpse00";
        playerObject.visualGhostIdentifier = "GhostBomber00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_Stockpile(playerObject, true, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_Stockpile(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                playerObject.activeSkill = new TriggerHappySkill(mapData, playerObject, active);
            }
        }
    }

    /// <summary>
    /// Thief: no reload action; ammo returns through HandleKnifeUp. The Swindle passive adds a
    /// SwindleAilment only when an effectiveness value is found, which HandlePassiveSwindle pays
    /// on, and the Sabotage skill goes with it.
    /// </summary>
    private static void AddThiefValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new StandardMoveAction(mapData, playerObject);
        playerObject.defaultHorseMoveAction = new StandardHorseMountedMoveAction(mapData, playerObject);
        playerObject.defaultCantReloadAction = new PickupCantReloadAction(mapData, playerObject);
        playerObject.defaultShootAction = new ThiefWeaponAction(mapData, playerObject);

        playerObject.visualCorpseIdentifier = "ThiefCorpse00";
        playerObject.visualGhostIdentifier = "GhostThief00";

        if (!fromSaveData)
        {
            MatchRules matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;

            if (matchRules.allowSkillsPassive)
            {
                if (DataManager.ClassUpgradeModel.TryGetPrimaryPassiveEffectiveness(playerObject.classData.playerClass, playerObject.classData.rarity, out float value))
                {
                    BoardObjectAddition.AddPassive_Swindle(playerObject, true, value);

                    new SwindleAilment(mapData, playerObject, value);
                }
                else
                {
                    BoardObjectAddition.AddPassive_Swindle(playerObject, false, 0);
                }
            }

            if (matchRules.allowSkillsActive)
            {
                bool active = DataManager.ClassUpgradeModel.GetActiveSkillUnlocked(playerObject.classData.playerClass, playerObject.classData.rarity);
                playerObject.activeSkill = new SabotageSkill(mapData, playerObject, active);
            }
        }
    }

    /// <summary>
    /// Ghost: only a foot move action. It has no horse move, visuals, passive or skill, so while
    /// mounted its current move action would be null.
    /// </summary>
    private static void AddGhostValues(MapData mapData, PlayerObject playerObject, bool fromSaveData)
    {
        playerObject.defaultMoveAction = new GhostMoveAction(mapData, playerObject);
    }

    /// <summary>
    /// Range and targeting type go back to their LateVariable defaults here; ammo and movement are
    /// not reset by this method.
    /// </summary>
    protected override void SubRecalculate()
    {
        minRange.RevertToDefault();
        maxRange.RevertToDefault();
        targetingType.RevertToDefault();
    }
}
