/*
 * A scroller row holding a single BundleCell, created on the first Refresh and reused afterwards,
 * and given only the row's first entry. Buy presses are passed on to the owning handler.
 */
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class BundleRowCell : EnhancedScrollerCellView
{
    [SerializeField]
    private BundleCell prefab;
    [SerializeField]
    private Transform cellParent;

    private BundleRowCellData data;
    private BaseTownTableViewHandler owner;

    private BundleCell instance;


    public void SetData(BundleRowCellData data, BaseTownTableViewHandler owner)
    {
        this.data = data;
        this.owner = owner;
        this.Refresh();
    }

    public void Refresh()
    {
        this.RefreshCellView();

        if (this.instance == null)
        {
            this.instance = GameObject.Instantiate(prefab, cellParent);
        }

        // Needs at least one entry; the general store builds bundle rows with exactly one each.
        this.instance.UpdateVisuals(this, data.entries[0]);
    }

    public void OnPressBuy(ITownPurchaseSource source, TownIdentifier identifier)
    {
        if (this.owner != null)
        {
            this.owner.OnCellPressBuy(source, identifier);
        }
    }
}
