/*
 * Base for a scroller cell that holds one data item plus its indexes, shows one of several
 * background objects chosen from those indexes, and reacts to UI selection events. SetData stores
 * the item and calls Refresh, which swaps the background and then runs RefreshCellView. Selecting
 * the cell replays an effect group and raises OnCellHighlighted, while OnPressCell raises
 * OnCellSelected.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectableViewCell<T1> : EnhancedScrollerCellView, ISelectHandler, IDeselectHandler
{
    [SerializeField] private TSEffectsGroup effectSelectDeselect;

    public delegate void OnGridCellSelected(SelectableViewCell<T1> cell);

    public event OnGridCellSelected OnCellSelected;
    public event OnGridCellSelected OnCellHighlighted;

    [HideInInspector] public T1 data;

    protected int rowIndex = 0;
    protected int columnIndex = 0;
    protected int cellIndex = 0;

    [SerializeField] private List<GameObject> backGrounds;
    private GameObject showingBackground;

    protected virtual void Awake()
    {
        InitializeBackgrounds();
    }

    public virtual void OnSelect(BaseEventData eventData)
    {
        if (effectSelectDeselect != null)
        {
            effectSelectDeselect.ResetToStart();
            effectSelectDeselect.Play(true);
        }

        if (OnCellHighlighted != null)
        {
            OnCellHighlighted(this);
        }

        Refresh();
    }

    public virtual void OnDeselect(BaseEventData eventData)
    {
        if (effectSelectDeselect != null)
        {
            effectSelectDeselect.Play(false);
        }
    }

    public virtual void OnDisable()
    {
        if (effectSelectDeselect != null)
        {
            effectSelectDeselect.ResetToStart();
        }
    }

    public void SetData(T1 data, int cellIndex, int rowIndex, int columnIndex)
    {
        this.data = data;
        this.cellIndex = cellIndex;
        this.rowIndex = rowIndex;
        this.columnIndex = columnIndex;

        Refresh();
    }

    public virtual void Refresh()
    {
        RefreshBackground();
        RefreshCellView();
    }

    #region Background colors

    /// <summary>
    /// Colors the backgrounds in a zig-zag pattern.
    /// </summary>
    private void InitializeBackgrounds()
    {
        if (backGrounds.Count == 0) return;
        // Runs from Awake while both indexes are still 0, so background 0 starts active and all
        // others are hidden; RefreshBackground relies on showingBackground being set here.
        int index = (rowIndex + columnIndex) % backGrounds.Count;

        for (int i = 0; i < backGrounds.Count; i++)
        {
            backGrounds[i].SetActive(index == i);
        }

        showingBackground = backGrounds[index];
    }

    private void RefreshBackground()
    {
        if (backGrounds.Count == 0) return;
        //disable the current one and enable the new one
        showingBackground.SetActive(false);
        // Example: with 3 backgrounds, row 4 and column 0 give index 1, so successive rows cycle
        // through the backgrounds.
        int index = (rowIndex + columnIndex) % backGrounds.Count;
        showingBackground = backGrounds[index];
        showingBackground.SetActive(true);
    }

    #endregion

    public virtual void OnPressCell()
    {
        if (OnCellSelected != null)
        {
            OnCellSelected(this);
        }
    }

    public void HighLight(bool triggerAsIfPressed)
    {
        // Only a true argument does anything; it then acts exactly like a press.
        if (triggerAsIfPressed)
        {
            OnPressCell();
        }
    }

    public virtual float GetCellHeight()
    {
        // Requires the cell's transform to be a RectTransform, otherwise the cast throws.
        return ((RectTransform)transform).sizeDelta.y;
    }

    public virtual bool HasDataChanged(T1 newData)
    {
        // The base always reports a change; subclasses may override to compare newData with data.
        return true;
    }
}
