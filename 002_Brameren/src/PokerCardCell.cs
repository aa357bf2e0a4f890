/*
 * Draws one slot of the poker-card grid, either a card image faded by whether it is available or a
 * blank slot.
 */
using UnityEngine;
using UnityEngine.UI;
using IdentifierExtensions;

public class PokerCardCell : SelectableViewCell<PokerCardCellData>
{
    private const string POKERCARD_FOLDERNAME = "poker_cards_{0}_{1}";
    
    [SerializeField]
    private float alphaWhenAvailable = 1.0f;
    /// <summary>
    /// Defaults to 0 when not set in the Inspector.
    /// </summary>
    [SerializeField]
    private float alphaWhenNotAvailable;
    [SerializeField]
    private float alphaWhenNoCard = 0.0f;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private RawImage cardImage;
    
    public override void Refresh()
    {
        base.Refresh();

        if (!data.emptyCell)
        {
            canvasGroup.alpha = data.available ? alphaWhenAvailable : alphaWhenNotAvailable;

            // The texture name joins the suit and value identifiers through the
            // POKERCARD_FOLDERNAME pattern, and the 512 size is loaded from the PokerCards icon
            // folder.
            string iconName = string.Format(POKERCARD_FOLDERNAME, data.card.suit.GetIdentifier(), data.card.value.GetIdentifier());
            Texture2D cardTexture = IconBundle.LoadIconTexture(IconFolderTypes.PokerCards, IconSizeTypes.X512, iconName);
            cardImage.texture = cardTexture;
        }
        else
        {
            // The texture is not cleared for a blank slot; the alpha alone decides whether
            // anything from an earlier card still shows.
            canvasGroup.alpha = alphaWhenNoCard;
        }
    }
}
