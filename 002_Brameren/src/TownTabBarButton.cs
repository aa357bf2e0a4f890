/*
 * A tab button that, for the tab with ID 1, shows a badge with the number of gears available to
 * buy. It updates on Initialize and, while enabled, whenever MetaGame reports a gear change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownTabBarButton : TabBarButton
{
    [SerializeField]
    private GameObject amountIndicatorInactiveContainer = null;
    [SerializeField]
    private Text amountIndicatorInactiveText = null;
    [SerializeField]
    private GameObject amountIndicatorActiveContainer = null;
    [SerializeField]
    private Text amountIndicatorActiveText = null;

    protected override void InitializeSub()
    {
        this.UpdateGearAmountIndicator();
    }

    private void UpdateGearAmountIndicator()
    {
        int gearAvailableForPurchase = MetaGame.Gears.GetGearCountAvailableForPurchase();

        // The badge shows only on tab ID 1 and only for a count of at least 1. Both the active and
        // inactive copies get the same number.
        if (this.Data.ID == 1 && gearAvailableForPurchase >= 1)
        {
            GUIUtil.SetActive(this.amountIndicatorInactiveContainer, true);
            GUIUtil.SetActive(this.amountIndicatorActiveContainer, true);
            GUIUtil.SetText(this.amountIndicatorInactiveText, gearAvailableForPurchase.ToString());
            GUIUtil.SetText(this.amountIndicatorActiveText, gearAvailableForPurchase.ToString());
        }
        else
        {
            GUIUtil.SetActive(this.amountIndicatorInactiveContainer, false);
            GUIUtil.SetActive(this.amountIndicatorActiveContainer, false);
        }
    }

    private void OnEnable()
    {
        // Subscribing only while enabled, and only if MetaGame exists, keeps hidden tabs from
        // updating.
        if (SingleSceneSingleton<MetaGame>.Exists)
            MetaGame.Gears.OnGearUpdated += this.UpdateGearAmountIndicator;
    }

    private void OnDisable()
    {
        if (SingleSceneSingleton<MetaGame>.Exists)
            MetaGame.Gears.OnGearUpdated -= this.UpdateGearAmountIndicator;
    }
}
