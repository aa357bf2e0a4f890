/// <summary>
/// Carries the values a map is built from: width and height in tiles, how tiles are positioned on
/// each axis, and the player spawn tiles. MapModel.GetMapGenerationData fills it from a map record.
/// </summary>
public class MapGenerationData
{
    public int width;
    public int height;
    public TilePositioningX tilePositioningX;
    public TilePositioningY tilePositioningY;
    
    public TileLocation[] playerSpawnLocations;
    
    public MapGenerationData(int width, int height, TilePositioningX tilePositioningX, TilePositioningY tilePositioningY, TileLocation[] playerSpawnLocations)
    {
        this.width = width;
        this.height = height;
        this.tilePositioningX = tilePositioningX;
        this.tilePositioningY = tilePositioningY;
        this.playerSpawnLocations = playerSpawnLocations;
    }
}
