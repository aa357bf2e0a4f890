/*
 * Base class for effects attached to a board object. Each constructor subscribes to the target's
 * interaction and position events, adds the ailment to target.ailments and creates the remove
 * flag. The new-ailment constructor calls AilmentsChanged, while the save-data constructor calls
 * MarkRecalculate instead. Subclasses override the priority hooks, ApplyAilment and
 * HandleInteraction. Removal works only through setting remove to true: its handler unsubscribes,
 * drops the ailment from the list, calls OnRemoveAilmentSub and raises the removal effect event.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Base ailment
/// </summary>
public abstract class BaseAilment
{
    public readonly MapData mapData;
    public readonly BoardObject target;
    public readonly AilmentCategoryIdentifier ailmentCategory;
    /// <summary>
    /// Subclasses end the ailment by queuing a change of this flag to true; OnRemoveAilment,
    /// attached in both constructors, does the teardown.
    /// </summary>
    public LateVariable<bool> remove;

    public abstract AilmentSaveData CreateSaveData();

    public BaseAilment(MapData mapData, AilmentCategoryIdentifier ailmentCategory, BoardObject target)
    {
        this.mapData = mapData;
        this.target = target;
        this.ailmentCategory = ailmentCategory;

        target.onHandleInteractionEventLocal += HandleInteraction;
        target.currentPosition.onValueChange += HandlePositionChange;

        // Runs before the subclass constructor body, so the ailment is already in the list and
        // AilmentsChanged has fired before subclass fields such as timers are assigned.
        target.ailments.Add(this);
        target.AilmentsChanged();

        remove = new LateVariable<bool>(false);
        remove.onValueChange += OnRemoveAilment;
    }

    public BaseAilment(MapData mapData, AilmentCategoryIdentifier ailmentCategory, AilmentSaveData saveData)
    {
        this.mapData = mapData;
        target = mapData.GetBoardObject(saveData.uniqueIdentifier);
        this.ailmentCategory = ailmentCategory;

        target.MarkRecalculate();

        target.onHandleInteractionEventLocal += HandleInteraction;
        target.currentPosition.onValueChange += HandlePositionChange;

        target.ailments.Add(this);

        remove = new LateVariable<bool>(false);
        remove.onValueChange += OnRemoveAilment;
    }

    void OnRemoveAilment(bool oldValue, bool newValue, object extraData)
    {
        // Only a false-to-true change tears down; setting true again while already true, or any
        // change to false, does nothing.
        if (oldValue == true) { return; }
        if (newValue == false) { return; }

        target.onHandleInteractionEventLocal -= HandleInteraction;
        target.currentPosition.onValueChange -= HandlePositionChange;

        target.ailments.Remove(this);
        // Runs after the ailment has left the list but before AilmentsChanged and the removal
        // effect, so subclass cleanup such as event unsubscription finishes first.
        OnRemoveAilmentSub();

        target.AilmentsChanged();
        EffectsEvent.RemoveAilment((int)target, this, true);
    }

    //data applied to caculated variable
    public virtual void ApplyAilment() { }

    public virtual void HandlePositionChange(Tile oldTile, Tile newTile, object extraData) { }

    public virtual void HandleInteraction(BoardObject interactor, CategoryType categoryType, List<InteractionData> interactionData) { }

    public virtual List<Tile> GetDangerousTiles(PlayerObject playerObject) { return new List<Tile>(); }

    public virtual void PrePriority(Priority priority) { }

    public virtual void MidPriority(Priority priority) {}

    public virtual void PostPriority(Priority priority) { }

    //use for ailments that don't need to be a component
    //ailment should create code in this section, ailment specific, don't trigger effect here
    protected virtual void OnRemoveAilmentSub() { }

    protected List<Action> FinalizeCallbacks
    {
        get
        {
            // Yields null when no BoardManager exists in the scene, so callers must handle a
            // missing list.
            return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.FinalizeCallbacks : null;
        }
    }
}
