/// <summary>
/// Stores only the inherited gear index. Loading recreates brass knuckles on the given board object
/// for that same index.
/// </summary>
public class PassiveBrassKnucklesSaveData : GearAdditionSaveData
{
    #region Methods

    public PassiveBrassKnucklesSaveData(PassiveBrassKnuckles addition) : base(addition)
    {}

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_BrassKnuckles(boardObject, gearIndex);
    }
    #endregion
}
