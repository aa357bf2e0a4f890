/*
 * Rebuilds the poker-card grid data each time the popup is about to appear, so ownership changes
 * show up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PokerCardsViewController : PopupMenuViewController
{
    [SerializeField]
    private PokerCardsViewHandler pokerCardsViewHandler;

    public override void ViewWillAppear(bool animated)
    {
        pokerCardsViewHandler.UpdateData();
    }
}
