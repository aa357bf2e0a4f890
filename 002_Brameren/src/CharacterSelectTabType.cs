/// <summary>
/// Two tabs: Classes is 0 and the default, Gear is 1.
/// </summary>
public enum CharacterSelectTabType
{
    Classes,
    Gear,
}
