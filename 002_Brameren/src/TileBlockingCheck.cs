//made for check if tile is already occupied or not
public class TileBlockingCheck : PreventiveChecks
{
    int boardObjectID;
    /// <summary>
    /// Added to the object's own moveable height; for example, 1 plus 1 tests blocking at height 2.
    /// </summary>
    int extraMoveableHeight;
    Tile tile;
    public TileBlockingCheck(int boardObjectID, Tile tile, int extraMoveableHeight = 0)
    {
        this.boardObjectID = boardObjectID;
        this.extraMoveableHeight = extraMoveableHeight;
        this.tile = tile;
    }

    /// <summary>
    /// Returns false when the tile blocks the combined height; the ID becomes a BoardObject through
    /// a cast.
    /// </summary>
    public bool IsValid()
    {
        if(this.tile.IsBlocking(((BoardObject)this.boardObjectID).moveableHeight.GetValue() + extraMoveableHeight))
        {
            return false;
        }

        return true;
    }
}
