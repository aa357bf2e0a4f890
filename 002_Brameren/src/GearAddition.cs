/// <summary>
/// Addition tied to one gear index. It matches only that index and gives an empty Trigger to
/// subclasses that do not override it.
/// </summary>
public abstract class GearAddition : BoardObjectAddition
{
    #region Members

    public int gearIndex;

    #endregion
    #region Methods

    public GearAddition(BoardObject boardObject, int gearIndex) : base(boardObject)
    {
        this.gearIndex = gearIndex;
    }

    public override void Trigger()
    {
    }

    public override bool DoesGearIndexMatch(int gearIndex)
    {
        return this.gearIndex == gearIndex;
    }
    #endregion
}
