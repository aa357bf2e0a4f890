/*
 * Multi-select row data: all enum options, the currently chosen subset, and a format string
 * turning one enum name into a translation key.
 */
using System;
using System.Collections.Generic;


public class MultiDropDownSettingCellData : BaseSettingCellData {
    public string valueTranslationFormat;
    public string name;
    public List<Enum> options;
    public List<Enum> values;

    public MultiDropDownSettingCellData(string titleKey, string valueTranslationFormat, List<Enum> options, List<Enum> values, bool isLocked = false) : 
        base(titleKey, isLocked) {
        this.valueTranslationFormat = valueTranslationFormat;
        this.options = options;
        this.values = values;
    }

}
