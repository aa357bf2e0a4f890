/// <summary>
/// There is no member for 0, so a zero value matches no targeting type.
/// </summary>
public enum TargetingType { Point = 1, Pierce = 2, Arc = 3, Priority = 4 }
