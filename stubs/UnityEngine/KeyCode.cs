// Stand-in for UnityEngine (Unity is the host and is not rebuilt): KeyCode, the keys the scripts ask Input about.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		C = 99,
		V = 118,
		X = 120,
		Z = 122,
		DownArrow = 274,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		LeftShift = 304,
	}
}
