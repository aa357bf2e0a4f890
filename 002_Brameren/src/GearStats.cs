/// <summary>
/// Value struct with four int range and target fields plus a TargetingType, copied on assignment.
/// </summary>
public struct GearStats
{
    public int targetableRange;
    public int minRange;
    public int maxRange;
    public int target;
    public TargetingType targetingType;
}
