// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Light, kept as set; it lights nothing.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}
}
