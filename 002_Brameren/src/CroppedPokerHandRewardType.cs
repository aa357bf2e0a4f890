/// <summary>
/// Three reward kinds numbered 0 to 2; Cards is the default.
/// </summary>
public enum CroppedPokerHandRewardType
{
    Cards,
    Gold,
    Gear,
}
