// Stand-in for UnityEngine (Unity is the host and is not rebuilt): SystemInfo, what the device says of itself.
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string operatingSystem => RuntimeInformation.OSDescription;

		/// <summary>Every format is supported: render textures are only kept in memory here.</summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
	}
}
