/*
 * Renders one row of the friends scroller as an online banner, an offline banner or a player
 * entry, chosen by the row's cellType, and forwards taps to the owning FriendsTableViewHandler.
 * SetData stores the owner, the data and the index, then redraws at once. The index also picks
 * which of the alternating backgrounds is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelectableCell : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
    [SerializeField]
    private List<GameObject> backgrounds = new List<GameObject>();

    [SerializeField]
    private GameObject onlineContainer;
    [SerializeField]
    private GameObject offlineContainer;
    [SerializeField]
    private GameObject playerContainer;

    [SerializeField]
    private Color onlineColor = Color.white;
    [SerializeField]
    private Color offlineColor = Color.white;

    [SerializeField]
    private Text nameText;

    private FriendsTableViewHandler owner;

    private PlayerSelectableCellData data;

    public void SetData(FriendsTableViewHandler owner, PlayerSelectableCellData data, int dataIndex)
    {
        this.dataIndex = dataIndex;
        this.owner = owner;
        this.data = data;

        RefreshCellView();
    }

    public override void RefreshCellView()
    {
        base.RefreshCellView();

        GUIUtil.SetActive(onlineContainer, data.cellType == PlayerSelectableCellType.BannerOnline);
        GUIUtil.SetActive(offlineContainer, data.cellType == PlayerSelectableCellType.BannerOffline);
        // Both player types share playerContainer and differ only in the name color set below.
        GUIUtil.SetActive(playerContainer, data.cellType == PlayerSelectableCellType.PlayerOnline || data.cellType == PlayerSelectableCellType.PlayerOffline);

        GUIUtil.SetTextLocalization(nameText, data.optionData.name);

        // Banner rows get no color call, so their label keeps whatever color it already had.
        if (data.cellType == PlayerSelectableCellType.PlayerOnline)
        {
            GUIUtil.SetTextColor(nameText, onlineColor);
        }
        else if (data.cellType == PlayerSelectableCellType.PlayerOffline)
        {
            GUIUtil.SetTextColor(nameText, offlineColor);
        }

        RefreshBackground();
    }

    private void RefreshBackground()
    {
        if (backgrounds.Count == 0)
        {
            return;
        }

        // With three backgrounds, dataIndex 7 gives 7 % 3 = 1, so only backgrounds[1] is active;
        // consecutive rows cycle through the list.
        int activeIndex = dataIndex % backgrounds.Count;

        for (int i = 0; i < backgrounds.Count; i++)
        {
            backgrounds[i].SetActive(activeIndex == i);
        }
    }

    public void OnPressCell()
    {
        // Only online players can be picked; taps on banners and offline players are ignored.
        if (data.cellType != PlayerSelectableCellType.PlayerOnline)
        {
            return;
        }

        owner.OnPressCell(dataIndex);
    }
}
