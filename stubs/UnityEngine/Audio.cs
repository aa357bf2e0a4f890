// Stand-in for UnityEngine (Unity is the host and is not rebuilt): AudioSource and AudioClip. A source keeps its clip
// and settings and plays nothing.
namespace UnityEngine
{
	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;

		/// <summary>There is no audio device, so nothing is heard.</summary>
		public void Play() { }
	}
}
