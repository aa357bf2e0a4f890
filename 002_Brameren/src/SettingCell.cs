/*
 * Generic base for settings rows in an EnhancedScroller list: SetData stores the row data, and
 * RefreshCellView redraws title, lock look and subclass content in that order. With a grayscale
 * material assigned, locked rows give each listed graphic that material and unlocked rows reset it
 * to null. Subclasses override Refresh and UpdateLockedStateSub.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;


public abstract class SettingCell<T> : EnhancedScrollerCellView where T : BaseSettingCellData {
    
    [SerializeField] private Text titleText;

    [SerializeField] private Graphic[] grayScalableGraphics;
    [SerializeField] private Material grayScaleMaterial;

    protected T data;
    
    private void SetTitleText(string titleKey) {
        GUIUtil.SetTextLocalization(titleText, titleKey);
    }

    private void UpdateLockedState() {
        if (grayScaleMaterial != null) {
            foreach (var graphic in grayScalableGraphics) {
                if (graphic == null) {
                    continue;
                }
                graphic.material = data.isLocked ? grayScaleMaterial : null;
            }
        }
        UpdateLockedStateSub();
    }

    public override void RefreshCellView() {
        SetTitleText(data.titleKey);
        UpdateLockedState();
        Refresh();
    }

    public void SetData(T data) {
        this.data = data;
        RefreshCellView();
    }

    protected virtual void Refresh() {
    }

    protected virtual void UpdateLockedStateSub() {
    }
}
