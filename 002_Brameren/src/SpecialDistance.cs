/*
 * Holds a tile path and its summed distance; the extending constructor copies the earlier path
 * list before appending one tile and adding its cost, so the earlier path's list is left as it
 * was.
 */
using System.Collections.Generic;

public class SpecialDistance
{
    public List<Tile> path;
    public int distance;

    public SpecialDistance(SpecialDistance previousPath, Tile newTile, int extraDistance)
    {
        this.path = new List<Tile>(previousPath.path);
        this.path.Add(newTile);
        this.distance = previousPath.distance + extraDistance;
    }

    public SpecialDistance(Tile newTile, int extraDistance)
    {
        this.path = new List<Tile>() { newTile };
        this.distance = extraDistance;
    }
}
