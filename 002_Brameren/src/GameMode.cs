/// <summary>
/// None is the zero value, so an unset field reads as None.
/// </summary>
public enum GameMode
{
    None,
    DeathMatch
}
