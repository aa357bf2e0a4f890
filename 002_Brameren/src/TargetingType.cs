/// <summary>
/// 0 is NotSet ("N/A" in the sheets), so a zero value matches no targeting type.
/// </summary>
public enum TargetingType { NotSet = 0, Point = 1, Pierce = 2, Arc = 3, Priority = 4 }
