/*
 * Shared driver for a town shop list. It acts as the EnhancedScroller's delegate and holds the
 * flat list of banner and row data that subclasses build. It answers the scroller's count, view
 * and size queries from that list. Awake registers the delegate; Initialize stores the view
 * controller and calls ReloadData, which rebuilds the list, reloads the scroller and resets its
 * position. Banners are handled here, other entries go to the subclass's two overrides, and buy
 * presses from cells flow up to the view controller's TryPurchase.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public abstract class BaseTownTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField]
    protected TownBannerCell bannerPrefab;
    [SerializeField]
    private EnhancedScroller scroller;

    /// <summary>
    /// Positions in this list are the scroller's data indices. The list is replaced as a whole on
    /// each reload.
    /// </summary>
    protected List<ITownCellData> dataSet = new List<ITownCellData>();
    /// <summary>
    /// Set by Initialize. It must be set before any buy press reaches OnCellPressBuy, which
    /// dereferences it.
    /// </summary>
    private TownViewController viewController;
    

    /////////////////////////////////////////////////////////////////////////////
    // Abstract Methods:
    /////////////////////////////////////////////////////////////////////////////
    protected abstract List<ITownCellData> CreateCellDataCollection();



    /////////////////////////////////////////////////////////////////////////////
    // Initiallization:
    /////////////////////////////////////////////////////////////////////////////
    private void Awake()
    {
        this.scroller.Delegate = this;
    }
    
    public void Initialize(TownViewController vc)
    {
        this.viewController = vc;

        ReloadData();
    }

    public void ReloadData()
    {
        List<ITownCellData> nativeDataSet = this.CreateCellDataCollection();
        this.dataSet = nativeDataSet;

        // The new list is assigned first, so the scroller's count and size queries read it during
        // this reload.
        this.scroller.ReloadData(0);

        ResetScrollerPosition();
    }

    public void JumpToRow(TownIdentifier identifier, bool instant)
    {
        // Returns -1 when no bank row holds the identifier, and the jump is then skipped.
        int dataIndex = this.GetDataIndexForIdentifier(identifier);

        if (dataIndex == -1)
        {
            return;
        }

        // Aiming at the previous index leaves one cell above the target row; a match at index 4
        // jumps to index 3.
        dataIndex--; // Buffer by a single cell.

        float duration = instant ? 0f : 0.4f;
        EnhancedScroller.TweenType type = instant ? EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType.immediate : EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType.easeInOutSine;

        // When the jump completes, the visible cells are refreshed.
        scroller.JumpToDataIndex(dataIndex, 0.05f, 0, true, type, duration, true, false, false, () => {
            scroller.RefreshActiveCellViews();
        });
    }

    private int GetDataIndexForIdentifier(TownIdentifier identifier)
    {
        for (int i = 0; i < this.dataSet.Count; i++)
        {
            // Only BankRowCellData rows are searched. Banners and other row types are passed over,
            // and the first row containing the identifier wins.
            BankRowCellData data = this.dataSet[i] as BankRowCellData;
            
            if (data == null)
            {
                continue;
            }

            for (int entryIndex = 0; entryIndex < data.entries.Length; entryIndex++)
            {
                if (data.entries[entryIndex].townRecord.identifier == identifier)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    public void ResetScrollerPosition()
    {
        // Any tween in progress is replaced by an immediate jump before the position is set
        // directly.
        if (this.scroller.IsTweening)
        {
            scroller.JumpToDataIndex(0, 0f, 0f, false, EnhancedScroller.TweenType.immediate, 0f, null, true);
        }

        this.scroller.ScrollPosition = this.scroller.resetToNormalizedPosition;
    }

    /////////////////////////////////////////////////////////////////////////////
    // Event Delegates:
    /////////////////////////////////////////////////////////////////////////////
    public void OnCellPressBuy(ITownPurchaseSource source, TownIdentifier townIdentifier)
    {
        viewController.TryPurchase(source, townIdentifier);
    }

    /////////////////////////////////////////////////////////////////////////////
    // ScrollerDelegate Interface: IEnhancedScrollerDelegate
    /////////////////////////////////////////////////////////////////////////////
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Banner data is built here with the shared banner prefab; everything else is left to the
        // subclass.
        ITownCellData cellData = this.dataSet[dataIndex];

        // Banner:
        if (cellData is TownBannerCellData)
        {
            TownBannerCell cellView = scroller.GetCellView(bannerPrefab) as TownBannerCell;
            cellView.SetData(this.dataSet[dataIndex] as TownBannerCellData);
            return cellView;
        }
        // Derived cell type:
        else
        {
            return GetTownSpecificCellView(scroller, dataIndex, cellIndex);
        }
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return dataSet.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Banner height comes from the banner prefab; every other row's height comes from the
        // subclass.
        ITownCellData cellData = this.dataSet[dataIndex];

        // Banner:
        if (cellData is TownBannerCellData)
        {
            return bannerPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }
        // Derived cell type:
        else
        {
            return GetTownSpecificCellViewSize(scroller, dataIndex);
        }
    }


    /////////////////////////////////////////////////////////////////////////////
    // Scroller Overridable Methods:
    /////////////////////////////////////////////////////////////////////////////
    protected abstract EnhancedScrollerCellView GetTownSpecificCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    protected abstract float GetTownSpecificCellViewSize(EnhancedScroller scroller, int dataIndex);
}
