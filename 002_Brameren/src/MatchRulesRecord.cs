/*
 * Converts one match rules row from its raw cells into typed values. DataSheetModel fills
 * MatchRulesRecordRaw by column name, then builds this record from it; enum cells go through
 * ParseIdentifierEnum, identifier lists through TryParseStringToIdentifierCollection, and spawn
 * collections are split into integers here.
 */
using System;
using IdentifierExtensions;
using ParseExtensions;

/// <summary>
/// Parsed match rules row. Lists (maps, classes, helpers, hazards, obstacles, spawn collections)
/// are comma separated in one cell; an empty cell gives an empty list. Timers are in seconds.
/// </summary>
public class MatchRulesRecord : DataSheetRecord<MatchRulesRecordRaw, MatchRulesIdentifier>
{
	public PlayModeType mode;
	public int goal;
	public float timer;
	public float tieBreakerTimer;
	public float suddenDeathTimer;
	public int players;
	public MapIdentifier[] mapFilters;
	public ClassLimitation classLimitation;
	public PlayerClassIdentifier[] classLimitationValues;
	public bool allowHelpers;
	public HelperIdentifier[] helperValues;
	public bool allowHazards;
	public HazardIdentifier[] hazardValues;
	public bool allowObstacles;
	public ObstaclesIdentifier[] obstacleValues;
	public bool allowSuddenDeath;
	public bool allowGhosts;
	public bool allowSkillsActive;
	public bool allowSkillsPassive;
	public bool usePlayerGear;
	public int[] spawnCollectionsUsed;

	public MatchRulesRecord(MatchRulesRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(MatchRulesRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);

		mode = recordRaw.mode.ParseIdentifierEnum<PlayModeType>();
		// MatchRulesModel casts the goal to a byte, so only 0 to 255 pass through unchanged; a
		// goal of 300 would arrive as 44.
		goal = recordRaw.goal;
		// Timers stay float here and are rounded by Mathf.RoundToInt when the match rules are
		// built, so 2.5 becomes 2 and 3.5 becomes 4.
		timer = recordRaw.timer;
		tieBreakerTimer = recordRaw.tiebreakertimer;
		suddenDeathTimer = recordRaw.suddendeathtimer;
		players = recordRaw.players;
		recordRaw.mapfilters.TryParseStringToIdentifierCollection(out mapFilters);
		classLimitation = recordRaw.classlimitation.ParseIdentifierEnum<ClassLimitation>();
		recordRaw.classlimitationvalues.TryParseStringToIdentifierCollection(out classLimitationValues);
		allowHelpers = recordRaw.allowhelpers;
		recordRaw.helpervalues.TryParseStringToIdentifierCollection(out helperValues);
		allowHazards = recordRaw.allowhazards;
		recordRaw.hazardvalues.TryParseStringToIdentifierCollection(out hazardValues);
		allowObstacles = recordRaw.allowobstacles;
		recordRaw.obstaclevalues.TryParseStringToIdentifierCollection(out obstacleValues);
		allowSuddenDeath = recordRaw.allowsuddendeath;
		allowGhosts = recordRaw.allowghosts;
		allowSkillsActive = recordRaw.allowskillsactive;
		allowSkillsPassive = recordRaw.allowskillspassive;
		usePlayerGear = recordRaw.useplayergear;

		// Only spaces are removed before splitting, and empty entries are dropped, so " 2, 5,,7 "
		// gives 2, 5 and 7.
		string[] collections = recordRaw.spawncollectionsused.Replace(" ", string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		spawnCollectionsUsed = new int[collections.Length];
		for (int i = 0; i < collections.Length; i++)
		{
			// The array is sized before parsing, so its length always equals the number of
			// non-empty entries.
			collections[i].TryParseInt(out spawnCollectionsUsed[i]);
		}
	}
}

/// <summary>
/// SetRawValue finds these fields by exact, case-sensitive column name, so a field that differs
/// from its column header is never filled.
/// </summary>
[Serializable]
public class MatchRulesRecordRaw : DataSheetRecordRaw
{
	public string mode;
	public int goal;
	public float timer;
	public float tiebreakertimer;
	public float suddendeathtimer;
	public int players;
	public string mapfilters;
	public string classlimitation;
	public string classlimitationvalues;
	public bool allowhelpers;
	public string helpervalues;
	public bool allowhazards;
	public string hazardvalues;
	public bool allowobstacles;
	public string obstaclevalues;
	public bool allowsuddendeath;
	public bool allowghosts;
	public bool allowskillsactive;
	public bool allowskillspassive;
	public bool useplayergear;
	public string spawncollectionsused;
}
