/*
 * Byte bit flags; GameAndActor is Game | Actor, so it equals 3.
 */
namespace Opencoding.NetworkEventSystem
{
	[System.Flags]
	public enum PropertyTypeFlag : byte
	{
		None = 0,
		Game = 1,
		Actor = 2,
		GameAndActor = Game | Actor
	}
}
