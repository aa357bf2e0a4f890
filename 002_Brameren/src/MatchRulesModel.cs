using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps the match rules sheet and builds the MatchRules a match is played with. Lookups throw on
/// an unknown identifier.
/// </summary>
public class MatchRulesModel : DataSheetModel<MatchRulesRecord, MatchRulesRecordRaw, MatchRulesIdentifier>
{
	/// <summary>
	/// Set by the OfflineGameStartMap command: while set, every match is played on this map. It
	/// stays set until changed.
	/// </summary>
	public static MapIdentifier? forcedMapIdentifier;

	public override MatchRulesRecord CreateDataSheetRecordInstance(MatchRulesRecordRaw recordRaw)
	{
		return new MatchRulesRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.MatchRules;
	}

	protected override int IdentifierToInt(MatchRulesIdentifier identifier)
	{
		return (short)identifier;
	}

	public MatchRulesRecord GetRecord(MatchRulesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier);
	}

	/// <summary>
	/// A new MatchRules with its own copies of the lists; timers are rounded to whole seconds.
	/// With a forced map, the map filter holds only that map.
	/// </summary>
	public MatchRules CreateMatchRulesFromId(MatchRulesIdentifier identifier)
	{
		MatchRulesRecord record = GetDataSheetRecord(identifier);
		return new MatchRules
		{
			mode = record.mode,
			goal = (byte)record.goal,
			timer = Mathf.RoundToInt(record.timer),
			tieBreakerTimer = Mathf.RoundToInt(record.tieBreakerTimer),
			suddenDeathTimer = Mathf.RoundToInt(record.suddenDeathTimer),
			players = record.players,
			mapFilters = forcedMapIdentifier.HasValue ? new[] { forcedMapIdentifier.Value } : (MapIdentifier[])record.mapFilters.Clone(),
			classLimitation = record.classLimitation,
			classLimitationValues = (PlayerClassIdentifier[])record.classLimitationValues.Clone(),
			allowHelpers = record.allowHelpers,
			helperValues = (HelperIdentifier[])record.helperValues.Clone(),
			allowHazards = record.allowHazards,
			hazardValues = (HazardIdentifier[])record.hazardValues.Clone(),
			allowObstacles = record.allowObstacles,
			obstacleValues = (ObstaclesIdentifier[])record.obstacleValues.Clone(),
			allowSuddenDeath = record.allowSuddenDeath,
			allowGhosts = record.allowGhosts,
			allowSkillsActive = record.allowSkillsActive,
			allowSkillsPassive = record.allowSkillsPassive,
			usePlayerGear = record.usePlayerGear,
			spawnCollectionsUsed = (int[])record.spawnCollectionsUsed.Clone()
		};
	}

	public int GetGoal(MatchRulesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).goal;
	}

	/// <summary>
	/// The forced map if one is set, else a random map of the rules' map filter.
	/// </summary>
	public MapIdentifier GetRandomMap(MatchRulesIdentifier identifier)
	{
		if (forcedMapIdentifier.HasValue)
		{
			return forcedMapIdentifier.Value;
		}
		MapIdentifier[] maps = GetDataSheetRecord(identifier).mapFilters;
		return maps[UnityEngine.Random.Range(0, maps.Length)];
	}

	/// <summary>
	/// None allows every class of the player class sheet; OnlySelection only the listed classes;
	/// NotSelection every class but the listed ones.
	/// </summary>
	public PlayerClassIdentifier[] GetAllowedClasses(MatchRulesIdentifier identifier)
	{
		MatchRulesRecord record = GetDataSheetRecord(identifier);
		switch (record.classLimitation)
		{
			case ClassLimitation.OnlySelection:
				return (PlayerClassIdentifier[])record.classLimitationValues.Clone();
			case ClassLimitation.NotSelection:
				List<PlayerClassIdentifier> classes = DataManager.PlayerClassModel.GetClassList();
				classes.RemoveAll(c => Array.IndexOf(record.classLimitationValues, c) >= 0);
				return classes.ToArray();
			default:
				return DataManager.PlayerClassModel.GetClassList().ToArray();
		}
	}
}
