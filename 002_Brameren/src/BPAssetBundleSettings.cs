/*
 * Supplies the TSAssetBundle base settings with per-type data. Each BPAssetBundleType gets a
 * bundle type name, and some types also get a folder path and an asset search filter for simulated
 * loading. Simulated paths cover four of the five types and filters cover only two, so the
 * remaining types have no entry in those dictionaries.
 */
using System.Collections.Generic;
using TSAssetBundle;

public class BPAssetBundleSettings : TSAssetBundleSettings<BPAssetBundleType>
{
    protected override Dictionary<BPAssetBundleType, string> LoadAssetBundleTypeNames()
    {
        return new Dictionary<BPAssetBundleType, string>
        {
            { BPAssetBundleType.MapScenes, "MapScenes" },
                        { BPAssetBundleType.MapAssets, "MapAssets" },
                        { BPAssetBundleType.BoardObjects, "BoardObjects" },
                        { BPAssetBundleType.GUI, "GUI" },
                        { BPAssetBundleType.Other, "Other" }
        };
    }

    /// <summary>
    /// MapScenes and BoardObjects use a {*} wildcard segment for one subfolder per bundle,
    /// MapAssets points at the Maps folder itself, and Other has no simulated path at all.
    /// </summary>
    public override Dictionary<BPAssetBundleType, string> GetSimulatedAssetBundlePaths()
    {
        string basePath = "Assets/";
        return new Dictionary<BPAssetBundleType, string>
        {
                        { BPAssetBundleType.MapScenes, basePath + "Art/Maps/{*}/" },
                        { BPAssetBundleType.MapAssets, basePath + "Art/Maps/" },
                        { BPAssetBundleType.BoardObjects, basePath + "Art/BoardObjects/{*}/" },
                        { BPAssetBundleType.GUI, basePath + "GUI/" }
        };
    }

    /// <summary>
    /// Uses Unity asset search filter syntax, so simulated BoardObjects bundles contain only
    /// GameObjects and GUI bundles only textures; types left out get no filter.
    /// </summary>
    public override Dictionary<BPAssetBundleType, string> GetSimulatedAssetBundlePathFilters()
    {
        return new Dictionary<BPAssetBundleType, string>
        {
                        { BPAssetBundleType.BoardObjects, "t:GameObject" },
                        { BPAssetBundleType.GUI, "t:texture" }
        };
    }
}
