// Stand-in for UnityEngine (Unity is the host and is not rebuilt): TextMesh, 3D text that keeps its text and draws nothing.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}
}
