/*
 * Board object that may carry an AIAction and forwards each priority phase to it after the base
 * handling. Its place in mapData.aiObjects or mapData.removedAIObjects follows its current tile.
 * Losing a tile moves it to the removed list, and gaining one moves it back. Loading from save
 * data with an X of short.MinValue puts it straight on the removed list. The save-data constructor
 * rebuilds aiAction from its own save data, with this object as the owner.
 */
using System.Collections.Generic;

public abstract class AIControllingObject : BoardObject
{
    #region Members

    /// <summary>
    /// Optional. Every forwarding method below checks it for null, so an object without AI still
    /// runs its base phases.
    /// </summary>
    public AIAction aiAction;

    #endregion
    #region Methods

    public AIControllingObject(MapData mapData, MapSpawnObjectType mapSpawnObjectType, ActionResultsIdentifier relationShipIdentifier, Tile startingPosition, Tile[] startingPositions, short uniqueIdentifier) : base(mapData, mapSpawnObjectType, relationShipIdentifier, startingPosition, startingPositions, uniqueIdentifier)
    {
    }

    public AIControllingObject(MapData mapData, AIControllingObjectSaveData saveData) : base(mapData, saveData)
    {
        // Runs after the base constructor, so the action is loaded against an owner whose base
        // state is already restored.
        if(saveData.aiAction != null)
        {
            aiAction = saveData.aiAction.LoadSaveData(mapData, this);
        }

        if (saveData.currentPositionX == short.MinValue)
        {
            mapData.removedAIObjects.Add(this);
        }
    }

    public override void OnCurrentPositionChanged(Tile oldValue, Tile newValue, object extraData)
    {
        base.OnCurrentPositionChanged(oldValue, newValue, extraData);

        //Remove from the AI list
        if (oldValue != null && newValue == null)
        {
            // Only a change from a tile to null removes, and only a change from null to a tile
            // adds back. A move between two tiles leaves both lists unchanged.
            mapData.aiObjects.Remove(this);
            mapData.removedAIObjects.Add(this);
        }

        //Add back to the AI list
        if (oldValue == null && newValue != null)
        {
            mapData.aiObjects.Add(this);
            mapData.removedAIObjects.Remove(this);
        }
    }

    public override void PrePriority(Priority priority)
    {
        base.PrePriority(priority);

        if (aiAction != null)
        {
            aiAction.PrePriority(priority);
        }
    }

    public override void MidPriority(Priority priority)
    {
        base.MidPriority(priority);

        if (aiAction != null)
        {
            aiAction.MidPriority(priority);
        }
    }

    public override void PostPriority(Priority priority)
    {
        base.PostPriority(priority);

        if (aiAction != null)
        {
            aiAction.PostPriority(priority);
        }
    }

    /// <summary>
    /// Returns false with a null visualizer when there is no AI action; otherwise the action's own
    /// answer is returned.
    /// </summary>
    public bool TryGetActionVisualizer(out ActionVisualizer actionVisualizer)
    {
        if (aiAction == null)
        {
            actionVisualizer = null;
            return false;
        }

        return aiAction.TryGetActionVisualizer(out actionVisualizer);
    }

    #endregion
}
