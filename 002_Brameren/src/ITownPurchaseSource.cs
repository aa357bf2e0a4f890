/// <summary>
/// Takes a TownIdentifier and an untyped extraData object whose type the implementer must know.
/// </summary>
public interface ITownPurchaseSource
{
    void ShowRewardForId(TownIdentifier identifier, object extraData);
}
