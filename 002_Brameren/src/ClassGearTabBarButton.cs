/*
 * Shows the count of unseen gears on the gear tab, in both the active and the inactive look of the
 * button. The count refreshes when the button initializes, when it is enabled after its data is
 * set, and on each gear update event while it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class ClassGearTabBarButton : TabBarButton
{
    [SerializeField] private GameObject amountIndicatorInactiveContainer;
    [SerializeField] private Text amountIndicatorInactiveText;
    [SerializeField] private GameObject amountIndicatorActiveContainer;
    [SerializeField] private Text amountIndicatorActiveText;

    private void OnEnable()
    {
        // Data is null until initialization, so in that case the first refresh happens in
        // InitializeSub instead.
        if (Data != null)
        {
            UpdateGearAmountIndicator();
        }

        // Subscribing in OnEnable and unsubscribing in OnDisable means only enabled buttons react
        // to gear updates.
        if (MetaGame.Exists)
        {
            MetaGame.Gears.OnGearUpdated += UpdateGearAmountIndicator;
        }
    }

    private void OnDisable()
    {
        if (MetaGame.Exists)
        {
            MetaGame.Gears.OnGearUpdated -= UpdateGearAmountIndicator;
        }
    }

    protected override void InitializeSub()
    {
        this.UpdateGearAmountIndicator();
    }

    private void UpdateGearAmountIndicator()
    {
        int unseenGears = MetaGame.Gears.GetGearCountUnseen();
        // Both indicators appear only on the gear tab and only when at least one gear is unseen.
        // Other tabs, and a count of zero, hide them.
        if (Data.ID == ((int)CharacterSelectTabType.Gear) && unseenGears >= 1)
        {            
            GUIUtil.SetActive(amountIndicatorInactiveContainer, true);
            GUIUtil.SetActive(amountIndicatorActiveContainer, true);
            GUIUtil.SetText(amountIndicatorInactiveText, unseenGears.ToString());
            GUIUtil.SetText(amountIndicatorActiveText, unseenGears.ToString());
        }
        else
        {
            GUIUtil.SetActive(amountIndicatorInactiveContainer, false);
            GUIUtil.SetActive(amountIndicatorActiveContainer, false);
        }
    }
}
