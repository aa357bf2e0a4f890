/*
 * Save record for the Bowie knife; loading constructs a BowieKnifeGear from this record.
 */
using UnityEngine;

public class BowieKnifeGearSaveData : ActiveGearSaveData
{
    public BowieKnifeGearSaveData(BowieKnifeGear gear) : base(gear)
    {
    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new BowieKnifeGear(mapData, this);
    }
}
