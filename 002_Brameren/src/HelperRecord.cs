/*
 * Parses one helper row the same way as a hazard row, plus an integer size and an ObjectShape
 * parsed from text. Spawn timer and lifetime ranges are split on the dash, extra values become a
 * trimmed string array, and the availability text becomes a flag.
 */
using System;
using UnityEngine;
using ParseExtensions;
using IdentifierExtensions;

public class HelperRecord : DataSheetRecord<HelperRecordRaw, HelperIdentifier>
{
    public ActionResultsIdentifier relationShipIdentifier;
    public int size;
    public ObjectShape shape;
    public int spawnWeight;
    public int minSpawnTimer;
    public int maxSpawnTimer;
    public int minLifetime;
    public int maxLifetime;
    public int maxAlive;
    public MapAreaType spawnLocation;
    public string[] extraData;
    public bool available;

    public HelperRecord(HelperRecordRaw recordRaw) : base(recordRaw)
    {
    }

    public override void ParseDataRaw(HelperRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        relationShipIdentifier = recordRaw.relationshipidentifier.ParseIdentifierEnum<ActionResultsIdentifier>();
        size = recordRaw.size;
        shape = recordRaw.shape.ParseIdentifierEnum<ObjectShape>();
        var spawnTimerCollection = recordRaw.spawntimerrange.Split('-');
        spawnTimerCollection[0].TryParseInt(out minSpawnTimer);
        // "3-9" gives a spawn timer of 3 to 9, while a lone "6" makes both ends 6.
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
        
        // Null or empty extravalues gives an empty array, so extraData is never null once this
        // method completes. Entries are trimmed only of spaces, so "x ,y" gives "x" and "y".
        if (!string.IsNullOrEmpty(recordRaw.extravalues))
        {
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

        // The text is compared upper-cased, so "true" in any letter case counts. Any other text
        // leaves the helper out of GetHelperSelectionList.
        this.available = recordRaw.available.ToUpperInvariant() == "TRUE";
    }
}
