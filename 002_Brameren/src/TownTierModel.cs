/*
 * Query layer over the TownTier sheet records. The base model loads the records and looks them up
 * by identifier, while these methods either read one field of a record or search all records. The
 * gear and class searches go through the records in order and return the first tier whose unlock
 * list contains the value. When no tier matches, they return TheBadlands.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Designed to hold a template of data loaded from the Datasheet and query that data much easier.
/// </summary>
public class TownTierModel : DataSheetModel<TownTierRecord, TownTierRecordRaw, TownTierIdentifier>
{
	public TownTierModel() { }

    public override TownTierRecord CreateDataSheetRecordInstance(TownTierRecordRaw recordRaw)
    {
        return new TownTierRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.TownTier;
    }

	public MatchRulesIdentifier GetMatchRules(TownTierIdentifier identifier)
	{
		TownTierRecord townTierRecord = GetDataSheetRecord(identifier);
		return townTierRecord.matchRules;
	}

	public MatchAnteIdentifier GetMatchAnteForId(TownTierIdentifier identifier)
	{
		TownTierRecord townTierRecord = GetDataSheetRecord(identifier);
		return townTierRecord.matchAnte;
	}

	public PlayerClassIdentifier[] GetClassUnlocks(TownTierIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).classUnlocks;
	}

	public GearIdentifier[] GetGearUnlocks(TownTierIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).gearUnlocks;
	}

	public List<TownTierIdentifier> GetRecordsByCategory(TownTierCategory category)
	{
		List<TownTierIdentifier> townTierIdentifiers = new List<TownTierIdentifier>();
		for(int i = 0; i < dataSheetRecords.Count; i++)
		{
			townTierIdentifiers.Add(dataSheetRecords[i].identifier);
		}
		return townTierIdentifiers;
	}

	public TownTierRecord GetRecord(TownTierIdentifier identifier)
	{
		return GetDataSheetRecord(identifier);
	}

	public TownTierIdentifier GetTownTierByGearUnlock(GearIdentifier gearIdentifier)
	{
		foreach (TownTierRecord townTierRecord in dataSheetRecords)
		{
			// Tiers without a gear unlock list are skipped instead of being searched.
			if(townTierRecord.gearUnlocks == null)
			{
				continue;
			}
			foreach (GearIdentifier currGearIdentifier in townTierRecord.gearUnlocks)
			{
				if (gearIdentifier == currGearIdentifier)
				{
					return townTierRecord.identifier;
				}
			}
		}
		// When no tier unlocks the gear, TheBadlands is returned, so a caller cannot tell
		// "unlocked in TheBadlands" apart from "not found".
		return TownTierIdentifier.TheBadlands;
	}

    public TownTierIdentifier GetTownTierByClassUnlock(PlayerClassIdentifier classIdentifier)
    {
        foreach (TownTierRecord townTierRecord in dataSheetRecords)
        {
            if (townTierRecord.classUnlocks == null)
            {
                continue;
            }
            foreach (PlayerClassIdentifier currClassIdentifier in townTierRecord.classUnlocks)
            {
                if (classIdentifier == currClassIdentifier)
                {
                    return townTierRecord.identifier;
                }
            }
        }
        // Uses the same TheBadlands fallback as the gear search.
        return TownTierIdentifier.TheBadlands;
    }

    public MapIdentifier GetMapBackgroundIdentifier(TownTierIdentifier identifier)
	{
		TownTierRecord townTierRecord = GetRecord(identifier);
		// A missing record falls back to the TheBadlands map.
		if(townTierRecord == null) { return MapIdentifier.TheBadlands; }
		return townTierRecord.mapBackgroundIdentifier;
	}
}
