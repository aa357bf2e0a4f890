/*
 * Static helpers that fetch icon sprites or textures from the scene's IconsAssetBundleLoader by
 * folder, size and file name, and assign them to UI Image or RawImage components.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconBundle
{
    public static void LoadIconToImage(Image image, IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
    {
        if (image != null)
        {
            image.sprite = LoadIconSprite(folderType, sizeType, iconFile);
        }
    }

    public static Sprite LoadIconSprite(IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
    {
		// Returns null when the loader singleton does not exist, so the LoadIconToImage overloads
		// then clear the image's sprite or texture rather than failing.
		if (!SingleSceneSingleton< IconsAssetBundleLoader >.Exists)
		{
			return null;
		}

        return IconsAssetBundleLoader.Instance.LoadSpriteIconFromBundle(folderType, sizeType, iconFile);
    }

    public static void LoadIconToImage(RawImage rawImage, IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
    {
        if (rawImage != null)
        {
            rawImage.texture = LoadIconTexture(folderType, sizeType, iconFile);
        }
    }

    public static Texture2D LoadIconTexture(IconFolderTypes folderType, IconSizeTypes sizeType, string iconFile)
    {
		if (!SingleSceneSingleton< IconsAssetBundleLoader >.Exists)
		{
			return null;
		}

        return IconsAssetBundleLoader.Instance.LoadTextureIconFromBundle(folderType, sizeType, iconFile);
    }
}
