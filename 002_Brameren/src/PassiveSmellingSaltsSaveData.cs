/// <summary>
/// Persists the gear index alone. On load the salts are recreated for that index on the given board
/// object.
/// </summary>
public class PassiveSmellingSaltsSaveData : GearAdditionSaveData
{
    #region Methods

    public PassiveSmellingSaltsSaveData(PassiveSmellingSalts addition) : base(addition)
    {}

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_SmellingSalts(boardObject, gearIndex);
    }
    #endregion
}
