//made for check if chosen tile is actually neighboring with curtrent position or not
public class TileNeighbouringCheck : PreventiveChecks
{
    int boardObjectID;
    Tile tile;
    public TileNeighbouringCheck(int boardObjectID, Tile tile)
    {
        this.boardObjectID = boardObjectID;
        this.tile = tile;
    }

    /// <summary>
    /// Fails when the object has no current tile, so an object that is not on the board can never
    /// pass.
    /// </summary>
    public bool IsValid()
    {
        Tile currentTile = ((BoardObject)this.boardObjectID).currentPosition.GetValue();
        if(currentTile == null)
        {
            return false;
        }

        if(!currentTile.neighboringTiles.Contains(this.tile))
        {
            return false;
        }

        return true;
    }
}
