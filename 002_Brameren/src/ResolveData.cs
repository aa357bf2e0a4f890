/*
 * Pairs a tile and an action-results identifier with a handler that takes the map data and that
 * identifier, to be called later.
 */
using System;

public class ResolveData
{
	public Tile tile;

	public ActionResultsIdentifier relationshipIdentifier;

	public Action<MapData, ActionResultsIdentifier> interactionHandler;

	public ResolveData(Tile tile, ActionResultsIdentifier relationshipIdentifier, Action<MapData, ActionResultsIdentifier> interactionHandler)
	{
		this.tile = tile;
		this.relationshipIdentifier = relationshipIdentifier;
		this.interactionHandler = interactionHandler;
	}
}
