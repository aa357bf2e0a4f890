/*
 * Holds an inspector-hidden table of icon entries and resolves a sprite for an icon key on a given
 * platform. Entries are scanned in list order, so the first entry whose key matches wins. Keyboard
 * and mouse always gets that entry's default icon. Other platforms get the first matching
 * per-platform override, or the default when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
    [CreateAssetMenu(fileName = "IconPlatformSettings", menuName = "Northwind Works/Icon Platform/Create icon platform settings")]
    public class FENRIREXIconPlatformData : ScriptableObject
    {
        [HideInInspector] public List<FENRIREXIconPlatformTypes> supportedPlatforms = new List<FENRIREXIconPlatformTypes>();
        [HideInInspector] public List<FENRIREXIconPlatformIconData> iconsData = new List<FENRIREXIconPlatformIconData>();

        public Sprite GetIconSprite(string iconKey, FENRIREXIconPlatformTypes currentPlatform)
        {
            for (int i = 0; i < iconsData.Count; i++)
            {
                FENRIREXIconPlatformIconData iconData = iconsData[i];
                if (iconData.iconKey == iconKey)
                {
                    if (currentPlatform == FENRIREXIconPlatformTypes.KeyboardMouse)
                    {
                        return iconData.defaultIcon;
                    }
                    else
                    {
                        for (int j = 0; j < iconData.platformsData.Count; j++)
                        {
                            FENRIREXIconPlatformSubData platformData = iconData.platformsData[j];
                            if (platformData.platform == currentPlatform)
                            {
                                return platformData.icon;
                            }
                        }

                        // Example: an entry with only a gamepad override, asked for another
                        // non-keyboard platform, ends up here and returns the default sprite.
                        return iconData.defaultIcon;
                    }
                }
            }

            // No entry matched the key, and this includes an empty list, so callers receive null.
            return null;
        }
    }
}
