/*
 * Holds one map setting row. Ranges, chance lists, identifier lists and variations are dash- or
 * comma-separated text that MapSettingRecord.ParseDataRaw splits. The two sudden death numbers are
 * 16-bit integers.
 */
using System;
using UnityEngine;

[Serializable]
public class MapSettingRecordRaw : DataSheetRecordRaw
{
    public string spawntimerrange;
    public string initialspawnchances;
    public string spawnchances;
    public string obstacles;
    public string obstaclevariations;
    public string hazards;
    public string hazardvariations;
    public string helpers;
    public string helpervariations;
    public string suddendeathscenario;
    public Int16 suddendeathstarttimer;
    public Int16 suddendeathkillamount;
}
