/*
 * Drives an EnhancedScroller as its delegate, serving one cell view per item of a list and
 * tracking a single selected index. The list stored by SetDataSet is read back by
 * GetNumberOfCells, GetCellView and GetCellViewSize when the scroller lays out cells. Selecting a
 * cell stores its index in SelectedCell and then scrolls to it, refreshing the visible cells once
 * the jump completes so each cell can check IsSelected. Subclasses can override the press, select
 * and sizing hooks and report upward through OnSendMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public abstract class SelectableTableViewHandler<T1, T2> : MonoBehaviour, IEnhancedScrollerDelegate where T1 : SelectableViewCell<T2>
{
    [SerializeField] protected EnhancedScroller scroller;
    [SerializeField] protected T1 cellPrefab;
    [HideInInspector] public int SelectedCell = 0;


    [SerializeField] protected float jumpToCellTime = 0.4f;

    protected List<T2> dataSet = new List<T2>();
    public delegate void SendMessageGridView(string message, object args);


    protected virtual void Awake()
    {
        // Registers this handler so the scroller asks it for the cell count, the views and their
        // sizes.
        scroller.Delegate = this;
    }

    public event SendMessageGridView OnSendMessage;

    public void SetDataSet(List<T2> dataSet)
    {
        this.dataSet = dataSet;
        Refresh();
    }

    public void ReloadData()
    {
        // Selection is reset before reloading; on an empty list SelectCell returns early and
        // SelectedCell keeps its old value.
        ResetCellSelection();
        scroller.ReloadData(0f);
    }

    protected virtual void Refresh()
    {
        scroller.RefreshActiveCellViews();
    }

    #region Manipulate Cells

    public void ResetScrollerPosition()
    {
        if (scroller.IsTweening)
        {
            scroller.JumpToDataIndex(0, 0f, 0f, false, EnhancedScroller.TweenType.immediate, 0f, null, true);
        }

        scroller.ScrollPosition = scroller.resetToNormalizedPosition;
    }

    public void ResetCellSelection()
    {
        ResetScrollerPosition();
        SelectCell(0, false);
    }

    public virtual void OnPressCell(int dataIndex)
    {
        SelectCell(dataIndex, false);
    }

    public virtual void OnSelectCell(int dataIndex)
    {
        SelectedCell = dataIndex;
        JumpToCell(dataIndex, instant: false);
    }

    public virtual bool IsSelected(int dataIndex)
    {
        return SelectedCell == dataIndex;
    }

    public void JumpToCell(int dataIndex, bool instant)
    {
        // With no cells there is nothing to jump to, so only the visible views are refreshed.
        if (scroller.NumberOfCells == 0)
        {
            scroller.RefreshActiveCellViews();
            return;
        }

        float tweeniTime = instant ? 0 : jumpToCellTime;
        scroller.JumpToDataIndex(
            dataIndex,
            0.5f,
            0.5f,
            true,
            EnhancedScroller.TweenType.linear,
            tweeniTime,
            true, true, true, () =>
            {
                scroller.RefreshActiveCellViews();
            });
    }

    public virtual void SelectCell(int newIndex, bool setInputCooldown, bool jumpToCell = false)
    {
        // jumpToCell is passed on as JumpToCell's instant flag. Indexes outside 0..Count-1 leave
        // the selection unchanged, e.g. index 5 with 5 items.
        if (newIndex < 0 || newIndex >= GetNumberOfCells(scroller)) return;
        SelectedCell = newIndex;
        JumpToCell(newIndex, jumpToCell);
    }

    #endregion



    #region ENHANCED SCROLLER

    public virtual EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        T1 cellView = scroller.GetCellView(cellPrefab) as T1;
        // The scroller's dataIndex becomes the cell's cellIndex and its cellIndex becomes the
        // cell's row index, with column 0.
        cellView.SetData(dataSet[dataIndex], dataIndex, cellIndex, 0);

        return cellView;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return dataSet.Count;
    }

    public virtual float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return cellPrefab.GetCellHeight();
    }

    #endregion

    protected void TriggerOnSendMessage(string message, object args = null)
    {
        if (OnSendMessage != null)
        {
            OnSendMessage(message, args);
        }
    }
}
