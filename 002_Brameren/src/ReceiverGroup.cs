/// <summary>
/// Byte-sized receiver groups; Others is 0, so it is the default.
/// </summary>
public enum ReceiverGroup : byte
{
	Others,
	All,
	MasterClient
}
