/*
 * Base model for a board piece: it turns gameplay interactions into queued board acts, ailments
 * and animation events. An action is resolved through the data model. HandleInteraction with an
 * ActionResultsIdentifier expands into setting identifiers, and each one becomes a category plus
 * an InteractionData list. Listeners are then notified, and a switch routes the list to a
 * per-category pair of methods: one parses each entry's extraData into a typed struct, the other
 * is an overridable virtual that acts on that list. Position lives in a LateVariable whose change
 * handler keeps tile, board and removed-object lists in step. Stat rebuilds are batched:
 * MarkRecalculate queues the object once on BoardManager's shared list, and Recalculate reverts
 * stats to their defaults before every ailment reapplies. Objects are identified by a short that
 * converts implicitly to and from int, which is how the many (int)this arguments reach the act and
 * effect classes.
 */
using System.Collections.Generic;
using LinqExtensions;
using ParseExtensions;
using UnityEngine;
using IdentifierExtensions;
using System;

/// <summary>
/// Concrete subclasses must supply identifier matching, naming, ToString and save data. Everything
/// else is shared behaviour they can extend through the protected virtual handlers and the Sub
/// hooks.
/// </summary>
public abstract class BoardObject
{
    public int latestIteration;

    public bool firstIterationOnly = false;

    public bool useVisibleToPlayers;

    /// <summary>
    /// Player uids this object is hidden from. OverrideVisibility replaces the whole list rather
    /// than adding to it, and GetDangerousTiles returns nothing for a player listed here.
    /// </summary>
    public List<long> invisibleToUIDs = new List<long>();

    /// <summary>
    /// Active ailments. The Pre/Mid/PostPriority hooks walk this list from the end, Recalculate
    /// reapplies each entry after stats revert, and AilmentsChanged derives the Afflicted state
    /// from it.
    /// </summary>
    public List<BaseAilment> ailments = new List<BaseAilment>();

    /// <summary>
    /// Holds at most one addition per exact runtime type, because AddAddition keys by GetType() and
    /// ignores a second instance of a type already present. Lookups through
    /// ContainsAddition&lt;T&gt; must therefore name that exact type; a base type will not find a
    /// derived instance.
    /// </summary>
    public Dictionary<Type, BoardObjectAddition> additions = new Dictionary<Type, BoardObjectAddition>();

    public readonly MapData mapData;

    public readonly MapSpawnObjectType mapSpawnObjectType;

    /// <summary>
    /// Read once from ActionResultsModel for the relationship given at construction. Being
    /// readonly, it does not follow later changes to relationshipIdentifier.
    /// </summary>
    public readonly short calculationPriority;

    /// <summary>
    /// Like calculationPriority, this is fixed from the construction-time relationship.
    /// </summary>
    public readonly bool blocksThiefThrow;

    /// <summary>
    /// Struggle power comes from the model for the current relationship value. An unlocked
    /// PassiveBrassKnuckles addition lifts it to a floor of 2: a model value of 0 or 1 becomes 2,
    /// while 3 stays 3.
    /// </summary>
    public int strugglePower
    {
        get
        {
            short power = DataManager.ActionResultsModel.GetStrugglePower(relationshipIdentifier.GetValue());
            PassiveBrassKnuckles passiveBrassKnuckles;
            // ContainsAddition reports a locked passive skill as absent, so a locked knuckles
            // addition gives no floor.
            if (ContainsAddition(out passiveBrassKnuckles) && power < 2)
            {
                power = 2;
            }
            return power;
        }
    }

    public short noiseRadius;

    public Tile lookAtTile;

    public bool save = true;

    /// <summary>
    /// Each LateVariable below except dead, remove and currentPosition is reset with
    /// RevertToDefault on every Recalculate before ailments reapply. Changes that ailments make
    /// through ApplyAilment are therefore rebuilt from the defaults each time.
    /// </summary>
    public LateVariable<ActionResultsIdentifier> relationshipIdentifier;

    public LateVariable<short> movement;

    public LateVariable<short> moveableHeight;

    public LateVariable<short> blockingHeight;

    public LateVariable<bool> canMove;

    public LateVariable<bool> horseMounted;

    public LateVariable<bool> canAct;

    public LateVariable<bool> dead;

    public LateVariable<bool> remove;

    public LateVariable<Tile> currentPosition;

    /// <summary>
    /// Objects credited alongside this one. GetReponsible follows these links transitively, and
    /// HandleScorePoint forwards scores to every object found.
    /// </summary>
    public List<BoardObject> responsibleObjects = new List<BoardObject>();

    /// <summary>
    /// Extra tiles whose boardObjects lists also hold this object while it is on the board.
    /// OnCurrentPositionChanged only updates them when the object enters or leaves the board, not
    /// on ordinary moves between tiles.
    /// </summary>
    public Tile[] adjacentPositions;

    /// <summary>
    /// Raised by HandleInteraction(CategoryType, ...) before the category is handled: the
    /// per-instance event first, then the static one. The static event lets one listener observe
    /// every interaction on any board object.
    /// </summary>
    public delegate void HandleEvent(BoardObject interactor, CategoryType categoryType, List<InteractionData> interactionData);

    public event HandleEvent onHandleInteractionEventLocal;

    public static event HandleEvent onHandleInteractionEventGlobal;

    /// <summary>
    /// Each nested struct below parses one category's InteractionData by fixed extraData positions,
    /// so the settings data must supply at least as many entries as the struct indexes. Some
    /// structs keep both the immediate responsible interactor and its GetSourceObject() result;
    /// others keep only one of them.
    /// </summary>
    protected struct DeathData
    {
        public BoardObject interactor;

        public BoardObject sourceInteractor;

        public bool showCorpse;

