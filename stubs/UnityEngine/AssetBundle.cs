// Stand-in for UnityEngine (Unity is the host and is not rebuilt): AssetBundle and its requests. No bundle format is
// read: a bundle file that exists opens as a bundle that holds nothing (no assets, no scenes); a missing file gives
// null, as in Unity. Async loads finish on a later frame.
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		AssetBundle() { }

		internal static AssetBundle Empty(string name) => new AssetBundle { name = name };

		/// <summary>The bundle in the file at <paramref name="path"/>, or null when there is no such file.</summary>
		public static AssetBundle LoadFromFile(string path) =>
			!string.IsNullOrEmpty(path) && File.Exists(path) ? Empty(Path.GetFileName(path)) : null;

		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

		public string[] GetAllAssetNames() => new string[0];
		public string[] GetAllScenePaths() => new string[0];

		/// <summary>The named asset: null, since the bundle holds none.</summary>
		public T LoadAsset<T>(string name) where T : Object => null;
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(LoadAsset<T>(name));
		public T[] LoadAllAssets<T>() where T : Object => new T[0];

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	/// <summary>Done from the frame after the one it was started in.</summary>
	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly int startFrame = Time.frameCount;
		readonly AssetBundle bundle;
		internal AssetBundleCreateRequest(AssetBundle bundle) { this.bundle = bundle; }

		public override bool isDone => Time.frameCount > startFrame;

		public AssetBundle assetBundle => isDone ? bundle : null;
	}

	/// <summary>Done from the frame after the one it was started in.</summary>
	public class AssetBundleRequest : AsyncOperation
	{
		readonly int startFrame = Time.frameCount;
		readonly Object loaded;
		internal AssetBundleRequest(Object loaded) { this.loaded = loaded; }

		public override bool isDone => Time.frameCount > startFrame;

		public Object asset => isDone ? loaded : null;
	}

	/// <summary>The list of bundles and their hashes; none here, since no bundle holds one.</summary>
	public class AssetBundleManifest : Object
	{
		AssetBundleManifest() { }

		public string[] GetAllAssetBundles() => new string[0];
		public Hash128 GetAssetBundleHash(string assetBundleName) => new Hash128();
	}
}
