using System.Collections.Generic;
using System.IO;
using GalraTix;
using UnityEngine;

/// <summary>
/// MonoBehaviour which manages loading icon images from the IconsAssetBundle
/// </summary>
public class IconsAssetBundleLoader : SingleSceneSingleton<IconsAssetBundleLoader>
{
	private const string iconsAssetBundleName = "iconsassetbundle";
	/// <summary>
	/// Length of the folder prefix every icon path must start with, so Substring can cut it off and
	/// leave "subfolder/file.ext".
	/// </summary>
	private static readonly int expectedBundlePathSubStringIndex = ("Assets/GUI/" + iconsAssetBundleName + "/").Length;
	private SceneInitializer initializer;
	/// <summary>
	/// Stores all asset paths for the sprites stored in the iconsassetbundle. The dictionary is keyed on the icon folder type (class, gear, skill), the values are lists
	/// of loaded icons that pair icon file names with full asset paths
	/// </summary>
	private Dictionary<IconFolderTypes, List<LoadedIcon>> assetImagePaths;

	/// <summary>
	/// Registers with the scene initializer so the scene waits until the icon bundle is parsed and
	/// Complete is called.
	/// </summary>
	protected override void Awake()
	{
		SetInstance(this);
		initializer = SceneInitializer.GetInitializerForObject(gameObject);
		if (initializer != null)
		{
			initializer.WaitForCompletion(name);
		}
	}

	/// <summary>
	/// Unloads all GUI bundles, not only the icon bundle, each time this object goes away.
	/// </summary>
	protected override void OnDestroy()
	{
		//Whenever this object is destroyed, unload the iconsassetbundle
		//Note: By the time this destructor is called, BPAB might already have been destroyed
		BPAB.UnloadAllAssetBundlesOfType(BPAssetBundleType.GUI);
		base.OnDestroy();
	}

	private void Start()
	{
		//Load the iconsassetbundle upfront, as it is the only one we're going to need
		string[] assetBundlesToLoad = new string[]{ iconsAssetBundleName };
		// The loaded callback fills assetImagePaths; the lookup methods below read it, so they
		// must not run before the callback.
		BPAB.LoadAssetBundlesOfTypeAsync(BPAssetBundleType.GUI, assetBundlesToLoad, OnAssetBundlesLoaded);
	}

	/// <summary>
	/// Callback for when all asset bundles in the given group have finished loading
	/// </summary>
	/// <param name="loadedBundles">A dictionary mapping each loaded asset bundle name to its corresponding list of asset paths</param>
	private void OnAssetBundlesLoaded(Dictionary<string, string[]> loadedBundles)
	{
		//First parse the paths of the loaded assets, and group them by icon folder type
		assetImagePaths = new Dictionary<IconFolderTypes, List<LoadedIcon>>();
		//Note that we only expect the iconsassetbundle to be loaded, so this loop should not execute more than once
		foreach (var loadedBundle in loadedBundles)
		{
			string bundleName = loadedBundle.Key;
			// Bundles other than the icon bundle are ignored, so their icons are never found.
			if (loadedBundle.Key != iconsAssetBundleName) continue;
			string[] bundleAssetPaths = loadedBundle.Value;
			if (bundleAssetPaths == null) continue;
			foreach (string assetPath in bundleAssetPaths)
			{
				// Assumes every path starts with the prefix; a shorter path makes Substring throw.
				string assetPathSuffix = assetPath.Substring(expectedBundlePathSubStringIndex, assetPath.Length - expectedBundlePathSubStringIndex);
				// A file lying directly in the bundle root has no slash, gives -1, and makes the
				// next Substring throw.
				int subFolderEndIndex = assetPathSuffix.IndexOf('/');
				// Lowercased so folder names match the case labels whatever their case on disk.
				string subFolder = assetPathSuffix.Substring(0, subFolderEndIndex).ToLower();
				string fileName = Path.GetFileNameWithoutExtension(assetPathSuffix);
				IconFolderTypes folderType;
				switch (subFolder)
				{
					case "classes":
						folderType = IconFolderTypes.Classes;
						break;
					case "gear":
						folderType = IconFolderTypes.Gears;
						break;
					case "skills":
						folderType = IconFolderTypes.Skills;
						break;
					case "pokercards":
						folderType = IconFolderTypes.PokerCards;
						break;
					case "strongboxes":
						folderType = IconFolderTypes.StrongBoxes;
						break;
					case "pokerboxes":
						folderType = IconFolderTypes.PokerBoxes;
						break;
					case "bank":
						folderType = IconFolderTypes.Bank;
						break;
					case "townrules":
						folderType = IconFolderTypes.TownRules;
						break;
					case "mapbackgrounds":
						folderType = IconFolderTypes.MapBackgrounds;
						break;
					case "peddler":
						folderType = IconFolderTypes.Peddler;
						break;
					// Unknown subfolders are logged and skipped, so other icons still load.
					default:
						Debug.LogError("Unrecognized asset path, skipping: " + assetPath);
						continue;
				}
				// Lists are created lazily, so a folder type with no icons has no key and the
				// lookups return null.
				if (!assetImagePaths.ContainsKey(folderType))
				{
					assetImagePaths.Add(folderType, new List<LoadedIcon>());
				}
				assetImagePaths[folderType].Add(new LoadedIcon(assetPath, fileName));
			}
		}

		// Signals the scene initializer only after grouping ends; an exception above means it is
		// never signalled.
		if (initializer != null)
		{
			initializer.Complete(name);
		}
	}

