/*
 * Feeds pop-over options into the scroller and tracks what the user picks, either as a set of
 * toggled options or as the last single choice. ApplyData wraps each option so that cells are
 * selectable only when unlocked and show toggles only in multi-select mode. Each press that is not
 * locked out raises onOptionSelected.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopOverTableViewHandler : SelectableTableViewHandler<PopOverCell, PopOverCellData>
{
    private long lastSelectedOptionValue;

    private bool isMultiSelectable;
    private bool isLocked;

    public event System.Action onOptionSelected;

    private List<long> allocatedOptionsList = new List<long>();

    public void ApplyData(bool isMultiSelectable, List<PopOverOptionData> options, bool isLocked)
    {
        this.isMultiSelectable = isMultiSelectable;
        this.isLocked = isLocked;

        List<PopOverCellData> dataSet = new List<PopOverCellData>();

        for (int i = 0; i < options.Count; i++)
        {
            // Because PopOverOptionData is a struct, each cell data holds its own copy, so toggles
            // do not change the caller's options list.
            PopOverCellData data = new PopOverCellData(! isLocked, isMultiSelectable, options[i]);

            dataSet.Add(data);
        }

        SetDataSet(dataSet);
        ReloadData();
    }

    public List<long> GetSelectedOptions()
    {
        if (isMultiSelectable)
        {
            // The same list instance is cleared and refilled on every multi-select call, so a list
            // returned earlier changes on the next call.
            allocatedOptionsList.Clear();

            foreach (PopOverCellData data in this.dataSet)
            {
                if (data.optionData.state)
                {
                    allocatedOptionsList.Add(data.optionData.value);
                }
            }

            return allocatedOptionsList;
        }

        if (lastSelectedOptionValue != -1)
        {
            return new List<long>() { lastSelectedOptionValue };
        }

        return new List<long>();
    }

    public override void OnPressCell(int dataIndex)
    {
        if (isLocked) return;

        base.OnPressCell(dataIndex);

        if (dataSet[dataIndex].optionData.state)
        {
            // Pressing option value 5 from off to on stores 5; pressing it again turns it off and
            // stores -1, which GetSelectedOptions reports as an empty list.
            lastSelectedOptionValue = dataSet[dataIndex].optionData.value;
        }
        else
        {
            lastSelectedOptionValue = -1;
        }
        
        if (onOptionSelected != null)
        {
            onOptionSelected();
        }
    }

    public override EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        PopOverCell cell = (PopOverCell)base.GetCellView(scroller, dataIndex, cellIndex);

        cell.SetOwner(this);

        return cell;
    }
}