        public DeathData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            sourceInteractor = interactionData.responsibleInteractor.GetSourceObject();
            // Case-insensitive check: "True" and "TRUE" both ask for a corpse, and any other text
            // does not.
            showCorpse = interactionData.extraData[0].ToLower().Equals("true");
        }
    }

    protected struct PushData
    {
        public BoardObject interactor;

        public PushData(InteractionData interactionData)
        {
            // The pusher is reduced to GetSourceObject(), so the Push animation receives that
            // object rather than the direct interactor.
            interactor = interactionData.responsibleInteractor.GetSourceObject();
        }
    }

    protected struct StruggleData
    {
        public BoardObject interactor;

        public StruggleData(InteractionData interactionData)
        {
            // As with pushing, the struggle animation is credited to the source object.
            interactor = interactionData.responsibleInteractor.GetSourceObject();
        }
    }

    public struct ScorePointData
    {
        public BoardObject interactor;

        public int scoreModifier;

        public ScorePointData(InteractionData interactionData)
        {
            // extraData[0] supplies the score change through the TryParseInt extension.
            interactionData.extraData[0].TryParseInt(out scoreModifier);
            interactor = interactionData.responsibleInteractor.GetSourceObject();
        }
    }

    protected struct BleedData
    {
        public BoardObject interactor;

        public BoardObject sourceInteractor;

        public short deathTimer;

        public BleedData(InteractionData interactionData)
        {
            // short.Parse throws a FormatException on non-numeric text. The TryParse calls in most
            // other structs instead leave 0 on failure.
            deathTimer = short.Parse(interactionData.extraData[0]);
            sourceInteractor = interactionData.responsibleInteractor.GetSourceObject();
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct SnareData
    {
        public BoardObject interactor;

        public BoardObject sourceInteractor;

        public short snareDuration;

        public SnareData(InteractionData interactionData)
        {
            // Like BleedData, a malformed duration throws here instead of defaulting.
            snareDuration = short.Parse(interactionData.extraData[0]);
            interactor = interactionData.responsibleInteractor;
            sourceInteractor = interactionData.responsibleInteractor.GetSourceObject();
        }
    }

    protected struct RemoveData
    {
        public BoardObject interactor;

        public RemoveData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct PushRandomData
    {
        public BoardObject interactor;

        public PushRandomData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct StuckData
    {
        public BoardObject interactor;

        public BoardObject sourceInteractor;

        public StuckData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            sourceInteractor = interactionData.responsibleInteractor.GetSourceObject();
        }
    }

    protected struct PoisonData
    {
        public BoardObject interactor;

        public BoardObject sourceInteractor;

        public short deathTimer;

        public bool playHit;

        public PoisonData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            sourceInteractor = interactionData.responsibleInteractor.GetSourceObject();
            // A failed parse leaves deathTimer at 0.
            short.TryParse(interactionData.extraData[0], out deathTimer);
            // Exact, case-sensitive comparison: only the lowercase string "true" plays the hit.
            // DeathData and VisibilityData, by contrast, lowercase first.
            playHit = interactionData.extraData[1] == "true";
        }
    }

    protected struct MountHorseData
    {
        public BoardObject interactor;

        public short movementPoints;

        public float buckChance;

        public ActionResultsIdentifier relationshipIdentifier;

        public MountHorseData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out movementPoints);
            interactionData.extraData[1].TryParseFloat(out buckChance);
            // Three entries are read: movement points, buck chance, and an ActionResultsIdentifier
            // that is passed on to HorseMountedAilment.
            relationshipIdentifier = interactionData.extraData[2].ParseIdentifierEnum<ActionResultsIdentifier>();
        }
    }

    protected struct VisibilityData
    {
        public BoardObject interactor;

        public bool visible;

        public VisibilityData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            // Case-insensitive like DeathData; a single entry with "true" is enough for
            // HandleVisibility to show the object.
            visible = interactionData.extraData[0].ToLower().Equals("true");
        }
    }

    protected struct KnockbackData
    {
        public BoardObject interactor;

        public Tile sourceLocation;

        public int knockbackAmount;

        public KnockbackData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            // The source location is the previous value of the interactor's position, not its
            // current one. HandleKnockback measures the push direction from this tile.
            sourceLocation = interactionData.responsibleInteractor.currentPosition.GetPreviousValue();
            // A failed parse leaves knockbackAmount at 0, which makes HandleKnockback move
            // nothing.
            int.TryParse(interactionData.extraData[0], out knockbackAmount);
        }
    }

    protected struct AdjustAmmoData
    {
        public BoardObject interactor;

        public short ammoDifference;

        public AdjustAmmoData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out ammoDifference);
        }
    }

    protected struct ArrowUpData
    {
        public BoardObject interactor;

        public short ammoDifference;

        public ArrowUpData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out ammoDifference);
        }
    }

    protected struct SpearUpData
    {
        public BoardObject interactor;

        public short ammoDifference;

        public SpearUpData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out ammoDifference);
        }
    }

    protected struct KnifeUpData
    {
        public BoardObject interactor;

        public short ammoDifference;

        public KnifeUpData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out ammoDifference);
        }
    }

    protected struct MineUpData
    {
        public BoardObject interactor;

        public short ammoDifference;

        public MineUpData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out ammoDifference);
        }
    }

    protected struct SleepData
    {
        public BoardObject interactor;

        public short sleepDuration;

        public bool isPunish;

        public SleepData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out sleepDuration);
            // Punish is detected from the setting identifier itself, not from extraData.
            isPunish = interactionData.actionSettingsIdentifier == ActionSettingsIdentifier.Punish;
        }
    }

    protected struct ConfuseData
    {
        public BoardObject interactor;

        public short confuseDuration;

        public ConfuseData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out confuseDuration);
        }
    }

    protected struct ParticleData
    {
        public BoardObject interactor;

        public ParticleType particleType;

        public float particleDuration;

        public ParticleData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            // Two entries are read: the particle type parsed by name and its duration.
            particleType = interactionData.extraData[0].ParseIdentifierEnum<ParticleType>();
            interactionData.extraData[1].TryParseFloat(out particleDuration);
        }
    }

    protected struct ActionRelayData
    {
        public BoardObject interactor;

        public short actionRelayDuration;

        public ActionSettingsIdentifier triggerIdentifier;

        public ActionSettingsIdentifier relayIdentifier;

        public ActionRelayData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out actionRelayDuration);
            // Three entries are read: how long the relay lasts, and two setting identifiers that
            // are handed unchanged to ActionRelayAilment.
            triggerIdentifier = interactionData.extraData[1].ParseIdentifierEnum<ActionSettingsIdentifier>();
            relayIdentifier = interactionData.extraData[2].ParseIdentifierEnum<ActionSettingsIdentifier>();
        }
    }

    protected struct CustomTriggerData
    {
        public BoardObject interactor;

        public CustomTriggerData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct ParalyzeData
    {
        public BoardObject interactor;

        public short paralyzeDuration;

        public ParalyzeData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
            short.TryParse(interactionData.extraData[0], out paralyzeDuration);
        }
    }

    protected struct BurnData
    {
        public BoardObject interactor;

        public BoardObject sourceInteractor;

        public short deathTimer;

        public BurnData(InteractionData interactionData)
        {
            // Throws on malformed text, as BleedData does.
            deathTimer = short.Parse(interactionData.extraData[0]);
            sourceInteractor = interactionData.responsibleInteractor.GetSourceObject();
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct PassiveThickSkinData
    {
        public BoardObject interactor;

        public PassiveThickSkinData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct PassiveReflexesData
    {
        public BoardObject interactor;

        public PassiveReflexesData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct ActiveComebackData
    {
        public BoardObject interactor;

        public ActiveComebackData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct ActiveSabotageData
    {
        public BoardObject interactor;

        public ActiveSabotageData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    protected struct PassiveSwindleData
    {
        public BoardObject interactor;

        public PassiveSwindleData(InteractionData interactionData)
        {
            interactor = interactionData.responsibleInteractor;
        }
    }

    /// <summary>
    /// Set by MarkRecalculate and cleared by Recalculate. It keeps the object from entering the
    /// shared MarkedRecalculate list twice between recalculations.
    /// </summary>
    private bool recalculate = false;

    /// <summary>
    /// These accessors return null when no BoardManager exists in the scene, so callers have to
    /// check before use.
    /// </summary>
    private EffectsCollector AnimationCollector
    {
        get
        {
            return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.AnimationCollector : null;
        }
    }

    private List<Action> FinalizeCallbacks
    {
        get
        {
            return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.FinalizeCallbacks : null;
        }
    }

    private List<BoardObject> MarkedRecalculate
    {
        get
        {
            return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.MarkedRecalculate : null;
        }
    }

    /// <summary>
    /// Set to true whenever the object lands on a tile, alongside its registration with
    /// ResolveTileCollector.
    /// </summary>
    public bool resolve = false;

    public bool punished = false;

    /// <summary>
    /// Identifier used by both implicit int conversions, so every (int)this in the handlers passes
    /// this value. The 1 is only the field default until a constructor assigns it.
    /// </summary>
    public short uniqueIdentifier = 1;

    /// <summary>
    /// Static counter shared by all board objects; the first constructor post-increments it when
    /// asked for a new identifier. The save-data constructor restores a stored identifier and
    /// leaves this counter as it is.
    /// </summary>
    public static short currentUniqueIdentifier = 1;

    /// <summary>
    /// Null or empty means HandleDeathCallback spawns no corpse.
    /// </summary>
    protected string visualCorpseIdentifier;

    public string visualIdentifier;

    /// <summary>
    /// Keeps the registries in step with the position: the old and new tile lists, mapData's live
    /// and removed lists, and the adjacent tiles. A null new value means the object has left the
    /// board; a null old value means it has just arrived.
    /// </summary>
    public virtual void OnCurrentPositionChanged(Tile oldValue, Tile newValue, object extraData)
    {
        if (oldValue != null)
        {
            oldValue.boardObjects.Remove(this);
            if (newValue == null)
            {
                // Leaving the board moves the object from the live list into removedBoardObjects
                // and drops it from its adjacent tiles.
                mapData.boardObjects.Remove(this);
                mapData.removedBoardObjects.Add(this);
                foreach (Tile adjacentTile in adjacentPositions)
                {
                    adjacentTile.boardObjects.Remove(this);
                }
            }
        }
        if (newValue != null)
        {
            // Any landing on a tile flags the object and hands it to BoardManager's
            // ResolveTileCollector. This line reads Instance without the Exists check used by the
            // properties above.
            resolve = true;
            SingleSceneSingleton<BoardManager>.Instance.ResolveTileCollector.AddResolve(this);
            newValue.boardObjects.Add(this);
            if (oldValue == null)
            {
                // Arriving from off the board reverses the leave branch: the object goes back into
                // the live list, out of the removed list, and onto its adjacent tiles.
                mapData.boardObjects.Add(this);
                mapData.removedBoardObjects.Remove(this);
                foreach (Tile adjacentTile in adjacentPositions)
                {
                    adjacentTile.boardObjects.Add(this);
                }
            }
        }
    }

    /// <summary>
    /// Stats that depend on the relationship are read from ActionResultsModel first. The
    /// LateVariables are then created with their defaults, and only after that is the position
    /// handler attached and the starting tile set.
    /// </summary>
    public BoardObject(MapData mapData, MapSpawnObjectType mapSpawnObjectType, ActionResultsIdentifier relationshipIdentifier, Tile startingPosition, Tile[] adjacentPositions, short uniqueIdentifier)
    {
        this.mapData = mapData;
        this.mapSpawnObjectType = mapSpawnObjectType;
        this.adjacentPositions = adjacentPositions;
        // -1 (the constructors' default) takes the next free identifier, as a reserved one would.
        this.uniqueIdentifier = uniqueIdentifier == -1 ? currentUniqueIdentifier++ : uniqueIdentifier;
        this.calculationPriority = DataManager.ActionResultsModel.GetCalculationPriority(relationshipIdentifier);
        short moveableHeight = DataManager.ActionResultsModel.GetMoveableHeight(relationshipIdentifier);
        short blockingHeight = DataManager.ActionResultsModel.GetBlockingHeight(relationshipIdentifier);
        this.blocksThiefThrow = DataManager.ActionResultsModel.GetBlocksThiefThrow(relationshipIdentifier);
        this.relationshipIdentifier = new LateVariable<ActionResultsIdentifier>(relationshipIdentifier);
        this.movement = new LateVariable<short>(0);
        this.moveableHeight = new LateVariable<short>(moveableHeight);
        this.blockingHeight = new LateVariable<short>(blockingHeight);
        this.currentPosition = new LateVariable<Tile>(null);
        this.dead = new LateVariable<bool>(false);
        this.remove = new LateVariable<bool>(false);
        this.canMove = new LateVariable<bool>(true);
        this.horseMounted = new LateVariable<bool>(false);
        this.canAct = new LateVariable<bool>(true);
        // The handler is attached before the starting tile is set. This lets the initial placement
        // go through the same registration with tiles and map lists as later moves.
        this.currentPosition.onValueChange += OnCurrentPositionChanged;
        resolve = false;
        this.currentPosition.QuickSetValue(startingPosition);
        save = true;
        firstIterationOnly = false;
        punished = false;
    }

    /// <summary>
    /// Rebuilds an object from save data. Relationship, dead, punished, noiseRadius, visual
    /// identifier, invisibility, adjacency, position and additions are restored. Movement, canMove,
    /// canAct, horseMounted and remove start from their defaults.
    /// </summary>
    public BoardObject(MapData mapData, BoardObjectSaveData saveData)
    {
        this.mapData = mapData;
        mapSpawnObjectType = saveData.mapSpawnObjectType;
        uniqueIdentifier = saveData.uniqueIdentifier;
        visualIdentifier = saveData.visualIdentifier;
        this.noiseRadius = saveData.noiseRadius;
        calculationPriority = DataManager.ActionResultsModel.GetCalculationPriority(saveData.relationshipIdentifier);
        short moveableHeight = DataManager.ActionResultsModel.GetMoveableHeight(saveData.relationshipIdentifier);
        short blockingHeight = DataManager.ActionResultsModel.GetBlockingHeight(saveData.relationshipIdentifier);
        this.blocksThiefThrow = DataManager.ActionResultsModel.GetBlocksThiefThrow(saveData.relationshipIdentifier);
        this.relationshipIdentifier = new LateVariable<ActionResultsIdentifier>(saveData.relationshipIdentifier);
        this.movement = new LateVariable<short>(0);
        this.moveableHeight = new LateVariable<short>(moveableHeight);
        this.blockingHeight = new LateVariable<short>(blockingHeight);
        currentPosition = new LateVariable<Tile>(null);
        this.dead = new LateVariable<bool>(saveData.dead);
        this.remove = new LateVariable<bool>(false);
        this.canMove = new LateVariable<bool>(true);
        this.horseMounted = new LateVariable<bool>(false);
        this.canAct = new LateVariable<bool>(true);
        // adjacentPositionsX and adjacentPositionsY are parallel arrays, and each pair is turned
        // back into a tile. Y therefore needs at least as many entries as X.
        adjacentPositions = new Tile[saveData.adjacentPositionsX.Length];
        for (int i = 0; i < saveData.adjacentPositionsX.Length; i++)
        {
            adjacentPositions[i] = mapData.GetTile(saveData.adjacentPositionsX[i], saveData.adjacentPositionsY[i]);
        }
        foreach (long invisibleToUID in saveData.invisibleToUIDs)
        {
            invisibleToUIDs.Add(invisibleToUID);
        }
        this.currentPosition.onValueChange += this.OnCurrentPositionChanged;
        // short.MinValue in currentPositionX marks an object saved while off the board. It goes
        // straight into removedBoardObjects with a null position, and the position handler is not
        // invoked for it.
        if (saveData.currentPositionX == short.MinValue)
        {
            mapData.removedBoardObjects.Add(this);
        }
        else
        {
            this.currentPosition.QuickSetValue(mapData.GetTile(saveData.currentPositionX, saveData.currentPositionY));
        }
        resolve = false;
        save = true;
        firstIterationOnly = false;
        punished = saveData.punished;
        // Additions are loaded last, after position and state are in place, and each one receives
        // this object.
        foreach (AdditionSaveData additionSaveData in saveData.additions)
        {
            additionSaveData.LoadSaveData(mapData, this);
        }
    }

    private void TriggerOnHandleInteractionEvent(CategoryType categoryType, List<InteractionData> interactionData)
    {
        if (this.onHandleInteractionEventLocal != null)
        {
            this.onHandleInteractionEventLocal(this, categoryType, interactionData);
        }
        if (BoardObject.onHandleInteractionEventGlobal != null)
        {
            BoardObject.onHandleInteractionEventGlobal(this, categoryType, interactionData);
        }
    }

    /// <summary>
    /// Looks up what this object's current relationship does when it meets the given action. Each
    /// resulting setting identifier is then handled in list order through the overload below.
    /// </summary>
    public void HandleInteraction(BoardObject interactor, ActionResultsIdentifier actionResultsIdentifier)
    {
        InteractionResults result = DataManager.ActionResultsModel.GetResult(relationshipIdentifier.GetValue(), actionResultsIdentifier);
        foreach (ActionSettingsIdentifier interactionResult in result.resultsFirstWithSecond)
        {
            HandleInteraction(interactor, interactionResult);
        }
    }

    /// <summary>
    /// Wraps one setting in a single-element InteractionData list, so a lone setting follows the
    /// same path as batched ones.
    /// </summary>
    public void HandleInteraction(BoardObject interactor, ActionSettingsIdentifier interactionResult)
    {
        CategoryDetails result = DataManager.ActionSettingsModel.GetCategoryDetails(interactionResult);
        HandleInteraction(result.categoryType, new List<InteractionData>
        {
            new InteractionData(interactor, result.actionSettingsIdentifier, result.extraData)
        });
    }

    /// <summary>
    /// Listeners are notified before dispatch, so they see the data before any effects are queued.
    /// A category without a case here only raises the events.
    /// </summary>
    public virtual void HandleInteraction(CategoryType categoryType, List<InteractionData> interactionData)
    {
        this.TriggerOnHandleInteractionEvent(categoryType, interactionData);
        switch (categoryType)
        {
            case CategoryType.Death:
                this.HandleDeath(interactionData);
                break;
            case CategoryType.Push:
                this.HandlePush(interactionData);
                break;
            case CategoryType.Score:
                this.HandleScorePoint(interactionData);
                break;
            case CategoryType.Bleed:
                this.HandleBleed(interactionData);
                break;
            case CategoryType.Bound:
                this.HandleSnare(interactionData);
                break;
            case CategoryType.Struggle:
                this.HandleStruggle(interactionData);
                break;
            case CategoryType.Remove:
                this.HandleRemove(interactionData);
                break;
            case CategoryType.Poison:
                this.HandlePoison(interactionData);
                break;
            case CategoryType.MountHorse:
                this.HandleMountHorse(interactionData);
                break;
            case CategoryType.PushRandom:
                this.HandlePushRandom(interactionData);
                break;
            case CategoryType.Stuck:
                this.HandleStuck(interactionData);
                break;
            case CategoryType.Visibility:
                this.HandleVisibility(interactionData);
                break;
            case CategoryType.Knockback:
                this.HandleKnockback(interactionData);
                break;
            case CategoryType.AdjustAmmo:
                this.HandleAdjustAmmo(interactionData);
                break;
            case CategoryType.ArrowUp:
                this.HandleArrowUp(interactionData);
                break;
            case CategoryType.SpearUp:
                this.HandleSpearUp(interactionData);
                break;
            case CategoryType.MineUp:
                this.HandleMineUp(interactionData);
                break;
            case CategoryType.KnifeUp:
                this.HandleKnifeUp(interactionData);
                break;
            case CategoryType.Sleep:
                this.HandleSleep(interactionData);
                break;
            case CategoryType.Confuse:
                this.HandleConfuse(interactionData);
                break;
            case CategoryType.CustomTrigger:
                this.HandleCustomTrigger(interactionData);
                break;
            case CategoryType.Paralyze:
                this.HandleParalyze(interactionData);
                break;
            case CategoryType.PassiveThickSkin:
                this.HandlePassiveThickSkin(interactionData);
                break;
            case CategoryType.PassiveReflexes:
                this.HandlePassiveReflexes(interactionData);
                break;
            case CategoryType.ActiveComeback:
                this.HandleActiveComeback(interactionData);
                break;
            case CategoryType.Burn:
                this.HandleBurn(interactionData);
                break;
            case CategoryType.ActionRelay:
                this.HandleActionRelay(interactionData);
                break;
            case CategoryType.ActiveSabotage:
                this.HandleActiveSabotage(interactionData);
                break;
            case CategoryType.PassiveSwindle:
                this.HandlePassiveSwindle(interactionData);
                break;
            case CategoryType.Particle:
                this.HandleParticle(interactionData);
                break;
        }
    }

    /// <summary>
    /// Each category's private overload converts every InteractionData, in order, into that
    /// category's struct and passes the list to the protected virtual of the same name. Subclasses
    /// override the virtual, not the parser.
    /// </summary>
    private void HandleDeath(List<InteractionData> interactionDatas)
    {
        List<DeathData> datas = new List<DeathData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new DeathData(interactionData));
        }
        this.HandleDeath(datas);
    }

    /// <summary>
    /// Queues a death act with the corpse callback, then dead and remove set to true, movement
    /// disabled and the position cleared. When applied, clearing the position runs
    /// OnCurrentPositionChanged and moves the object into removedBoardObjects.
    /// </summary>
    protected virtual void HandleDeath(List<DeathData> datas)
    {
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, false);
        quickBoardAct.SetPreventivePreset_Death();
        // A corpse is shown only when no entry asks to hide it. For example, entries true, true,
        // false give no corpse.
        bool showCorpse = !datas.AnySafe(i => !i.showCorpse);
        // The callback is attached before the position is cleared, because HandleDeathCallback
        // reads currentPosition to find where the corpse goes.
        new CallbackEffects(quickBoardAct, new Action<object[]>(this.HandleDeathCallback), new object[]
        {
            showCorpse
        });
        new AdjustValueEffects(quickBoardAct, this.dead.CreateValueChangeObject(true));
        new AdjustValueEffects(quickBoardAct, this.remove.CreateValueChangeObject(true));
        new AdjustValueEffects(quickBoardAct, this.canMove.CreateValueChangeObject(false));
        new AdjustValueEffects(quickBoardAct, this.currentPosition.CreateValueChangeObject(null));
    }

    protected virtual void HandleDeathCallback(object[] data)
    {
        bool showCorpse = (bool)data[0];
        // A corpse needs both a corpse visual identifier on this object and agreement from every
        // death entry; otherwise a plain death is played.
        if (!string.IsNullOrEmpty(this.visualCorpseIdentifier) && showCorpse)
        {
            Tile deathTile = this.currentPosition.GetValue();
            BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ObstaclesIdentifier.Corpse, this.visualCorpseIdentifier);
            // The corpse is built with no adjacent tiles. It is placed through a separate
            // FinalizeBoardAct rather than the death act.
            BoardObject boardObject = boardObjectIdentifier.CreateBoardObject(new Tile[0]);

            // This Death event receives both this object's identifier and the corpse's reserved
            // identifier, together with the death tile.
            EffectsEvent.Death(
                (int)this,
                (int)boardObjectIdentifier.reservedIdentifier,
                deathTile,
                true
            );
            FinalizeBoardAct finalizeBoardAct = new FinalizeBoardAct((int)this);
            new AdjustValueEffects(finalizeBoardAct, boardObject.currentPosition.CreateValueChangeObject(deathTile));
        }
        else
        {
            EffectsEvent.Death((int)this, true);
        }
    }

    private void HandlePush(List<InteractionData> interactionDatas)
    {
        List<PushData> datas = new List<PushData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new PushData(interactionData));
        }
        this.HandlePush(datas);
    }

    /// <summary>
    /// Pushes the object back onto its previous tile. A random free neighbouring tile is chosen
    /// instead when there is no previous tile, when it is not a neighbour of the current tile, or
    /// when it blocks at this object's moveable height.
    /// </summary>
    protected virtual void HandlePush(List<PushData> datas)
    {
        Tile destinationTile = this.currentPosition.GetPreviousValue();
        Tile currentTile = this.currentPosition.GetValue();
        if (destinationTile == null || !currentTile.neighboringTiles.Contains(destinationTile) || destinationTile.IsBlocking(this.moveableHeight.GetValue()))
        {
            currentTile.TryGetRandomFreeNeighboringTile(this.moveableHeight.GetValue(), out destinationTile, false);
        }
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, false);
        quickBoardAct.SetPreventivePreset_Move(currentTile, destinationTile, 0);
        new AdjustValueEffects(quickBoardAct, this.currentPosition.CreateValueChangeObject(destinationTile));
        // Only the first entry's interactor reaches the animation, so datas needs at least one
        // entry.
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.Push(this, datas[0].interactor, destinationTile, false));
    }

    private void HandleStruggle(List<InteractionData> interactionDatas)
    {
        List<StruggleData> datas = new List<StruggleData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new StruggleData(interactionData));
        }
        this.HandleStruggle(datas);
    }

    protected virtual void HandleStruggle(List<StruggleData> datas)
    {
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, false);
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.Struggle(this, datas[0].interactor, true, false));
    }

    private void HandleScorePoint(List<InteractionData> interactionDatas)
    {
        List<ScorePointData> datas = new List<ScorePointData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ScorePointData(interactionData));
        }
        this.HandleScorePoint(datas);
    }

    /// <summary>
    /// Every object in the responsibility chain, this one included, receives the whole score list
    /// through HandleScorePoint_Sub.
    /// </summary>
    public virtual void HandleScorePoint(List<ScorePointData> datas)
    {
        List<BoardObject> reponsible = this.GetReponsible();
        foreach (BoardObject boardObject in reponsible)
        {
            boardObject.HandleScorePoint_Sub(datas);
        }
    }

    /// <summary>
    /// Does nothing in the base class; a subclass overrides it to react to scores.
    /// </summary>
    public virtual void HandleScorePoint_Sub(List<ScorePointData> datas)
    {
    }

    private void HandleBleed(List<InteractionData> interactionDatas)
    {
        List<BleedData> datas = new List<BleedData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new BleedData(interactionData));
        }
        this.HandleBleed(datas);
    }

    /// <summary>
    /// A first bleed plays a hit and creates a BleedAilment with the entry's death timer. A later
    /// bleed adds a new source to the existing ailment and lowers its timer, and plays the hit only
    /// while time remains. Only the first entry in the list is used.
    /// </summary>
    protected virtual void HandleBleed(List<BleedData> datas)
    {
        BleedData bleedData = datas[0];
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, true);
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.NewAnimationList(false));
        BleedAilment bleedAilment = (BleedAilment)ailments.Find(i => i is BleedAilment);
        if (bleedAilment != null)
        {
            // A source is listed once, so a repeat bleed from the same source only lowers the
            // timer.
            if (!bleedAilment.bleedingSources.Contains(bleedData.sourceInteractor))
            {
                bleedAilment.bleedingSources.Add(bleedData.sourceInteractor);
            }
            bleedAilment.LowerDeathTimer(quickBoardAct);
            if (bleedAilment.deathTimerRemaining > 0)
            {
                new PlayAnimationEffects(quickBoardAct, EffectsEvent.Hit(this, false));
            }
        }
        else
        {
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.Hit(this, false));
            new BleedAilment(mapData, this, bleedData.sourceInteractor, bleedData.deathTimer);
        }
    }

    private void HandleSnare(List<InteractionData> interactionDatas)
    {
        List<SnareData> datas = new List<SnareData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new SnareData(interactionData));
        }
        this.HandleSnare(datas);
    }

    /// <summary>
    /// At most one snare at a time. A second snare while already snared is ignored, duration
    /// included, and only the first entry's duration is used.
    /// </summary>
    protected virtual void HandleSnare(List<SnareData> datas)
    {
        if (this.ailments.AnySafe(i => i is SnaredAilment))
        {
            return;
        }
        SnareData snareData = datas[0];
        new SnaredAilment(this.mapData, this, snareData.snareDuration);
    }

    private void HandleRemove(List<InteractionData> interactionDatas)
    {
        List<RemoveData> datas = new List<RemoveData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new RemoveData(interactionData));
        }
        this.HandleRemove(datas);
    }

    /// <summary>
    /// Performs the same removal as HandleDeath without setting dead or running the corpse
    /// callback. The tile is read before the clear is queued, so the Remove animation can still
    /// play at it.
    /// </summary>
    protected virtual void HandleRemove(List<RemoveData> datas)
    {
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, false);
        quickBoardAct.SetPreventivePreset_Death();
        Tile currentTile = this.currentPosition.GetValue();
        new AdjustValueEffects(quickBoardAct, this.remove.CreateValueChangeObject(true));
        new AdjustValueEffects(quickBoardAct, this.canMove.CreateValueChangeObject(false));
        new AdjustValueEffects(quickBoardAct, this.currentPosition.CreateValueChangeObject(null));
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.Remove(this, currentTile, false));
    }

    private void HandlePushRandom(List<InteractionData> interactionDatas)
    {
        List<PushRandomData> datas = new List<PushRandomData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new PushRandomData(interactionData));
        }
        this.HandlePushRandom(datas);
    }

    /// <summary>
    /// Objects that also occupy adjacent tiles are never flung. Any other object goes to a random
    /// free tile anywhere on the map, and if none is free nothing is queued.
    /// </summary>
    protected virtual void HandlePushRandom(List<PushRandomData> datas)
    {
        if (adjacentPositions.Length > 0)
        {
            return;
        }
        if (this.mapData.TryGetRandomFreeTile(out Tile tile, this.moveableHeight.GetValue(), false))
        {
            QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, true);
            new AdjustValueEffects(quickBoardAct, this.currentPosition.CreateValueChangeObject(tile));
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.Fling(this, tile, false));
        }
    }

    private void HandleStuck(List<InteractionData> interactionDatas)
    {
        List<StuckData> datas = new List<StuckData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new StuckData(interactionData));
        }
        this.HandleStuck(datas);
    }

    /// <summary>
    /// Only one StuckAilment is kept, and its source is the first entry's source object.
    /// </summary>
    protected virtual void HandleStuck(List<StuckData> datas)
    {
        if (this.ailments.AnySafe(i => i is StuckAilment))
        {
            return;
        }
        StuckData stuckData = datas[0];
        new StuckAilment(mapData, this, stuckData.sourceInteractor);
    }

    private void HandlePoison(List<InteractionData> interactionDatas)
    {
        List<PoisonData> datas = new List<PoisonData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new PoisonData(interactionData));
        }
        this.HandlePoison(datas);
    }

    /// <summary>
    /// PassiveSnakeBiteKit absorbs poison entirely: it triggers, and no hit or ailment follows.
    /// Without the kit, the hit plays whenever the first entry asks, even on an object already
    /// poisoned, but a second PoisonAilment is never added.
    /// </summary>
    protected virtual void HandlePoison(List<PoisonData> datas)
    {
        PassiveSnakeBiteKit passiveSnakeBiteKit;
        if (this.ContainsAddition(out passiveSnakeBiteKit))
        {
            passiveSnakeBiteKit.Trigger();
            return;
        }
        if (datas[0].playHit)
        {
            QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, true);
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.NewAnimationList(false));
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.Hit(this, false));
        }
        if (this.ailments.AnySafe(i => i is PoisonAilment))
        {
            return;
        }
        PoisonData poisonData = datas[0];
        new PoisonAilment(this.mapData, this, poisonData.sourceInteractor, poisonData.deathTimer);
    }

    private void HandleMountHorse(List<InteractionData> interactionDatas)
    {
        List<MountHorseData> datas = new List<MountHorseData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new MountHorseData(interactionData));
        }
        this.HandleMountHorse(datas);
    }

    /// <summary>
    /// Creates the mount ailment from the first entry's values before queuing the MountHorse
    /// animation. The act is built from this through the implicit int conversion.
    /// </summary>
    protected virtual void HandleMountHorse(List<MountHorseData> datas)
    {
        MountHorseData mountHorseData = datas[0];
        new HorseMountedAilment(this.mapData, this, mountHorseData.movementPoints, mountHorseData.buckChance, mountHorseData.relationshipIdentifier);
        QuickBoardAct quickBoardAct = new QuickBoardAct(this, false);
        BaseEffectsEvent effectsEvent = EffectsEvent.MountHorse(this, mountHorseData.interactor, true, false);
        new PlayAnimationEffects(quickBoardAct, effectsEvent);
    }

    private void HandleVisibility(List<InteractionData> interactionDatas)
    {
        List<VisibilityData> datas = new List<VisibilityData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new VisibilityData(interactionData));
        }
        this.HandleVisibility(datas);
    }

    /// <summary>
    /// If no entry sets visible, the object is hidden from the uid of every player object on the
    /// map, with duplicates removed. If any entry sets visible, an empty list is passed, which
    /// makes the object visible to all.
    /// </summary>
    protected virtual void HandleVisibility(List<VisibilityData> datas)
    {
        bool anyVisible = datas.AnySafe(i => i.visible);
        if (!anyVisible)
        {
            List<long> ignoreUIDs = this.mapData.playerObjects.SelectSafeList(i => i.playerData.uid).DistinctSafeList();
            this.OverrideVisibility(ignoreUIDs);
            return;
        }
        this.OverrideVisibility(new List<long>());
    }

    private void HandleKnockback(List<InteractionData> interactionDatas)
    {
        List<KnockbackData> datas = new List<KnockbackData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new KnockbackData(interactionData));
        }
        this.HandleKnockback(datas);
    }

    /// <summary>
    /// One entry is chosen at random. If the source lies on a straight line with this object, the
    /// object moves along that line away from the source; otherwise a path back to the source
    /// decides the direction. The object moves up to knockbackAmount tiles, each step as its own
    /// act, and stops early at the first step with no tile in that direction.
    /// </summary>
    protected virtual void HandleKnockback(List<KnockbackData> datas)
    {
        KnockbackData knockbackData = datas[BPRandom.Next(datas.Count)];
        TileDirection tileDirection;
        Tile currentTile = this.currentPosition.GetValue();
        Tile sourceLocation = knockbackData.sourceLocation;
        // Straight case: the direction from the source tile to this object's tile is reused for
        // every step.
        if (sourceLocation.TryGetTileDirectionStraight(currentTile, out tileDirection))
        {
            for (int i = 0; i < knockbackData.knockbackAmount; i++)
            {
                Tile nextTile;
                if (!currentTile.TryGetTileFromDirection(tileDirection, out nextTile, false))
                {
                    break;
                }
                QuickBoardAct quickBoardAct = new QuickBoardAct(this, false);
                quickBoardAct.SetPreventivePreset_Knockback(currentTile, nextTile);
                new AdjustValueEffects(quickBoardAct, currentPosition.CreateValueChangeObject(nextTile));
                new PlayAnimationEffects(quickBoardAct, EffectsEvent.Knockback(this, nextTile, false));
                // currentTile advances after each step, so the next act starts from the tile just
                // reached.
                currentTile = nextTile;
            }
        }
        else
        {
            // Indirect case: a path from this object to the source is found, and each step's
            // direction is counted, measured from the node nearer the source back to the node
            // nearer this object. This matches the source-to-object sense of the straight case.
            PathCalculator pathCalculator = new PathCalculator();
            List<NodeInfo> path;
            pathCalculator.TryGetPathInList(currentTile, sourceLocation, int.MaxValue, false, out path);
            Dictionary<TileDirection, int> directionCounts = new Dictionary<TileDirection, int>();
            foreach (TileDirection direction in Enum.GetValues(typeof(TileDirection)))
            {
                directionCounts.Add(direction, 0);
            }
            for (int j = 0; j < path.Count - 1; j++)
            {
                ((Tile)path[j + 1].node).TryGetTileDirectionStraight((Tile)path[j].node, out tileDirection);
                directionCounts[tileDirection]++;
            }
            // If the path has fewer than two nodes, every count stays 0, so all directions tie and
            // one is drawn at random.
            int highestCount = 0;
            foreach (int count in directionCounts.Values)
            {
                if (highestCount < count)
                {
                    highestCount = count;
                }
            }
            List<TileDirection> mostCommonDirections = new List<TileDirection>();
            foreach (KeyValuePair<TileDirection, int> keyValuePair in directionCounts)
            {
                if (keyValuePair.Value == highestCount)
                {
                    mostCommonDirections.Add(keyValuePair.Key);
                }
            }
            // Ties are broken at random. For example, steps A, A, B give A, while A, B give A or B
            // with equal chance.
            TileDirection knockbackDirection = mostCommonDirections[BPRandom.Next(mostCommonDirections.Count)];
            for (int k = 0; k < knockbackData.knockbackAmount; k++)
            {
                Tile nextTile;
                if (!currentTile.TryGetTileFromDirection(knockbackDirection, out nextTile, false))
                {
                    break;
                }
                QuickBoardAct quickBoardAct = new QuickBoardAct(this, false);
                quickBoardAct.SetPreventivePreset_Knockback(currentTile, nextTile);
                new AdjustValueEffects(quickBoardAct, currentPosition.CreateValueChangeObject(nextTile));
                new PlayAnimationEffects(quickBoardAct, EffectsEvent.Knockback(this, nextTile, false));
                currentTile = nextTile;
            }
        }
    }

    private void HandleAdjustAmmo(List<InteractionData> interactionDatas)
    {
        List<AdjustAmmoData> datas = new List<AdjustAmmoData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new AdjustAmmoData(interactionData));
        }
        this.HandleAdjustAmmo(datas);
    }

    /// <summary>
    /// Does nothing here; this and the ArrowUp, SpearUp, KnifeUp and MineUp categories act only
    /// when a subclass overrides them.
    /// </summary>
    protected virtual void HandleAdjustAmmo(List<AdjustAmmoData> datas)
    {
    }

    private void HandleArrowUp(List<InteractionData> interactionDatas)
    {
        List<ArrowUpData> datas = new List<ArrowUpData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ArrowUpData(interactionData));
        }
        this.HandleArrowUp(datas);
    }

    protected virtual void HandleArrowUp(List<ArrowUpData> datas)
    {
    }

    private void HandleSpearUp(List<InteractionData> interactionDatas)
    {
        List<SpearUpData> datas = new List<SpearUpData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new SpearUpData(interactionData));
        }
        this.HandleSpearUp(datas);
    }

    protected virtual void HandleSpearUp(List<SpearUpData> datas)
    {
    }

    private void HandleKnifeUp(List<InteractionData> interactionDatas)
    {
        List<KnifeUpData> datas = new List<KnifeUpData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new KnifeUpData(interactionData));
        }
        this.HandleKnifeUp(datas);
    }

    protected virtual void HandleKnifeUp(List<KnifeUpData> datas)
    {
    }

    private void HandleMineUp(List<InteractionData> interactionDatas)
    {
        List<MineUpData> datas = new List<MineUpData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new MineUpData(interactionData));
        }
        this.HandleMineUp(datas);
    }

    protected virtual void HandleMineUp(List<MineUpData> datas)
    {
    }

    private void HandleSleep(List<InteractionData> interactionDatas)
    {
        List<SleepData> datas = new List<SleepData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new SleepData(interactionData));
        }
        this.HandleSleep(datas);
    }

    /// <summary>
    /// PassiveSmellingSalts blocks sleep caused by anything other than this object itself, so
    /// self-inflicted sleep still applies. An existing SleepAilment is not extended, and only the
    /// first entry's duration is used.
    /// </summary>
    protected virtual void HandleSleep(List<SleepData> datas)
    {
        SleepData sleepData = datas[0];
        PassiveSmellingSalts passiveSmellingSalts;
        if (this.ContainsAddition(out passiveSmellingSalts) && sleepData.interactor != this)
        {
            passiveSmellingSalts.Trigger();
            return;
        }
        if (this.ailments.AnySafe(i => i is SleepAilment))
        {
            return;
        }
        new SleepAilment(mapData, this, sleepData.sleepDuration);
    }

    private void HandleConfuse(List<InteractionData> interactionDatas)
    {
        List<ConfuseData> datas = new List<ConfuseData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ConfuseData(interactionData));
        }
        this.HandleConfuse(datas);
    }

    /// <summary>
    /// Only the first entry's duration counts, and an object that is already confused is left
    /// unchanged.
    /// </summary>
    protected virtual void HandleConfuse(List<ConfuseData> datas)
    {
        ConfuseData confuseData = datas[0];
        if (this.ailments.AnySafe(i => i is ConfuseAilment))
        {
            return;
        }
        new ConfuseAilment(mapData, this, confuseData.confuseDuration);
    }

    private void HandleParticle(List<InteractionData> interactionDatas)
    {
        List<ParticleData> datas = new List<ParticleData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ParticleData(interactionData));
        }
        this.HandleParticle(datas);
    }

    /// <summary>
    /// Each entry starts its own animation list and raises its particle directly, instead of
    /// attaching it to a QuickBoardAct.
    /// </summary>
    protected virtual void HandleParticle(List<ParticleData> datas)
    {
        foreach (ParticleData particleData in datas)
        {
            EffectsEvent.NewAnimationList();
            EffectsEvent.Particle(this, particleData.particleType, particleData.particleDuration, 2f, true);
        }
    }

    private void HandleActionRelay(List<InteractionData> interactionDatas)
    {
        List<ActionRelayData> datas = new List<ActionRelayData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ActionRelayData(interactionData));
        }
        this.HandleActionRelay(datas);
    }

    /// <summary>
    /// Every entry creates its own ActionRelayAilment. Unlike most ailments here, duplicates are
    /// not filtered.
    /// </summary>
    protected virtual void HandleActionRelay(List<ActionRelayData> datas)
    {
        foreach (ActionRelayData actionRelayData in datas)
        {
            new ActionRelayAilment(mapData, this, actionRelayData.interactor, actionRelayData.actionRelayDuration, actionRelayData.triggerIdentifier, actionRelayData.relayIdentifier);
        }
    }

    private void HandleCustomTrigger(List<InteractionData> interactionDatas)
    {
        List<CustomTriggerData> datas = new List<CustomTriggerData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new CustomTriggerData(interactionData));
        }
        this.HandleCustomTrigger(datas);
    }

    /// <summary>
    /// Does nothing in the base class, as do ActiveSabotage and PassiveSwindle below.
    /// </summary>
    protected virtual void HandleCustomTrigger(List<CustomTriggerData> datas)
    {
    }

    private void HandleParalyze(List<InteractionData> interactionDatas)
    {
        List<ParalyzeData> datas = new List<ParalyzeData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ParalyzeData(interactionData));
        }
        this.HandleParalyze(datas);
    }

    /// <summary>
    /// PassiveSplint cancels paralysis outright. Otherwise the longest duration among the entries
    /// is used; durations 2, 5 and 3 give 5.
    /// </summary>
    protected virtual void HandleParalyze(List<ParalyzeData> datas)
    {
        PassiveSplint passiveSplint;
        if (this.ContainsAddition(out passiveSplint))
        {
            passiveSplint.Trigger();
            return;
        }
        short longestDuration = 0;
        foreach (ParalyzeData paralyzeData in datas)
        {
            if (longestDuration < paralyzeData.paralyzeDuration)
            {
                longestDuration = paralyzeData.paralyzeDuration;
            }
        }
        // A longest duration of 0 or less, including all-failed parses, queues nothing at all, not
        // even the hit.
        if (longestDuration == 0)
        {
            return;
        }
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, true);
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.Hit(this, false));
        // An existing ParalyzeAilment has its duration updated with the longest value instead of a
        // second ailment being added.
        BaseAilment baseAilment = this.ailments.Find(i => i is ParalyzeAilment);
        if (baseAilment != null)
        {
            ParalyzeAilment paralyzeAilment = baseAilment as ParalyzeAilment;
            paralyzeAilment.UpdateDuration(longestDuration);
        }
        else
        {
            new ParalyzeAilment(this.mapData, this, longestDuration);
        }
    }

    private void HandleBurn(List<InteractionData> interactionDatas)
    {
        List<BurnData> datas = new List<BurnData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new BurnData(interactionData));
        }
        this.HandleBurn(datas);
    }

    /// <summary>
    /// The hit plays for every burn. A BurnAilment is created only if none exists, using the first
    /// entry's source and timer.
    /// </summary>
    protected virtual void HandleBurn(List<BurnData> datas)
    {
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, true);
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.Hit(this, false));
        if (this.ailments.AnySafe(i => i is BurnAilment))
        {
            return;
        }
        BurnData burnData = datas[0];
        new BurnAilment(mapData, this, burnData.sourceInteractor, burnData.deathTimer);
    }

    private void HandlePassiveThickSkin(List<InteractionData> interactionDatas)
    {
        List<PassiveThickSkinData> datas = new List<PassiveThickSkinData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new PassiveThickSkinData(interactionData));
        }
        this.HandlePassiveThickSkin(datas);
    }

    /// <summary>
    /// Plays the thick-skin reaction of a hit, the passive-ability trigger and a passive particle,
    /// with no change to state.
    /// </summary>
    protected virtual void HandlePassiveThickSkin(List<PassiveThickSkinData> datas)
    {
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, true);
        quickBoardAct.SetPreventivePreset_Reload();
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.Hit(this, false));
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.TriggerPassiveAbility(this, false));
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.Particle(this, ParticleType.PassiveSkill, 2f, 0f, false));
    }

    private void HandlePassiveReflexes(List<InteractionData> interactionDatas)
    {
        List<PassiveReflexesData> datas = new List<PassiveReflexesData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new PassiveReflexesData(interactionData));
        }
        this.HandlePassiveReflexes(datas);
    }

    /// <summary>
    /// Jumps to a random free neighbouring tile. When no neighbour is free, nothing is queued,
    /// animations included.
    /// </summary>
    protected virtual void HandlePassiveReflexes(List<PassiveReflexesData> datas)
    {
        Tile jumpTile;
        Tile currentTile = this.currentPosition.GetValue();
        if (currentTile.TryGetRandomFreeNeighboringTile(this.moveableHeight.GetValue(), out jumpTile, false))
        {
            QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, false);
            quickBoardAct.SetPreventivePreset_Reload();
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.NewAnimationList(false));
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.TriggerPassiveAbility(this, false));
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.Particle(this, ParticleType.PassiveSkill, 2f, 0f, false));
            new AdjustValueEffects(quickBoardAct, this.currentPosition.CreateValueChangeObject(jumpTile));
            new PlayAnimationEffects(quickBoardAct, EffectsEvent.Jump(this, jumpTile, false));
        }
    }

    private void HandleActiveComeback(List<InteractionData> interactionDatas)
    {
        List<ActiveComebackData> datas = new List<ActiveComebackData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ActiveComebackData(interactionData));
        }
        this.HandleActiveComeback(datas);
    }

    /// <summary>
    /// Only queues the FakeDeath animation; dead, remove and position are left untouched.
    /// </summary>
    protected virtual void HandleActiveComeback(List<ActiveComebackData> datas)
    {
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, false);
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.FakeDeath(this, false));
    }

    private void HandleActiveSabotage(List<InteractionData> interactionDatas)
    {
        List<ActiveSabotageData> datas = new List<ActiveSabotageData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new ActiveSabotageData(interactionData));
        }
        this.HandleActiveSabotage(datas);
    }

    protected virtual void HandleActiveSabotage(List<ActiveSabotageData> datas)
    {
    }

    private void HandlePassiveSwindle(List<InteractionData> interactionDatas)
    {
        List<PassiveSwindleData> datas = new List<PassiveSwindleData>();
        foreach (InteractionData interactionData in interactionDatas)
        {
            datas.Add(new PassiveSwindleData(interactionData));
        }
        this.HandlePassiveSwindle(datas);
    }

    protected virtual void HandlePassiveSwindle(List<PassiveSwindleData> datas)
    {
    }

    /// <summary>
    /// Walks from the end, so an ailment can leave the list during its own call without the next
    /// ailment being skipped. The Mid and Post hooks below use the same order.
    /// </summary>
    public virtual void PrePriority(Priority priority)
    {
        for (int i = ailments.Count - 1; i >= 0; i--)
        {
            ailments[i].PrePriority(priority);
        }
    }

    public virtual void MidPriority(Priority priority)
    {
        for (int i = ailments.Count - 1; i >= 0; i--)
        {
            ailments[i].MidPriority(priority);
        }
    }

    public virtual void PostPriority(Priority priority)
    {
        for (int i = ailments.Count - 1; i >= 0; i--)
        {
            ailments[i].PostPriority(priority);
        }
    }

    /// <summary>
    /// Idempotent until Recalculate runs. With no BoardManager the flag is still set but nothing is
    /// queued, and later calls return early until Recalculate clears the flag.
    /// </summary>
    public void MarkRecalculate()
    {
        if (this.recalculate)
        {
            return;
        }
        this.recalculate = true;
        if (this.MarkedRecalculate != null)
        {
            this.MarkedRecalculate.Add(this);
        }
    }

    /// <summary>
    /// Does nothing unless the object is marked. Stats return to their defaults first, then
    /// SubRecalculate and every ailment reapply their changes, so repeated recalculation does not
    /// stack effects. The flag is cleared last.
    /// </summary>
    public void Recalculate()
    {
        if (!this.recalculate)
        {
            return;
        }
        this.relationshipIdentifier.RevertToDefault();
        this.movement.RevertToDefault();
        this.moveableHeight.RevertToDefault();
        this.blockingHeight.RevertToDefault();
        this.canMove.RevertToDefault();
        this.horseMounted.RevertToDefault();
        this.canAct.RevertToDefault();
        this.SubRecalculate();
        foreach (BaseAilment ailment in ailments)
        {
            ailment.ApplyAilment();
        }
        this.recalculate = false;
    }

    /// <summary>
    /// Hook for subclasses to reapply their own stat changes after the defaults are restored and
    /// before ailments apply.
    /// </summary>
    protected virtual void SubRecalculate()
    {
    }

    protected virtual void StartTurnSub()
    {
    }

    protected virtual void EndTurnSub()
    {
    }

    public virtual bool IgnoreResolve(BoardObject interactor)
    {
        return false;
    }

    public virtual bool IsVisionBlocking()
    {
        return false;
    }

    /// <summary>
    /// A base object is its own source. Overrides may return another object, and that object is
    /// then what the interaction structs store as sourceInteractor.
    /// </summary>
    public virtual BoardObject GetSourceObject()
    {
        return this;
    }

    /// <summary>
    /// Collects this object and everything reachable through responsibleObjects, breadth first,
    /// with the Contains check preventing repeats and cycles. Example: if A lists B, and B lists C
    /// and A, the result for A is B, A, C.
    /// </summary>
    public List<BoardObject> GetReponsible()
    {
        List<BoardObject> responsible = new List<BoardObject>(responsibleObjects);
        responsible.Add(this);
        for (int i = 0; i < responsible.Count; i++)
        {
            BoardObject boardObject = responsible[i];
            foreach (BoardObject responsibleObject in boardObject.responsibleObjects)
            {
                if (!responsible.Contains(responsibleObject))
                {
                    responsible.Add(responsibleObject);
                }
            }
        }
        return responsible;
    }

    /// <summary>
    /// Matches only when the spawn type and the subclass's identifier comparison both agree.
    /// </summary>
    public bool CompareObject(MapSpawnObjectType type, string identifier)
    {
        return mapSpawnObjectType == type && CompareIdentifier(identifier);
    }

    protected abstract bool CompareIdentifier(string identifier);

    /// <summary>
    /// Returns true only for an entry registered under exactly T. A locked PassiveSkillAddition
    /// counts as absent, although addition still holds that instance when the method returns false.
    /// </summary>
    public bool ContainsAddition<T>(out T addition) where T : BoardObjectAddition
    {
        BoardObjectAddition boardObjectAddition;
        if (additions.TryGetValue(typeof(T), out boardObjectAddition))
        {
            addition = boardObjectAddition as T;
            if (addition is PassiveSkillAddition && !(addition as PassiveSkillAddition).unlocked)
            {
                return false;
            }
            return true;
        }
        addition = default(T);
        return false;
    }

    /// <summary>
    /// Keyed by runtime type: a second addition of a type already present is ignored, and the first
    /// one is kept.
    /// </summary>
    public void AddAddition(BoardObjectAddition addition)
    {
        Type key = addition.GetType();
        if (additions.ContainsKey(key))
        {
            return;
        }
        additions.Add(key, addition);
    }

    /// <summary>
    /// Removes whatever is stored under the same runtime type, even if it is a different instance
    /// from the argument.
    /// </summary>
    public void RemoveAddition(BoardObjectAddition addition)
    {
        Type key = addition.GetType();
        additions.Remove(key);
    }

    /// <summary>
    /// Returns the first addition whose DoesGearIndexMatch accepts the index, in the dictionary's
    /// enumeration order.
    /// </summary>
    public BoardObjectAddition GetGearAddition(int gearIndex)
    {
        return this.additions.Values.FindSafe(i => i.DoesGearIndexMatch(gearIndex));
    }

    public virtual List<Tile> GetUnsafeTiles(PlayerObject playerObject)
    {
        return new List<Tile>();
    }

    public virtual List<Tile> GetPossibleLocationTiles(PlayerObject playerObject)
    {
        return new List<Tile>();
    }

    /// <summary>
    /// Lists the tiles a player should avoid because of this object. The list is empty if the
    /// object is hidden from that player. Otherwise it holds this object's tile when the model
    /// rates the meeting as death or as dangerous, plus any tiles the ailments add. A tile may
    /// appear more than once.
    /// </summary>
    public virtual List<Tile> GetDangerousTiles(PlayerObject playerObject)
    {
        List<Tile> dangerousTiles = new List<Tile>();
        if (invisibleToUIDs.Contains(playerObject.playerData.uid))
        {
            return dangerousTiles;
        }
        if (!DataManager.ActionResultsModel.IsDeath(playerObject.relationshipIdentifier.GetValue(), relationshipIdentifier.GetValue()))
        {
            if (DataManager.ActionResultsModel.IsDangerous(playerObject.relationshipIdentifier.GetValue(), relationshipIdentifier.GetValue()))
            {
                dangerousTiles.Add(this.currentPosition.GetValue());
            }
        }
        else
        {
            dangerousTiles.Add(this.currentPosition.GetValue());
        }
        foreach (BaseAilment baseAilment in ailments)
        {
            dangerousTiles.AddRange(baseAilment.GetDangerousTiles(playerObject));
        }
        return dangerousTiles;
    }

    public delegate void PlayAnimationEvent(EffectsEvent animationEvent);

    public event PlayAnimationEvent onPlayAnimation;

    /// <summary>
    /// Forwards the event to view listeners; nothing happens without subscribers. SkipAnimation
    /// below works the same way.
    /// </summary>
    public void PlayAnimation(EffectsEvent animationEvent)
    {
        if (onPlayAnimation != null)
        {
            onPlayAnimation.Invoke(animationEvent);
        }
    }

    public event PlayAnimationEvent onSkipAnimation;

    public void SkipAnimation(EffectsEvent animationEvent)
    {
        if (onSkipAnimation != null)
        {
            onSkipAnimation.Invoke(animationEvent);
        }
    }

    /// <summary>
    /// A non-empty list hides the object from those uids, and an empty list makes it visible again.
    /// The stored list becomes a fresh copy of uids, replacing the previous one entirely.
    /// </summary>
    public void OverrideVisibility(List<long> uids)
    {
        if (uids.Count > 0)
        {
            EffectsEvent.ToggleVisibility(this, false, uids, true);
        }
        else
        {
            EffectsEvent.ToggleVisibility(this, true, uids, true);
        }
        invisibleToUIDs = new List<long>(uids);
    }

    /// <summary>
    /// Looks the identifier up in the current BoardManager's MapData. Together with the reverse
    /// conversion below, this lets acts and effects pass board objects as plain ints.
    /// </summary>
    public static implicit operator BoardObject(int identifier)
    {
        MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
        return mapData.GetBoardObject(identifier);
    }

    public static implicit operator int(BoardObject boardObject)
    {
        return boardObject.uniqueIdentifier;
    }

    /// <summary>
    /// Marks the object for recalculation and refreshes the Afflicted state. Only confuse, poison,
    /// bleed, sleep, snare and paralyze count toward it; burn, stuck, horse-mounted and
    /// action-relay ailments alone leave it false.
    /// </summary>
    public void AilmentsChanged()
    {
        MarkRecalculate();
        bool isAfflicted = ailments.AnySafe(i => i is ConfuseAilment || i is PoisonAilment || i is BleedAilment || i is SleepAilment || i is SnaredAilment || i is ParalyzeAilment);
        QuickBoardAct quickBoardAct = new QuickBoardAct((int)this, true);
        new PlayAnimationEffects(quickBoardAct, EffectsEvent.ChangeState((int)this, "Afflicted", isAfflicted, false));
    }

    public abstract override string ToString();

    public abstract string GetName();

    public abstract BoardObjectSaveData CreateSaveData();
}
