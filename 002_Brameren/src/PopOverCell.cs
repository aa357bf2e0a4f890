/*
 * Shows one pop-over option with its localized name, an optional on/off toggle and a name color
 * for its state. When selection is allowed, a tap flips that state, redraws the cell and then
 * tells the owning table handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopOverCell : SelectableViewCell<PopOverCellData>
{
    [SerializeField]
    private GameObject toggleContainer;
    [SerializeField]
    private GameObject toggleOn;
    [SerializeField]
    private GameObject toggleOff;

    [SerializeField]
    private Color onColor = Color.white;
    [SerializeField]
    private Color offColor = Color.white;

    [SerializeField]
    private Text nameText;

    private SelectableTableViewHandler<PopOverCell, PopOverCellData> owner;

    public void SetOwner(SelectableTableViewHandler<PopOverCell, PopOverCellData> owner)
    {
        this.owner = owner;
    }

    public override void RefreshCellView()
    {
        base.RefreshCellView();

        GUIUtil.SetActive(toggleContainer, data.showToggle);

        bool isOn = data.optionData.state;

        GUIUtil.SetTextLocalization(nameText, data.optionData.name);
        GUIUtil.SetTextColor(nameText, isOn ? onColor : offColor);
        GUIUtil.SetActive(toggleOn, isOn);
        GUIUtil.SetActive(toggleOff, !isOn);
    }
    
    public override void OnPressCell()
    {
        if (!data.canSelect) return;

        // optionData is a struct kept in a field of the class PopOverCellData, so this flips the
        // state stored in that data object, not a temporary copy.
        data.optionData.state = ! data.optionData.state;

        Refresh();

        // owner must already be set through SetOwner, which PopOverTableViewHandler does each time
        // it hands out a cell.
        owner.OnPressCell(dataIndex);
    }
}

public class PopOverCellData
{
    public bool canSelect;
    public bool showToggle;
    public PopOverOptionData optionData;

    public PopOverCellData(bool canSelect, bool showToggle, PopOverOptionData optionData)
    {
        this.canSelect = canSelect;
        this.showToggle = showToggle;
        this.optionData = optionData;
    }
}
