/// <summary>
/// Holds a single turn number; the default value is turn zero.
/// </summary>
public struct TurnData {
	public int turn;
}
