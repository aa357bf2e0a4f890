/// <summary>
/// Sidearm is 1 and Item follows as 2, so the default value 0 is unnamed.
/// </summary>
public enum GearType
{
    Sidearm = 1,
    Item,
}
