/// <summary>
/// Carries a short ammo count paired with a nickname string.
/// </summary>
public struct AdjustAmmoData
{
    public short ammo;
    public string nickName;
}
