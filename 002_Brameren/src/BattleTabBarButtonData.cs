/*
 * Battle tab data passes only an ID to its base, with null as the second argument.
 */
using UnityEngine;

public class BattleTabBarButtonData : TabBarButtonData
{
    public BattleTabBarButtonData(int id) : base(id, null) 
    { 
    }
}
