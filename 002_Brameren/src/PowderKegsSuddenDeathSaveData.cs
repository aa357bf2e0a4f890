/*
 * Save data for powder kegs sudden death; it adds no fields and rebuilds the live mode on load.
 */
using UnityEngine;

public class PowderKegsSuddenDeathSaveData : SuddenDeathSaveData
{
    public PowderKegsSuddenDeathSaveData( PowderKegsSuddenDeath suddenDeath ) : base( suddenDeath )
    {
    }

    public override BaseSuddenDeath LoadSuddenDeath( MapData mapData )
    {
        return new PowderKegsSuddenDeath( mapData, this );
    }
}
