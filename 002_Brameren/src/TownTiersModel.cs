/*
 * Serves town tier rows: per-tier match rules, ante, unlocks and map background, plus reverse
 * lookups. GetTownTierByGearUnlock and GetTownTierByClassUnlock scan every tier and return the
 * first whose unlock array holds the item, or the default identifier. GetMapBackgroundIdentifier
 * falls back to TheBadlands when no row exists.
 */
using System.Collections.Generic;

public class TownTiersModel : DataSheetModel<TownTiersRecord, TownTiersRecordRaw, TownTiersIdentifier>
{
    public TownTiersModel() { }

    public override TownTiersRecord CreateDataSheetRecordInstance(TownTiersRecordRaw recordRaw)
    {
        return new TownTiersRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.TownTiers;
    }

    protected override int IdentifierToInt(TownTiersIdentifier identifier)
    {
        return (short)identifier;
    }

    public MatchRulesIdentifier GetMatchRules(TownTiersIdentifier identifier)
    {
        TownTiersRecord record = GetDataSheetRecord(identifier);
        return record.matchRules;
    }

    public MatchAnteIdentifier GetMatchAnteForId(TownTiersIdentifier identifier)
    {
        TownTiersRecord record = GetDataSheetRecord(identifier);
        return record.matchAnte;
    }

    public PlayerClassIdentifier[] GetClassUnlocks(TownTiersIdentifier identifier)
    {
        return GetDataSheetRecord(identifier).classUnlocks;
    }

    public GearIdentifier[] GetGearUnlocks(TownTiersIdentifier identifier)
    {
        return GetDataSheetRecord(identifier).gearUnlocks;
    }

    /// <summary>
    /// Returns identifiers, not records, for every stored tier of that category, in dictionary
    /// enumeration order.
    /// </summary>
    public List<TownTiersIdentifier> GetRecordsByCategory(TownTierCategory category)
    {
        var records = new List<TownTiersIdentifier>();

        foreach (var record in dataSheetRecords.Values)
        {
            if (record.category == category)
            {
                records.Add(record.identifier);
            }        
        }

        return records;
    }

    public TownTiersRecord GetRecord(TownTiersIdentifier identifier)
    {
        return GetDataSheetRecord(identifier);
    }

    /// <summary>
    /// Tiers with no parsed gear array are skipped. When a gear appears in several tiers, whichever
    /// is enumerated first is returned.
    /// </summary>
    public TownTiersIdentifier GetTownTierByGearUnlock(GearIdentifier gearIdentifier)
    {
        foreach (var townTiersRecord in dataSheetRecords.Values)
        {
            if (townTiersRecord.gearUnlocks == null)
                continue;
            
            foreach (var gearUnlock in townTiersRecord.gearUnlocks)
            {
                if (gearIdentifier == gearUnlock)
                {
                    return townTiersRecord.identifier;
                }      
            }
        }

        return default(TownTiersIdentifier);
    }

    public TownTiersIdentifier GetTownTierByClassUnlock(PlayerClassIdentifier classIdentifier)
    {
        foreach (var townTiersRecord in dataSheetRecords.Values)
        {
            if (townTiersRecord.classUnlocks == null)
                continue;

            foreach (var classUnlock in townTiersRecord.classUnlocks)
            {
                if (classIdentifier == classUnlock)
                {
                    return townTiersRecord.identifier;
                }
            }

            
        }
        return default(TownTiersIdentifier);
    }

    /// <summary>
    /// The fallback applies only when the row is missing; a row whose map column failed to parse
    /// keeps whatever the parse wrote.
    /// </summary>
    public MapIdentifier GetMapBackgroundIdentifier(TownTiersIdentifier identifier)
    {
        TownTiersRecord record = GetRecord(identifier);
        if(record == null)
        {
            return MapIdentifier.TheBadlands;
        }
        return record.mapBackgroundIdentifier;
    }
}
