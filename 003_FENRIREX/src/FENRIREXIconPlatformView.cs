/*
 * Keeps a UI Image showing the sprite for its key on the current platform. Start subscribes to the
 * platform singleton's change event, and OnDestroy unsubscribes. The sprite is re-resolved on each
 * platform change and on each key change. Visibility follows the result: the object is hidden when
 * no sprite resolves, or on keyboard and mouse when flagged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENRIREX
{
    public class FENRIREXIconPlatformView : MonoBehaviour
    {
        [SerializeField] private string iconKey = "";
        [SerializeField] private bool hideForKeyboardMouse;

        private Image iconImage;

        private FENRIREXIconPlatform IconPlatform => FENRIREXIconPlatform.Instance;
        

        private void Start()
        {
            // A missing Image is tolerated; the lookup and visibility logic still run without it.
            iconImage = GetComponent<Image>();
            IconPlatform.OnPlatformTypeUpdated += OnPlatformTypeUpdated;
            UpdateTextureIcon();
        }

        private void OnDestroy()
        {
            IconPlatform.OnPlatformTypeUpdated -= OnPlatformTypeUpdated;
        }

        private void OnPlatformTypeUpdated(FENRIREXIconPlatformTypes platform)
        {
            UpdateTextureIcon();
        }

        private void UpdateTextureIcon()
        {
            Sprite iconTexture = FENRIREXIconPlatform.GetIconSprite(iconKey);

            if (iconImage != null)
            {
                iconImage.sprite = iconTexture;
            }

            if (hideForKeyboardMouse && FENRIREXIconPlatform.Instance.CurrentPlatform ==
                FENRIREXIconPlatformTypes.KeyboardMouse)
            {
                gameObject.SetActive(false);
            }
            else
            {
                // The subscription lasts until OnDestroy, not OnDisable, so a later platform
                // change can reactivate an object hidden here.
                gameObject.SetActive(iconTexture != null);
            }
        }

        public void SetIconKey(string key)
        {
            iconKey = key;
            UpdateTextureIcon();
        }
    }
}
