/*
 * Shows a gear icon, loaded from a "gear_" prefix plus the lowercased identifier name, and greys
 * out every listed graphic while the gear is locked.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class SimpleGearView : MonoBehaviour
{
    [SerializeField]
    private Graphic[] allGraphics;

    [SerializeField]
    private Material grayScaleMaterial;

    [SerializeField]
    private RawImage image;

    public void ApplyData(GearIdentifier gearIdentifier, bool isUnlocked)
    {
        string prefix = "gear";
        // For example, an identifier whose ToString is "BigHat" becomes "gear_bighat".
        string fileName = gearIdentifier.ToString().ToLowerInvariant();
        string file = string.Format("{0}_{1}", prefix, fileName);
        IconBundle.LoadIconToImage(image, IconFolderTypes.Gears, IconSizeTypes.X512, file);

        foreach (Graphic graph in allGraphics)
        {
            // A null material makes the graphic fall back to its default, so unlocked gear shows
            // in normal colour.
            graph.material = isUnlocked ? null : grayScaleMaterial;
        }
    }
}
