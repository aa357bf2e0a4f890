/*
 * Tints a battle tab's dot with a color from the settings model and resizes the button when its
 * selection changes. InitializeSub maps the tab data's ID to a battle type to choose the color.
 * UpdateSelectedStateSub sets the button size and then forces its parent layout to rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTabBarButton : TabBarButton
{
    [SerializeField] private Image coloredDotImage = null;

    protected override void InitializeSub()
    {
        Color headerTabColor = Color.white;

        // Data.ID is offset by one against BattleType, so ID 0 maps to enum value 1. An ID that
        // matches no case leaves the dot white.
        switch ((BattleType)(Data.ID + 1))
        {
            case BattleType.Ranked:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.MULTIPLAYER_RANKED_COLOR, out headerTabColor);
                break;

            case BattleType.Weekly:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.MULTIPLAYER_WEEKLY_COLOR, out headerTabColor);
                break;

            case BattleType.Date1:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.MULTIPLAYER_WEEKLY_COLOR, out headerTabColor);
                break;

            case BattleType.Date2:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.MULTIPLAYER_WEEKLY_COLOR, out headerTabColor);
                break;

            case BattleType.Date3:
                DataManager.SettingsModel.TryGetValue(SettingsIdentifier.MULTIPLAYER_WEEKLY_COLOR, out headerTabColor);
                break;
        }

        GUIUtil.SetImageColor(this.coloredDotImage, headerTabColor);
    }

    protected override void UpdateSelectedStateSub()
    {
        if (this.transform == null || this.transform.parent == null)
        {
            Debug.LogError("battle tab bar button transform or parent is null! Is owner null? " + (Owner == null));
            return;
        }
        RectTransform rect = this.transform as RectTransform;
        // Selected buttons are 40 by 40 units and unselected ones are 30 by 30.
        if (IsSelected)
        {
            UIHelpers.SetWidth(rect, 40.0f);
            UIHelpers.SetHeight(rect, 40.0f);
        }
        else
        {
            UIHelpers.SetWidth(rect, 30.0f);
            UIHelpers.SetHeight(rect, 30.0f);
        }
        // Rebuilding the parent's layout immediately lets sibling buttons move to fit the new size
        // in this frame, not on a later layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.transform.parent as RectTransform);
    }

}
