/// <summary>
/// Menu view event kinds numbered from 1, so default 0 matches no member.
/// </summary>
public enum MenuViewEventType
{
    NavigateToTownTier  = 1,
    Warrants            = 2,
    Promo               = 3,
    CrossPromo          = 4,
    AnimateChest        = 5, 
    WarBoxKills         = 6,
    PeddlerStrongboxRewardAd = 7,
    PeddlerRandomRewardAd = 8
}
