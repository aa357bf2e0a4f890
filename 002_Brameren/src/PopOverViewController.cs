/*
 * Hosts a pop-over option list on a navigation stack and returns the chosen option values to the
 * callback given in SetData, which must run before the view appears. A single-select list confirms
 * and closes on the first press. A multi-select list waits for the confirm button or Back, and
 * both commit the current toggles. Locked lists never call the callback and only close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class PopOverViewController : TSViewController
{
    [SerializeField]
    private PopOverTableViewHandler handler;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private GameObject multiSelectContainer;

    private PopOverViewData viewData;

    private System.Action<List<long>> onSelectOptions;

    public void SetData(PopOverViewData viewData, System.Action<List<long>> onSelectOptions)
    {
        this.viewData = viewData;
        
        this.onSelectOptions = onSelectOptions;
    }

    public override void ViewWillAppear(bool animated)
    {
        GUIUtil.SetTextLocalization(titleText, viewData.titleKey);

        GUIUtil.SetActive(multiSelectContainer, viewData.isMultiSelectable);

        handler.ApplyData(viewData.isMultiSelectable, viewData.options, viewData.isLocked);
    }

    public override void OnViewEnabled()
    {
        handler.onOptionSelected += OnOptionSelected;
    }

    public override void OnViewDisabled()
    {
        handler.onOptionSelected -= OnOptionSelected;
    }

    public void ConfirmSelection()
    {
        if (!viewData.isLocked && onSelectOptions != null)
        {
            List<long> options = handler.GetSelectedOptions();
            
            onSelectOptions(options);
        }

        OnPressBackButton();
    }

    public void OnOptionSelected()
    {
        // In multi-select mode a press only toggles a cell; the values are sent later on confirm.
        if (!viewData.isMultiSelectable)
        {
            ConfirmSelection();
        }
    }

    public void OnPressConfirm()
    {
        ConfirmSelection();
    }

    public void OnPressBackButton()
    {
        if (this.NavigationController == null || this.NavigationController.IsInTransition) return;

        NavigationController.PopViewController(false);
    }

    public override void Back()
    {
        // Back commits multi-select toggles instead of discarding them, while single-select Back
        // closes with no callback.
        if (viewData.isMultiSelectable)
        {
            ConfirmSelection();
        }
        else
        {
            OnPressBackButton();
        }
    }
}
