/// <summary>
/// Saves just the inherited gear index. Loading attaches a new kit, bound to that index, to the
/// board object.
/// </summary>
public class PassiveSnakeBiteKitSaveData : GearAdditionSaveData
{
    #region Methods
    
    public PassiveSnakeBiteKitSaveData(PassiveSnakeBiteKit addition) : base(addition)
    {
    }

    public override void LoadSaveData(MapData mapData, BoardObject boardObject)
    {
        BoardObjectAddition.AddPassive_SnakeBiteKit(boardObject, gearIndex);
    }
    #endregion
}
