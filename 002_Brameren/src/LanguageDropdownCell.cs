/*
 * Language row that shows the current language name and, on press, opens a single-choice pop-over
 * listing every language from the localization singleton. Each option's value is its index in that
 * list, and the selection callback maps the chosen index back through the same list before asking
 * the meta game to switch language. An overlay counter is raised before the switch and lowered in
 * its completion callback, which also redraws the row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LanguageDropdownCell : SettingCell<LanguageSettingDropDownCellData> {

    [SerializeField] private Text valueText;

    protected override void Refresh() {
        var currentLanguageName = SingleSceneSingleton<TSLocalization>.Instance.CurrentLanguage.name;
        GUIUtil.SetText(valueText, currentLanguageName);
    }
    
    private PopOverViewData GeneratePopOverData() {
        var currentLanguageName = SingleSceneSingleton<TSLocalization>.Instance.CurrentLanguage.name;
        var allLanguages = SingleSceneSingleton<TSLocalization>.Instance.AllLanguagesNames;
        
        var options = new List<PopOverOptionData>(allLanguages.Count);
        // Options follow list order, so value N maps back to AllLanguagesNames[N]; the state flag
        // marks the entry whose name equals the current language's.
        for (var index = 0; index < allLanguages.Count; index++) {
            options.Add(new PopOverOptionData {
                name = allLanguages[index].name, 
                value = index,
                state = (allLanguages[index].name == currentLanguageName)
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
        // An empty selection leaves the language unchanged.
        if (newValues.Count == 0) {
            return;
        }

        var newSelection = newValues[0];
        if (newSelection == -1) {
            // This happens when you have previously selected language first
            // time and then you go back to the list instead of choosing one
            return;
        }

        var languages = SingleSceneSingleton<TSLocalization>.Instance.AllLanguagesNames;
        var newLang = languages[(int) newSelection];
        // Paired with Desc in the TrySetLanguage completion callback below.
        MasterOverlay.Inc();
        SingleSceneSingleton<MetaGame>.Instance.TrySetLanguage(newLang.languageString, delegate {
            MasterOverlay.Desc();
            Refresh();
        });
    }
}
