/*
 * Single-select row data: the enum options, the chosen value, and a format string that turns an
 * enum name into a translation key.
 */
using System;
using System.Collections.Generic;


public class SingleDropDownSettingCellData : BaseSettingCellData {
    public string valueTranslationFormat;
    public Enum value;
    public List<Enum> options;

    public SingleDropDownSettingCellData(string titleKey, string valueTranslationFormat, List<Enum> options, Enum value, bool isLocked = false) : 
        base(titleKey, isLocked) {
        this.valueTranslationFormat = valueTranslationFormat;
        this.options = options;
        this.value = value;
    }

}
