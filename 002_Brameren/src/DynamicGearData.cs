/// <summary>
/// Holds a gear identifier, a remaining-use count and an optional BaseGear; the BaseGear
/// constructor copies that gear's identifier and use count.
/// </summary>
public class DynamicGearData
{
  public readonly GearIdentifier gearIdentifier;
  public int usesRemaining;
  public BaseGear baseGear;

  public DynamicGearData(GearIdentifier gearIdentifier)
  {
    this.gearIdentifier = gearIdentifier;
  }

  public DynamicGearData(BaseGear gear)
  {
    this.gearIdentifier = gear.gearIdentifier;
    this.usesRemaining = gear.usesRemaining;
    this.baseGear = gear;
  }
}
