/*
 * Feeds the town tier list: it builds one data entry per Expedition tier, hands recycled cells
 * their data and owner, and scrolls to a chosen tier. Cell presses are forwarded to the view
 * controller only while clicking is allowed. SetRaycasting turns off both the raycast target and
 * the forwarded callbacks during animations. A selection animation is triggered by setting flags
 * on the matching data entries, which the visible cell picks up in its Update.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using FENRIREX.CustomRaycast;
using UnityEngine;

public class TownTierSelectTableViewHandler : SelectableTableViewHandler<TownTierSelectCell, TownTierCellData>
{
    [SerializeField] private TownTierSelectViewController viewController = null;
    [SerializeField] private Raycastable raycastable = null;

    private bool allowClicking = true;

    private void OnEnable()
    {
        // Each time the list is enabled it jumps, without animation, to the tier currently
        // selected in the player profile.
        TownTiersIdentifier identifier = SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value;
        this.JumpToTownTierCell(identifier, true);
    }

    public void JumpToTownTierCell(TownTiersIdentifier identifier, bool instant)
    {
        //Find cell index.
        int dataIndex = this.GetDataIndexForIdentifier(identifier);
        // An identifier not present in the data set, e.g. from another category, leaves the scroll
        // position unchanged.
        if (dataIndex == -1)
        {
            return; //Not currently available in list.
        }

        // Instant jumps use the immediate tween with zero time; other jumps ease over
        // jumpToCellTime.
        float jumpTime = instant ? 0f : this.jumpToCellTime;
        var tweenType = instant ? EnhancedScroller.TweenType.immediate : EnhancedScroller.TweenType.easeInOutSine;

        //Jump scroller to index.
        this.scroller.JumpToDataIndex(dataIndex, 0.05f, 0,
            useSpacing: true, tweenType: tweenType,
            tweenTime: jumpTime, overrideScrollVelocityMax: true,
            onEnd: () =>
            {
                //HACK!!! cells are not running onselected.
                scroller.RefreshActiveCellViews();
            });
    }

    public void SetRaycasting(bool isPlayingAnim)
    {
        // Both the raycast target and the click flag are turned off, so presses are blocked at
        // input and at the callback.
        this.allowClicking = !isPlayingAnim;

        this.raycastable.enabled = !isPlayingAnim;
    }

    private int GetDataIndexForIdentifier(TownTiersIdentifier identifier)
    {
        // A linear scan that returns the first matching row, or -1 if none matches.
        for(int i = 0; i < this.dataSet.Count; i++)
        {
            if(this.dataSet[i].townTierIdentifier == identifier)
            {
                return i;
            }
        }

        return -1;
    }

    #region Callback From Cell
    public void OnCellPressedSelectTier(TownTiersIdentifier townTierIdentifier)
    {
        if(!this.allowClicking)
        {
            return;
        }

        this.viewController.TrySelectTownTier(townTierIdentifier);
    }

    public void OnCellPressedShowTierInfo(TownTiersIdentifier townTierIdentifier)
    {
        if (!this.allowClicking)
        {
            return;
        }

        this.viewController.ShowTownTierInfo(townTierIdentifier);
    }
    #endregion


    public void UpdateTableData()
    {
        List<TownTierCellData> dataSet = new List<TownTierCellData>();
        
        TownTierCategory category = TownTierCategory.Expedition;
        var records = DataManager.TownTiersModel.GetRecordsByCategory(category);
        
        // Records are added in reverse, so the last record is the first row and record 0 is the
        // final row marked isLast. For records [A, B, C] the rows are C, B, A, and A gets the
        // bottom background.
        for(int i = records.Count -1; i >= 0; i--)
        {
            bool isLast = (i == 0);
            TownTierCellData data = new TownTierCellData(records[i], isLast);
            dataSet.Add(data);
        }

        SetDataSet(dataSet);
        // The new data set is applied before ReloadData, so the scroller builds its cells from it.
        ReloadData();
    }

    /// Called when user selects a town tier from the viewcontoller. so that we also play effects for this signage dont need the isSelected variable.
    public void TriggerTownTierSelect(TownTiersIdentifier townTierIdentifier, bool playUnlocked)
    {
        for (int i = 0; i < dataSet.Count; i++)
        {
            if (dataSet[i].townTierIdentifier == townTierIdentifier)
            {
                // Only flags are set here. The matching cell plays the effect on its next Update,
                // if it is on screen.
                dataSet[i].playForceUnlocked = playUnlocked;
                dataSet[i].playTownTierSelect = true;
            }
        }
    }

    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Cells are recycled, so owner and data are reassigned on every request.
        TownTierSelectCell cellView = (TownTierSelectCell)scroller.GetCellView(cellPrefab);
        cellView.SetOwner(this);
        cellView.SetData(dataSet[dataIndex], dataIndex, cellIndex, 0);
        return cellView;
    }
}
