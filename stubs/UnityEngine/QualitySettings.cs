// Stand-in for UnityEngine (Unity is the host and is not rebuilt): QualitySettings, kept as set.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
