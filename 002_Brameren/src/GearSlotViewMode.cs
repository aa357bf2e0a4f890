/// <summary>
/// Six view modes with implicit values 0 to 5; Minimal is the default.
/// </summary>
public enum GearSlotViewMode
{
    Minimal,
    GameplayState,
    MenuNormal,
    MenuSelection,
    Gallery,
    GameplayPreparation
}
