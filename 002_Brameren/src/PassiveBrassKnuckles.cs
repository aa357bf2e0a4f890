/// <summary>
/// Gear addition with no data beyond its gear index. It keeps GearAddition's empty Trigger and
/// saves through its own type.
/// </summary>
public class PassiveBrassKnuckles : GearAddition
{
    #region Methods
    public PassiveBrassKnuckles(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveBrassKnucklesSaveData(this);
    }
    #endregion
}
