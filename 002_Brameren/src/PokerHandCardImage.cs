/*
 * Shows one poker card as a texture, or a not-available placeholder when the card is null. The
 * texture name is built from the card's suit and value identifiers in the "poker_cards_{0}_{1}"
 * pattern and loaded from the poker card icon folder at 512 size. While enabled, each change of
 * card.value swaps the containers and reloads the texture.
 */
using UnityEngine;
using UnityEngine.UI;
using IdentifierExtensions;

public class PokerHandCardImage : MonoBehaviour
{
    private const string POKERCARD_FOLDERNAME = "poker_cards_{0}_{1}";

    [SerializeField]
    private GameObject pokerCardAvailableContainer = null;
    [SerializeField]
    private GameObject pokerCardNotAvailableContainer = null;
    [SerializeField]
    private RawImage pokerCardImage = null;

    public readonly EventVariable<PokerHandCardImage, Card> card;

    private PokerHandCardImage()
    {
        card = new EventVariable<PokerHandCardImage, Card>(this, null, false);
    }

    private void OnEnable()
    {
        card.onValueChangeImmediate += OnValueChanged_Card;
    }

    private void OnDisable()
    {
        card.onValueChangeImmediate -= OnValueChanged_Card;
    }

    private void OnValueChanged_Card(PokerHandCardImage source, Card oldValue, Card newValue)
    {
        if (newValue != null)
        {
            pokerCardAvailableContainer.SetActive(true);
            pokerCardNotAvailableContainer.SetActive(false);

            string fileName = string.Format(POKERCARD_FOLDERNAME, newValue.suit.GetIdentifier(), newValue.value.GetIdentifier());
            Texture2D textureToShow = IconBundle.LoadIconTexture(IconFolderTypes.PokerCards, IconSizeTypes.X512, fileName);
            pokerCardImage.texture = textureToShow;
        }
        else
        {
            // A null card only toggles containers, so the raw image keeps its last texture.
            pokerCardNotAvailableContainer.SetActive(true);
            pokerCardAvailableContainer.SetActive(false);
        }
    }
}
