/*
 * Single-select dropdown row: the label shows the translation of the chosen enum, and a press
 * opens a single-choice pop-over whose option values are indices into data.options; the first
 * returned index becomes the new value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SingleDropdownCell : SettingCell<SingleDropDownSettingCellData> {

    [SerializeField] private Text toggleText;

    protected override void Refresh() {
        string translationKey;
        
        translationKey = string.Format(data.valueTranslationFormat, data.value.ToString());
        
        // E.g. value Fast with format "{0}" gives the key "fast".
        GUIUtil.SetTextLocalization(toggleText, translationKey.ToLower());
    }

    private PopOverViewData GeneratePopOverData() {
        var options = new List<PopOverOptionData>();
        for (var index = 0; index < data.options.Count; index++) {
            var option = data.options[index];
            var visualName = string.Format(data.valueTranslationFormat, option.ToString());
            // The current value is marked selected by matching enum names.
            options.Add(new PopOverOptionData {
                name = visualName.ToLower(),
                value = index,
                state = data.value.ToString() == option.ToString()
            });
        }

        return new PopOverViewData {
            isMultiSelectable = false,
            titleKey = data.titleKey,
            options = options
        };
    }

    public void OnPressDropDown() {
        if (data.isLocked) {
            return;
        }

        var popOverData = GeneratePopOverData();
        SingleSceneSingleton<MenuGUIManager>.Instance.ShowPopOver(popOverData, OnValuesSelected);
    }

    private void OnValuesSelected(List<long> newValues) {
        if (newValues.Count == 0) {
            return;
        }

        // Only the first index is used, cast to int and read straight from options, so it must lie
        // within the list.
        var newValuesIndex = newValues[0];
        data.value = data.options[(int) newValuesIndex];
        Refresh();
    }

}
