/// <summary>
/// Kinds of sudden-death event, numbered from 1, so a zero value matches neither kind.
/// </summary>
public enum SuddenDeathEventType {
	Spawn = 1, Update = 2
}
