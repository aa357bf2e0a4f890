/*
 * Parses one map setting row into several parts: a spawn timer range, two lists of float spawn
 * chances, and the obstacle, helper and hazard identifiers the map may spawn. It also reads
 * per-identifier variation strings and the sudden death scenario with its start timer and kill
 * amount. Variations are read after the identifier lists, because each one is filed under the
 * identifier whose text it begins with. The variation dictionaries stay private and are handed out
 * as copies through the properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParseExtensions;
using IdentifierExtensions;

public class MapSettingRecord : DataSheetRecord<MapSettingRecordRaw, MapSettingIdentifier>
{
    //spawn timings
    public int minSpawnTimer;
    public int maxSpawnTimer;

    public float[] initialSpawnChances;
    public float[] spawnChances;
    public ObstaclesIdentifier[] obstacleRecords;
    public HelperIdentifier[] helperRecords;
    public HazardIdentifier[] hazardRecords;

    /// <summary>
    /// Keyed by identifier, with each list holding the variation strings that begin with that
    /// identifier's text. Identifiers that have no variations are absent.
    /// </summary>
    private Dictionary<ObstaclesIdentifier, List<string>> obstacleVariations;
    private Dictionary<HelperIdentifier, List<string>> helperVariations;
    private Dictionary<HazardIdentifier, List<string>> hazardVariations;

    public SuddenDeathIdentifier suddenDeathIdentifier;
    public short startKillAmount;

    public short startTimer;

    public MapSettingRecord(MapSettingRecordRaw recordRaw) : base(recordRaw)
    {
    }

    /// <summary>
    /// Each call returns a new dictionary with the same keys. The lists inside are still the
    /// record's own, so editing one changes the record.
    /// </summary>
    public Dictionary<ObstaclesIdentifier, List<string>> ObstacleVariations
    {
        get
        {
            return new Dictionary<ObstaclesIdentifier, List<string>>(obstacleVariations);
        }
    }

    public Dictionary<HelperIdentifier, List<string>> HelperVariations
    {
        get
        {
            return new Dictionary<HelperIdentifier, List<string>>(helperVariations);
        }
    }

    public Dictionary<HazardIdentifier, List<string>> HazardVariations
    {
        get
        {
            return new Dictionary<HazardIdentifier, List<string>>(hazardVariations);
        }
    }

    public override void ParseDataRaw(MapSettingRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);
        // A single value such as "5" has no dash and is used as both the minimum and the
        // maximum.
        string[] spawnTimerCollection = recordRaw.spawntimerrange.Split('-');
        spawnTimerCollection[0].TryParseInt(out minSpawnTimer);
        // The last part gives the maximum: "4-10" gives 4 and 10, and "1-2-3" gives 1 and 3 with
        // the middle part ignored.
        spawnTimerCollection[spawnTimerCollection.Length - 1].TryParseInt(out maxSpawnTimer);

        //obstacle spawn chance
        string initialSpawnChancesString = recordRaw.initialspawnchances.Trim(' ');
        // The text is trimmed of spaces first, so a blank cell gives an empty array instead of a
        // single unparsed entry.
        if (!initialSpawnChancesString.Equals(string.Empty))
        {
            string[] initialSpawnChancesCollection = initialSpawnChancesString.Split(',');
            initialSpawnChances = new float[initialSpawnChancesCollection.Length];
            for (int index = 0; index < initialSpawnChancesCollection.Length; index++)
            {
                // Each entry is parsed straight into its array slot, so "0.5,0.25" gives [0.5,
                // 0.25].
                initialSpawnChancesCollection[index].TryParseFloat(out initialSpawnChances[index]);
            }
        }
        else
        {
            this.initialSpawnChances = new float[0];
        }

        string spawnChancesString = recordRaw.spawnchances.Trim(' ');
        // This works like the initial chances but tests with IsNullOrEmpty. A trimmed string is
        // never null, so both checks behave the same.
        if (!string.IsNullOrEmpty(spawnChancesString))
        {
            string[] spawnChancesCollection = spawnChancesString.Split(',');
            spawnChances = new float[spawnChancesCollection.Length];
            for (int index = 0; index < spawnChancesCollection.Length; index++)
            {
                spawnChancesCollection[index].TryParseFloat(out spawnChances[index]);
            }
        }
        else
        {
            this.spawnChances = new float[0];
        }

        //obstacles
        recordRaw.obstacles.TryParseStringToIdentifierCollection(out obstacleRecords);
        recordRaw.helpers.TryParseStringToIdentifierCollection(out helperRecords);
        recordRaw.hazards.TryParseStringToIdentifierCollection(out hazardRecords);

        //obstacle variations
        obstacleVariations = new Dictionary<ObstaclesIdentifier, List<string>>();
        string variationCollectionString = recordRaw.obstaclevariations.Trim(' ');
        if (!string.IsNullOrEmpty(variationCollectionString))
        {
            // Entries are compared untrimmed, so a variation only matches if no space follows its
            // comma.
            string[] variationCollection = variationCollectionString.Split(',');
            foreach (ObstaclesIdentifier identifier in obstacleRecords)
            {
                string identifierString = identifier.GetIdentifier();
                List<string> variationsForIdentifier = new List<string>();
                foreach (string variationString in variationCollection)
                {
                    // Matching is by prefix, so a variation can be filed under more than one
                    // identifier if one identifier's text begins another's. A variation that
                    // matches no listed identifier is dropped.
                    if(variationString.StartsWith(identifierString))
                    {
                        variationsForIdentifier.Add(variationString);
                    }
                }

                // Identifiers with no matching variation get no entry. Readers of the copied
                // dictionary should use TryGetValue or ContainsKey rather than the indexer, which
                // throws on a missing key.
                if(variationsForIdentifier.Count > 0)
                {
                    obstacleVariations.Add(identifier, variationsForIdentifier);
                }
            }
        }
        
        // Hazard and helper variations repeat the obstacle pass against their own identifier lists
        // and columns. An empty column leaves the dictionary empty but never null.
        hazardVariations = new Dictionary<HazardIdentifier, List<string>>();
        variationCollectionString = recordRaw.hazardvariations.Trim(' ');
        if (!string.IsNullOrEmpty(variationCollectionString))
        {
            string[] variationCollection = variationCollectionString.Split(',');
            foreach (HazardIdentifier identifier in hazardRecords)
            {
                string identifierString = identifier.GetIdentifier();
                List<string> variationsForIdentifier = new List<string>();
                foreach (string variationString in variationCollection)
                {
                    if(variationString.StartsWith(identifierString))
                    {
                        variationsForIdentifier.Add(variationString);
                    }
                }

                if(variationsForIdentifier.Count > 0)
                {
                    hazardVariations.Add(identifier, variationsForIdentifier);
                }
            }
        }

        helperVariations = new Dictionary<HelperIdentifier, List<string>>();
        variationCollectionString = recordRaw.helpervariations.Trim(' ');
        if (!string.IsNullOrEmpty(variationCollectionString))
        {
            string[] variationCollection = variationCollectionString.Split(',');
            foreach (HelperIdentifier identifier in helperRecords)
            {
                string identifierString = identifier.GetIdentifier();
                List<string> variationsForIdentifier = new List<string>();
                foreach (string variationString in variationCollection)
                {
                    if(variationString.StartsWith(identifierString))
                    {
                        variationsForIdentifier.Add(variationString);
                    }
                }

                if(variationsForIdentifier.Count > 0)
                {
                    helperVariations.Add(identifier, variationsForIdentifier);
                }
            }
        }


        // Copied unchanged as 16-bit values, matching the Int16 raw columns.
        startTimer = recordRaw.suddendeathstarttimer;
        startKillAmount = recordRaw.suddendeathkillamount;
        suddenDeathIdentifier = recordRaw.suddendeathscenario.ParseIdentifierEnum<SuddenDeathIdentifier>();
    }
}
