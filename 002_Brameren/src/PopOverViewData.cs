/*
 * Holds what a pop-over needs to build its list: a localized title key, the options, and the
 * multi-select and locked flags, with each option carrying a name, a value and an on/off state.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopOverViewData
{
    public string titleKey;
    public bool isMultiSelectable;
    public List<PopOverOptionData> options;
    public bool isLocked;
}

public struct PopOverOptionData
{
    public string name;
    public long value;
    public bool state;

    public PopOverOptionData(string name, long value, bool state)
    {
        this.name = name;
        this.value = value;
        this.state = state;
    }
}
