/*
 * Immutable id and localization key for one tab bar button.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TabBarButtonData
{
    public readonly int ID;
    public readonly string textKey;


    public TabBarButtonData(int id, string textKey)
    {
        this.ID = id;
        this.textKey = textKey;
    }
}
