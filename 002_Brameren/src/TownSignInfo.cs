/// <summary>
/// Kinds of information a town sign can show; zero is None.
/// </summary>
public enum TownSignInfo { None = 0, Battle = 1, WinCondition = 2, RankUp = 3, Ante = 4, PotSize = 5, GameEvent = 6 }
