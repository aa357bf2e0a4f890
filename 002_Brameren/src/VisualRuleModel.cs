/*
 * Builds the rule summary shown for a match: for each visual rule record, a value is read from the
 * match rules record and wrapped with both rule identifiers. Each entry carries either a bool or
 * an int, and rules with neither set are dropped from the list. The title, tooltip and icon
 * helpers derive string keys from the lower-cased identifier name, returning an empty string for
 * identifiers with no record.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Exactly one of intValue and boolValue is set by the constructors; the default struct leaves both
/// null, which marks a rule to skip.
/// </summary>
public struct VisualRuleInstanceData
{
	public MatchRulesIdentifier matchRuleId;
	public VisualRuleIdentifier visualRuleId;
	public int ? intValue;
	public bool? boolValue;

	public VisualRuleInstanceData(MatchRulesIdentifier matchRuleId, VisualRuleIdentifier visualRuleId, bool value)
	{
		this.matchRuleId = matchRuleId;
		this.visualRuleId = visualRuleId;
		boolValue = value;
		intValue = null;
	}

	public VisualRuleInstanceData(MatchRulesIdentifier matchRuleId, VisualRuleIdentifier visualRuleId, int value)
	{
		this.matchRuleId = matchRuleId;
		this.visualRuleId = visualRuleId;
		intValue = value;
		boolValue = null;
	}
}

public class VisualRuleModel : DataSheetModel<VisualRuleRecord, VisualRuleRecordRaw, VisualRuleIdentifier>
{
	#region DataSheets

	public override VisualRuleRecord CreateDataSheetRecordInstance(VisualRuleRecordRaw recordRaw)
	{
		return new VisualRuleRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.VisualRule;
	}

	protected override int IdentifierToInt(VisualRuleIdentifier identifier)
	{
		return (int)identifier;
	}
	#endregion

	/// <summary>
	/// Order follows the enumeration of dataSheetRecords.Values, and the capacity is the full
	/// record count even when some rules are skipped.
	/// </summary>
	public List<VisualRuleInstanceData> GenerateVisualRulesForMatch(MatchRulesIdentifier rulesIdentifier)
	{
		List<VisualRuleInstanceData> newList = new List<VisualRuleInstanceData>(dataSheetRecords.Count);

		foreach (VisualRuleRecord visualRuleRecord in dataSheetRecords.Values)
		{
			VisualRuleInstanceData generatedRule = GenerateVisualRule(visualRuleRecord.identifier, rulesIdentifier);
			if (generatedRule.boolValue == null && generatedRule.intValue == null)
				continue;

			newList.Add(generatedRule);
		}

		return newList;
	}

	private VisualRuleInstanceData GenerateVisualRule(VisualRuleIdentifier visualIdentifier, MatchRulesIdentifier rulesIdentifier)
	{
		// Fetched again for every rule, so building a whole match list reads the same record once
		// per visual rule.
		MatchRulesRecord matchRulesRecord = DataManager.MatchRulesModel.GetRecord(rulesIdentifier);

		switch (visualIdentifier)
		{
			case VisualRuleIdentifier.WinCondition:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.goal);
			case VisualRuleIdentifier.PlayerCount:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.players);
			case VisualRuleIdentifier.TurnTimer:
				// Timers are rounded to whole seconds, so 29.6 becomes 30.
				int timerSeconds1 = Mathf.RoundToInt(matchRulesRecord.timer);
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, timerSeconds1);
			case VisualRuleIdentifier.TiebreakerTimer:
				int timerSeconds2 = Mathf.RoundToInt(matchRulesRecord.tieBreakerTimer);
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, timerSeconds2);
			case VisualRuleIdentifier.SuddenDeathTimer:
				// With sudden death disabled, its timer is omitted entirely instead of being shown
				// as a number.
				if (!matchRulesRecord.allowSuddenDeath)
					return new VisualRuleInstanceData();
				int timerSeconds3 = Mathf.RoundToInt(matchRulesRecord.suddenDeathTimer);
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, timerSeconds3);

			case VisualRuleIdentifier.UseHelpers:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.allowHelpers);
			case VisualRuleIdentifier.UseHazards:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.allowHazards);
			case VisualRuleIdentifier.UseObstacles:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.allowObstacles);
			case VisualRuleIdentifier.UseSuddenDeath:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.allowSuddenDeath);
			case VisualRuleIdentifier.GhostsState:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.allowGhosts);
			case VisualRuleIdentifier.UseSkillsActive:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.allowSkillsActive);
			case VisualRuleIdentifier.UseSkillsPassive:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.allowSkillsPassive);
			case VisualRuleIdentifier.UsePlayerGear:
				return new VisualRuleInstanceData(rulesIdentifier, visualIdentifier, matchRulesRecord.usePlayerGear);

			// Identifiers without a case log a warning and yield an empty entry that the caller
			// drops.
			default:
				Debug.LogWarning("Unhandled rule record!");
				return new VisualRuleInstanceData();
		}
	}

	/// <summary>
	/// Example: TurnTimer gives rule_turntimer; the record is only checked for existence.
	/// </summary>
	public string GetIconFileName(VisualRuleIdentifier identifier)
	{
		VisualRuleRecord record = GetDataSheetRecord(identifier);
		if (record == null)
			return string.Empty;

		string identifierAsName = identifier.ToString().ToLowerInvariant();
		return string.Format("rule_{0}", identifierAsName);
	}

	/// <summary>
	/// Example: TurnTimer gives visual_rule_turntimer_title.
	/// </summary>
	public string GetTitle(VisualRuleIdentifier identifier)
	{
		VisualRuleRecord record = GetDataSheetRecord(identifier);
		if (record == null)
			return string.Empty;

		string identifierAsName = identifier.ToString().ToLowerInvariant();
		return string.Format("visual_rule_{0}_title", identifierAsName);
	}

	/// <summary>
	/// Built the same way as the title key, with a _tooltip suffix.
	/// </summary>
	public string GetTooltip(VisualRuleIdentifier identifier)
	{
		VisualRuleRecord record = GetDataSheetRecord(identifier);
		if (record == null)
			return string.Empty;

		string identifierAsName = identifier.ToString().ToLowerInvariant();
		return string.Format("visual_rule_{0}_tooltip", identifierAsName);
	}
}
