/*
 * Snapshots a dust storm sudden death into serializable fields: its direction, the storm's current
 * tiles as location strings, and a queue holding a copy of each object-id list. LoadSuddenDeath
 * turns the snapshot back into a live DustStormSuddenDeath for a given map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DustStormSuddenDeathSaveData : SuddenDeathSaveData
{
    public TileDirection stormDirection;
    public string[] currentStormTileIDs;
    public Queue<List<int>> allStormObjectIDs;

    public DustStormSuddenDeathSaveData( DustStormSuddenDeath dustStorm ) : base( dustStorm )
    {
        this.stormDirection = dustStorm.stormDirection;

        // save tiles in boardmanager as array of the custom ids of the tiles
        this.currentStormTileIDs = new string[ dustStorm.currentStormLocations.Count ];
        // count advances once per enumerated tile, so each array slot receives exactly one tile's
        // location string in enumeration order.
        int count = 0 ;
        foreach ( Tile tile in dustStorm.currentStormLocations )
        {
            this.currentStormTileIDs[ count++ ] = tile.TileLocationToString();
        }

        this.allStormObjectIDs = new Queue<List<int>>( dustStorm.allStormObjectIDs.Count );

        foreach ( List<int> stormObjIDs in dustStorm.allStormObjectIDs )
        {   
            // make copies since editing over in bm what is stored
            this.allStormObjectIDs.Enqueue(new List<int>(stormObjIDs));
        }
    }

    public override BaseSuddenDeath LoadSuddenDeath( MapData mapData )
    {
        return new DustStormSuddenDeath( mapData, this );
    }
}
