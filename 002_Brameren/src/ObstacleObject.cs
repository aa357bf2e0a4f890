/*
 * Builds obstacle board objects, which unlike hazards and helpers derive directly from BoardObject
 * and get no AI. Both constructors read vision blocking from ObstaclesModel, then run
 * AddObstacleValues, where only the corpse gets extra setup, and only on fresh creation: a
 * LimitedLifetimeAilment. The main constructor also fetches a visual identifier unless the
 * "BOPreviewer" scene is loaded.
 */
using IdentifierExtensions;

public partial class ObstacleObject : BoardObject
{
    public readonly ObstaclesIdentifier obstacleIdentifier;
    /// <summary>
    /// Public and writable, so IsVisionBlocking reports whatever value is current, not only the
    /// model's value from construction.
    /// </summary>
    public bool visionBlocking;

    public ObstacleObject(MapData mapData, ObstaclesIdentifier obstacleIdentifier, Tile startingPosition)
        : this(mapData, obstacleIdentifier, startingPosition, new Tile[0])
    {
    }

    public ObstacleObject(MapData mapData, ObstaclesIdentifier obstacleIdentifier, Tile startingPosition, Tile[] adjacentTiles, short uniqueIdentifier = -1)
        : base(mapData, MapSpawnObjectType.Obstacle, GetActionResultIdentifier(obstacleIdentifier), startingPosition, adjacentTiles, uniqueIdentifier)
    {
        this.obstacleIdentifier = obstacleIdentifier;
        visionBlocking = DataManager.ObstaclesModel.IsVisionBlocking(obstacleIdentifier);
        AddObstacleValues(mapData, this, false);

        if (GalraTix.GalraTixManager.GetIsSceneLoaded("BOPreviewer"))
        {
            return;
        }

        visualIdentifier = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.GetVisualIdentifier(this);
    }

    public ObstacleObject(MapData mapData, ObstacleObjectSaveData saveData)
        : base(mapData, saveData)
    {
        obstacleIdentifier = saveData.obstaclesIdentifier;
        // Read from the model again on load rather than taken from saveData, so a loaded obstacle
        // follows the current model data.
        visionBlocking = DataManager.ObstaclesModel.IsVisionBlocking(obstacleIdentifier);
        AddObstacleValues(mapData, this, true);
    }

    public static void AddObstacleValues(MapData mapData, ObstacleObject obstacleObject, bool fromSaveData)
    {
        switch (obstacleObject.obstacleIdentifier)
        {
            case ObstaclesIdentifier.Corpse:
                AddObstacleValues_Corpse(mapData, obstacleObject, fromSaveData);
                break;
        }
    }

    public static void AddObstacleValues_Corpse(MapData mapData, ObstacleObject obstacleObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            // Built only for new corpses, with the value 2; a loaded corpse does not get one here.
            new LimitedLifetimeAilment(mapData, obstacleObject, 2);
        }
    }

    public override string GetName()
    {
        return DataManager.ObstaclesModel.GetIngameName(obstacleIdentifier);
    }

    public override string ToString()
    {
        return (obstacleIdentifier + " " + currentPosition.GetValue().tileLocation);
    }

    /// <summary>
    /// Overrides the base check with the cached field.
    /// </summary>
    public override bool IsVisionBlocking()
    {
        return visionBlocking;
    }

    protected override bool CompareIdentifier(string identifier)
    {
        return obstacleIdentifier == EnumExtensions.ParseIdentifierEnum<ObstaclesIdentifier>(identifier);
    }

    public override BoardObjectSaveData CreateSaveData()
    {
        return new ObstacleObjectSaveData(this);
    }

    public static ActionResultsIdentifier GetActionResultIdentifier(ObstaclesIdentifier obstacleIdentifier)
    {
        return DataManager.ObstaclesModel.GetActionResultsIdentifier(obstacleIdentifier);
    }
}
