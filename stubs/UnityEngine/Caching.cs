// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Caching, the asset bundle download cache. It lives in
// memory for this run: a bundle is cached under a URL and version once UnityWebRequest.GetAssetBundle has downloaded it.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Caching
	{
		static readonly HashSet<string> cached = new HashSet<string>();

		public static bool ready => true;

		public static bool IsVersionCached(string url, Hash128 hash)
		{
			lock (cached) return cached.Contains(Key(url, hash));
		}

		internal static void MarkCached(string url, Hash128 hash)
		{
			lock (cached) cached.Add(Key(url, hash));
		}

		static string Key(string url, Hash128 hash) => url + "#" + hash;
	}
}