	/// <summary>
	/// Attempt to load a sprite icon from an asset bundle. The icon file name is used to try and resolve an asset path to an icon with the provided size.
	/// This method assumes that the loading of icon bundles has finished
	/// </summary>
	/// <param name="folderType">The icon folder the icon is stored in, e.g. Gears or Skills</param>
	/// <param name="sizeType">The size of the icon, e.g. Small or Medium</param>
    /// <param name="iconFile">The name of the icon image file, as found on the SkillData, GearData or PlayerClassData objects for example</param>
	/// <returns>The loaded sprite asset, or null if it could not be found</returns>
	public Sprite LoadSpriteIconFromBundle(IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
	{
		// Throws if called before the bundle callback, as the dictionary is still null.
		if (!assetImagePaths.ContainsKey(folderType))
		{
			return null;
		}

		List<LoadedIcon> iconList = assetImagePaths[folderType];
        // Names are "file_size", lowercased; for example "Sword" with a size value of 2 gives
        // "sword_2".
        string expectedFilename = string.Format("{0}_{1}", iconFile, (int)sizeType).ToLower();
        // Find returns a default struct when nothing matches, so fullPath is null and that null
        // goes on to LoadAsset.
        string assetPath = iconList.Find(sp => sp.fileName == expectedFilename).fullPath;

        Sprite result = BPAB.LoadAsset<Sprite>(BPAssetBundleType.GUI, iconsAssetBundleName, assetPath);
		return result;
	}

	/// <summary>
	/// Attempt to load a texture2D icon from an asset bundle. The icon file name is used to try and resolve an asset path to an icon with the provided size.
	/// This method assumes that the loading of icon bundles has finished
	/// </summary>
	/// <param name="folderType">The icon folder the icon is stored in, e.g. Gears or Skills</param>
	/// <param name="sizeType">The size of the icon, e.g. Small or Medium</param>
	/// <param name="iconFile">The name of the icon image file, as found on the SkillData, GearData or PlayerClassData objects for example</param>
	/// <returns>The loaded texture asset, or null if it could not be found</returns>
	public Texture2D LoadTextureIconFromBundle(IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
	{
		if (!assetImagePaths.ContainsKey(folderType))
		{
			return null;
		}

		List<LoadedIcon> iconList = assetImagePaths[folderType];
		// Same naming rule as the sprite lookup: icon file name, underscore, numeric size,
		// lowercased.
		string expectedFilename = string.Format("{0}_{1}", iconFile, (int)sizeType).ToLower();
		// A missing name gives a null path, just as in the sprite lookup.
		string assetPath = iconList.Find(sp => sp.fileName == expectedFilename).fullPath;

		Texture2D result = BPAB.LoadAsset<Texture2D>(BPAssetBundleType.GUI, iconsAssetBundleName, assetPath);
		return result;
	}

	/// <summary>
	/// Represents a loaded icon, with its full asset path and filename
	/// </summary>
	private struct LoadedIcon
	{
		public string fullPath;
		public string fileName;

		public LoadedIcon(string fullPath, string fileName)
		{
			this.fullPath = fullPath;
			this.fileName = fileName;
		}
	}
}
