/*
 * Shows one class portrait on a RawImage at a given z tilt. The icon is loaded only when the class
 * differs from the last one shown, but the tilt is applied on every call.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class EventTownSignClassImage : MonoBehaviour
{
    [SerializeField] public RawImage image = null;

    private const string FILE_NAME_PREFIX = "Character";
    private const string ICON_NAME = "picture"; 
    private const string ARTVARIANT = "00";
    private PlayerClassIdentifier? activeIdentifier = null;

    public void UpdateVisual(PlayerClassIdentifier identifier, int randomRotation)
    {
        if (!activeIdentifier.HasValue || activeIdentifier != identifier)
        {
            activeIdentifier = identifier;
            // For an identifier that formats as X, the file name is CharacterX00_picture.
            string fileName = string.Format("{0}{1}{2}_{3}", FILE_NAME_PREFIX, identifier, ARTVARIANT, ICON_NAME);
            IconBundle.LoadIconToImage(this.image, IconFolderTypes.Classes, IconSizeTypes.X512, fileName);
        }

        this.transform.localEulerAngles = new Vector3(0f, 0f, randomRotation);
    }
}
