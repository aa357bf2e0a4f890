/// <summary>
/// Five asset bundle categories numbered 0 to 4; MapScenes is the default.
/// </summary>
public enum BPAssetBundleType
{
    MapScenes,
    MapAssets,
    BoardObjects,
    GUI,
    Other,
}
