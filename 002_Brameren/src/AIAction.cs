/*
 * Base class for AI behaviour tied to one board object. Both constructors store the map and the
 * target, and subscribe HandleInteraction to the target's local interaction event. Subclasses
 * override the three per-priority hooks, which do nothing by default.
 */
using System.Collections.Generic;

public abstract class AIAction
{
	public MapData mapData;
	public BoardObject target;

	public abstract AIActionSaveData CreateSaveData();

	public AIAction( MapData mapData, BoardObject boardObject )
	{
		this.mapData = mapData;
		target = boardObject;
		target.onHandleInteractionEventLocal += HandleInteraction;
	}

	public AIAction( MapData mapData, BoardObject boardObject, AIActionSaveData saveData )
	{
		this.mapData = mapData;
		target = boardObject;
		target.onHandleInteractionEventLocal += HandleInteraction;
	}

	public virtual bool TryGetActionVisualizer( out ActionVisualizer actionVisualizer )
	{
		actionVisualizer = null;
		return false;
	}

	public virtual void HandleInteraction( BoardObject interactor, CategoryType categoryType, List<InteractionData> interactionData )
	{
	}

	public virtual void PrePriority( Priority priority )
	{
	}

	public virtual void MidPriority( Priority priority )
	{
	}

	public virtual void PostPriority( Priority priority )
	{
	}
}
