/*
 * Multi-select dropdown row: the label summarises the chosen enums, and a press opens a
 * multi-selectable pop-over built from the option list. Option values are indices into
 * data.options, and the returned indices are mapped back to enums that replace data.values before
 * the label is redrawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MultiDropdownCell : SettingCell<MultiDropDownSettingCellData> {

    [SerializeField] private Text toggleText;

    protected override void Refresh() {
        string translationsKey;
        
        // Checked in this order, so with only one option chosen the label shows that option, not
        // "all", even when the list holds just one option.
        if (data.values.Count == 0) {
            // None
            translationsKey = "dropdown_cell_none";
        }
        else if (data.values.Count == 1) {
            // The translation defines whether we want just plain name, name + "only"
            // or name + "excluding". So selecting format is done in the translation.
            translationsKey = string.Format(data.valueTranslationFormat, data.values[0].ToString());
        }
        else if (data.values.Count == data.options.Count) {
            // All
            translationsKey = "dropdown_cell_all";
        }
        else {
            // Mixed (more than 1 but not all)
            translationsKey = "dropdown_cell_mixed";
        }
        
        // Lower-cased after formatting, e.g. format "x_{0}" with value Red gives "x_Red", looked
        // up as "x_red".
        GUIUtil.SetTextLocalization(toggleText, translationsKey.ToLower());
    }

    private PopOverViewData GeneratePopOverData() {
        var options = new List<PopOverOptionData>();
        for (var index = 0; index < data.options.Count; index++) {
            var option = data.options[index];
            var visualName = string.Format(data.valueTranslationFormat, option.ToString());
            
            var state = false;
            foreach (var selectedOption in data.values) {
                // Compared by name string, so equal values boxed separately still match.
                if (option.ToString() == selectedOption.ToString()) {
                    state = true;
                    break;
                }
            }
            
            options.Add(new PopOverOptionData {
                name = visualName.ToLower(),
                value = index,
                state = state
            });
        }

        return new PopOverViewData {
            isMultiSelectable = true,
            titleKey = data.titleKey,
            options = options,
            isLocked = data.isLocked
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
        var enums = new List<Enum>(newValues.Count);
        for (int valueIndex = 0; valueIndex < newValues.Count; valueIndex++) {
            for (int optionIndex = 0; optionIndex < data.options.Count; optionIndex++) {
                // An index is kept only if it names an option, so out-of-range values such as -1
                // are dropped; the result follows the returned order.
                if (newValues[valueIndex] == optionIndex) {
                    enums.Add(data.options[optionIndex]);
                }
            }
        }
        data.values = enums;
        Refresh();
    }

}
