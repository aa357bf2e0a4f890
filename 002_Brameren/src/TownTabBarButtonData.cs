/*
 * Tab data for the town tab bar, with no added fields.
 */
using UnityEngine;


public class TownTabBarButtonData : TabBarButtonData
{
    public TownTabBarButtonData(int id, string textKey) : base(id, textKey)
    {

    }
}
