/// <summary>
/// Difficulty levels numbered from 1, so the default value 0 names no member.
/// </summary>
public enum Difficulty
{
    Easy = 1,
    Medium = 2,
    Hard = 3,
    Advanced = 4
}
