/*
 * Save data for the wild animals sudden death. Loading rebuilds that type from map data and this
 * record.
 */
using UnityEngine;

public class WildAnimalsSuddenDeathSaveData : SuddenDeathSaveData
{
    public WildAnimalsSuddenDeathSaveData(WildAnimalsSuddenDeath suddenDeath) : base(suddenDeath)
    {

    }
    public override BaseSuddenDeath LoadSuddenDeath(MapData mapData)
    {
        return new WildAnimalsSuddenDeath(mapData, this);
    }
}
