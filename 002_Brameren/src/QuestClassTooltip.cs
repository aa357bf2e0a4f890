/*
 * Tooltip variant that loads a class's 512-size picture icon, with its id built from the class
 * identifier, into a raw image.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestClassTooltip : NormalTooltip
{
    [SerializeField]
    private RawImage playerClassImage;

    public void SetClassIdentifier(PlayerClassIdentifier classIdentifier)
    {
        string iconId = string.Format("{0}{1}{2}_{3}", new object[]
        {
            "Character",
            classIdentifier,
            "00",
            "picture"
        });
        IconBundle.LoadIconToImage(this.playerClassImage, IconFolderTypes.Classes, IconSizeTypes.X512, iconId);
    }
}
