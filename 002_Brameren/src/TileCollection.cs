/*
 * Value type bundling two tile dictionaries keyed by location, one of real tiles and one of ghost
 * tiles; copies share the same dictionaries.
 */
using System.Collections.Generic;

public struct TileCollection
{
	public Dictionary<TileLocation, Tile> tiles;

	public Dictionary<TileLocation, Tile> ghostTiles;

	public TileCollection(Dictionary<TileLocation, Tile> tiles, Dictionary<TileLocation, Tile> ghostTiles)
	{
		this.tiles = tiles;
		this.ghostTiles = ghostTiles;
	}
}
