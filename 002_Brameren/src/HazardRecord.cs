/*
 * Parses one hazard row. ParseDataRaw runs after the base parsing and splits range columns written
 * as "min-max" on the dash into the spawn timer and lifetime bounds. It also turns extravalues
 * into a trimmed string array and the availability text into a flag.
 */
using System;
using UnityEngine;
using ParseExtensions;
using IdentifierExtensions;

public class HazardRecord : DataSheetRecord<HazardRecordRaw, HazardIdentifier>
{
    public ActionResultsIdentifier relationShipIdentifier;
    public int spawnWeight;
    public int minSpawnTimer;
    public int maxSpawnTimer;
    public int minLifetime;
    public int maxLifetime;
    public int maxAlive;
    public MapAreaType spawnLocation;
    public string[] extraData;
    public bool available;

    public HazardRecord(HazardRecordRaw recordRaw) : base(recordRaw)
    {
    }

    public override void ParseDataRaw(HazardRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        relationShipIdentifier = recordRaw.relationshipidentifier.ParseIdentifierEnum<ActionResultsIdentifier>();
        var spawnTimerCollection = recordRaw.spawntimerrange.Split('-');
        spawnTimerCollection[0].TryParseInt(out minSpawnTimer);
        // A single value such as "8" has no dash, so the maximum copies the minimum. "5-12" gives
        // 5 and 12, and any part after a second dash is ignored.
        if (spawnTimerCollection.Length > 1)
        {
            spawnTimerCollection[1].TryParseInt(out maxSpawnTimer);
        }
        else
        {
            this.maxSpawnTimer = minSpawnTimer;
        }

        var lifetimeCollection = recordRaw.lifetimerange.Split('-');
        lifetimeCollection[0].TryParseInt(out minLifetime);
        if (lifetimeCollection.Length > 1)
        {
            lifetimeCollection[1].TryParseInt(out maxLifetime);
        }
        else
        {
            this.maxLifetime = minLifetime;
        }

        this.spawnWeight = recordRaw.spawnweight;
        this.maxAlive = recordRaw.maxalive;
        this.spawnLocation = recordRaw.spawnlocation.ParseIdentifierEnum<MapAreaType>();
        
        if (!string.IsNullOrEmpty(recordRaw.extravalues))
        {
            // "a, b ,c" gives the three entries "a", "b" and "c", because only spaces are trimmed.
            // An empty or null column gives an empty array instead of null.
            var extraValuesCollection = recordRaw.extravalues.Split(',');
            extraData = new string[extraValuesCollection.Length];
            for (int index = 0; index < extraValuesCollection.Length; index++)
            {
                this.extraData[index] = extraValuesCollection[index].Trim(' ');
            }
        }
        else
        {
            this.extraData = new string[0];
        }

        // Upper-casing makes "true", "True" and "TRUE" all count as available.
        this.available = recordRaw.available.ToUpperInvariant() == "TRUE";
    }
}
