/// <summary>
/// Serializable base for AI state; LoadSaveData rebuilds an AIAction for a given board object.
/// </summary>
[System.Serializable]
public abstract class AIActionSaveData
{
    public AIActionSaveData(AIAction aiAction)
    {
    }

    public abstract AIAction LoadSaveData(MapData mapData, BoardObject boardObject);
}
