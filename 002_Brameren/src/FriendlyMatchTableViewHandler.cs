/*
 * Builds and drives a scrolling list of match-setting rows for custom matches, acting as the
 * EnhancedScroller delegate. ResetTableView fills dataSet either from the active lobby's rules
 * with the rows locked, or from a built-in default rule set, and then reloads the scroller. The
 * scroller then calls back into GetNumberOfCells, GetCellViewSize and GetCellView, which pick a
 * prefab for each row by the runtime type of its data. CreateMatchRulesFromCurrentSettings turns
 * the rows back into a MatchRules by reading them at fixed positions. Because of that, the row
 * order written by CreateCellDataForCustomRules and the read order in CreateMatchRulesFromDataSet
 * must stay in step.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using FENRIREX;
using UnityEngine;
using UnityEngine.Serialization;

public class FriendlyMatchTableViewHandler : MonoBehaviour, IEnhancedScrollerDelegate
{
	/// <summary>
	/// Dropdown choices for the goal row. The numeric value of the chosen member is stored directly
	/// as MatchRules.goal, so Kills3 becomes 3.
	/// </summary>
	public enum GoalOption : int
	{
		Kills1 = 1,
		Kills2 = 2,
		Kills3 = 3,
		Kills4 = 4,
		Kills5 = 5,
	}

	/// <summary>
	/// Only one player-count choice exists, and its value 4 is copied straight into
	/// MatchRules.players.
	/// </summary>
	public enum PlayerOption : int
	{
		Players4 = 4,
	}

	/// <summary>
	/// Choices in seconds shared by the turn timer row and the sudden-death timer row. The chosen
	/// value goes straight into MatchRules.timer or suddenDeathTimer as an int.
	/// </summary>
	public enum TurnTimerOption : int
	{
		Seconds5 = 5,
		Seconds10 = 10,
		Seconds15 = 15,
		Seconds20 = 20,
	}

	/// <summary>
	/// Row prefabs, one for each cell data type. GetCellView asks the scroller for views of these,
	/// and GetCellViewSize reads each prefab's RectTransform height as the row height.
	/// </summary>
	[SerializeField]
	private BannerCell bannerCellPrefab = null;
	[SerializeField]
	private CheckboxCell checkboxCellPrefab = null;
	[SerializeField]
	private SingleDropdownCell singleDropdownCellPrefab = null;
	[SerializeField]
	private MultiDropdownCell multiDropdownCellPrefab = null;

	[SerializeField]
	private EnhancedScroller scroller = null;

	/// <summary>
	/// Rows currently shown, in the fixed order built by CreateCellDataForCustomRules. It starts
	/// empty, so the scroller reports zero cells until ResetTableView has run.
	/// </summary>
	private List<BaseSettingCellData> dataSet = new List<BaseSettingCellData>();

	private void Awake()
	{
		// Set in Awake so the delegate is in place before the scroller first asks for cells.
		scroller.Delegate = this;
	}

	public void ResetTableView()
	{
		// Inside a lobby, the rows mirror the lobby's active start rules with the lock flag set.
		// Outside a lobby, they start from CreateDefaultCustomRules with the lock flag cleared.
		if (SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.IsInLobby) {
			MatchRules customRules = SingleSceneSingleton<NetworkPrivateLobbyManager>.Instance.GetActiveStartParams().MatchRules;
			dataSet = CreateCellDataForCustomRules(customRules, true);
		}
		else {
			MatchRules customRules = CreateDefaultCustomRules();
			dataSet = CreateCellDataForCustomRules(customRules);
		}
		// Replacing dataSet alone does not refresh the view. Reloading makes the scroller ask this
		// delegate again for the count, sizes and cells.
		scroller.ReloadData();
	}

	public MatchRules CreateMatchRulesFromCurrentSettings()
	{
		// Reads the values the row data objects hold at call time. ResetTableView must have filled
		// dataSet first, otherwise the fixed-index reads run past the end of the list.
		return CreateMatchRulesFromDataSet(dataSet);
	}

	// IEnhancedScrollerDelegate

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// The row's runtime type picks the prefab. The scroller's GetCellView(prefab) returns a
		// view of that prefab, which is then bound to this row's data. A data type not listed here
		// gives null.
		BaseSettingCellData cellData = dataSet[dataIndex];
		if (cellData is BannerSettingCellData) {
			BannerCell cell = scroller.GetCellView(bannerCellPrefab) as BannerCell;
			cell.SetData((BannerSettingCellData)dataSet[dataIndex]);
			return cell;
		}
		else if (cellData is CheckboxSettingCellData) {
			CheckboxCell cell = scroller.GetCellView(checkboxCellPrefab) as CheckboxCell;
			cell.SetData((CheckboxSettingCellData)dataSet[dataIndex]);
			return cell;
		}
		else if (cellData is SingleDropDownSettingCellData) {
			SingleDropdownCell cell = scroller.GetCellView(singleDropdownCellPrefab) as SingleDropdownCell;
			cell.SetData((SingleDropDownSettingCellData)dataSet[dataIndex]);
			return cell;
		}
		else if (cellData is MultiDropDownSettingCellData) {
			MultiDropdownCell cell = scroller.GetCellView(multiDropdownCellPrefab) as MultiDropdownCell;
			cell.SetData((MultiDropDownSettingCellData)dataSet[dataIndex]);
			return cell;
		}

		return null;
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return dataSet.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		// Each row's height comes from its prefab's RectTransform sizeDelta.y, so all rows of one
		// type are the same height. An unlisted type gets 0.
		BaseSettingCellData cellData = dataSet[dataIndex];
		if (cellData is BannerSettingCellData) {
			return bannerCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
		}
		else if (cellData is CheckboxSettingCellData) {
			return checkboxCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
		}
		else if (cellData is SingleDropDownSettingCellData) {
			return singleDropdownCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
		}
		else if (cellData is MultiDropDownSettingCellData) {
			return multiDropdownCellPrefab.GetComponent<RectTransform>().sizeDelta.y;
		}
		return 0;
	}

	// Cell data creation

	private static SingleDropDownSettingCellData CreateMapSettingData(MapIdentifier currentValue, bool isLocked = false)
	{
		// The offered maps come from the map model's selection list. They are boxed into Enum so
		// that one dropdown data type can hold values of any enum.
		var availableMaps = DataManager.MapModel.GetMapSelectionList();
		List<Enum> availableMapEnums = new List<Enum>(availableMaps.Count);
		foreach (var map in availableMaps) {
			availableMapEnums.Add(map);
		}
		return new SingleDropDownSettingCellData("Map", "map_{0}_name", availableMapEnums, currentValue, isLocked);	
	}

	private static MapIdentifier GetMapFiltersFromSetting(BaseSettingCellData cellData)
	{
		// Unboxes the selected Enum back to MapIdentifier. The cast throws if the row at this
		// position is not a single dropdown or holds a different enum type, which is what happens
		// if the row order changes.
		var singleDropDownData = (SingleDropDownSettingCellData)cellData;
    		return (MapIdentifier)singleDropDownData.value;
	}

	private static SingleDropDownSettingCellData CreateModeSettingData(PlayModeType currentValue, bool isLocked = false)
	{
		// StandOff is the only mode offered.
		List<PlayModeType> availableModes = new List<PlayModeType>() {
			PlayModeType.StandOff
		};
		List<Enum> availableModeEnums = new List<Enum>(availableModes.Count);
		foreach (var map in availableModes) {
			availableModeEnums.Add(map);
		}
		return new SingleDropDownSettingCellData("Mode", "mode_{0}_name", availableModeEnums, currentValue, true);
	}

	private static PlayModeType GetModeFromSetting(BaseSettingCellData cellData)
	{
		var singleDropDownData = (SingleDropDownSettingCellData)cellData;
    		return (PlayModeType)singleDropDownData.value;
	}

	private static SingleDropDownSettingCellData CreateGoalSettingData(int currentValue, bool isLocked)
	{
		// currentValue is cast to GoalOption as is. The default rules pass 3, which selects
		// Kills3.
		List<GoalOption> availableOptions = new List<GoalOption>() {
			GoalOption.Kills1,
			GoalOption.Kills2,
			GoalOption.Kills3,
			GoalOption.Kills4,
			GoalOption.Kills5,
		};
		List<Enum> availableEnums = new List<Enum>(availableOptions.Count);
		foreach (var item in availableOptions) {
			availableEnums.Add(item);
		}
		return new SingleDropDownSettingCellData("Goal", "goal_{0}", availableEnums, (GoalOption)currentValue, isLocked);
	}

	private static GoalOption GetGoalFromSetting(BaseSettingCellData cellData)
	{
		var singleDropDownData = (SingleDropDownSettingCellData)cellData;
    		return (GoalOption)singleDropDownData.value;
	}

	private static SingleDropDownSettingCellData CreatePlayerOptionSettingData(int currentValue, bool isLocked)
	{
		List<PlayerOption> availableOptions = new List<PlayerOption>() {
			PlayerOption.Players4
		};
		List<Enum> availableEnums = new List<Enum>(availableOptions.Count);
		foreach (var item in availableOptions) {
			availableEnums.Add(item);
		}
		return new SingleDropDownSettingCellData("Player Count", "player_count_{0}", availableEnums, (PlayerOption)currentValue, true);
	}

	private static PlayerOption GetPlayerOptionFromSetting(BaseSettingCellData cellData)
	{
		var singleDropDownData = (SingleDropDownSettingCellData)cellData;
    		return (PlayerOption)singleDropDownData.value;
	}

	private static SingleDropDownSettingCellData CreateTurnTimerSettingData(int currentValue, bool isLocked)
	{
		// With the default rules the timer value 15 arrives here and becomes Seconds15.
		List<TurnTimerOption> availableOptions = new List<TurnTimerOption>() {
			TurnTimerOption.Seconds5,
			TurnTimerOption.Seconds10,
			TurnTimerOption.Seconds15,
			TurnTimerOption.Seconds20
		};
		List<Enum> availableEnums = new List<Enum>(availableOptions.Count);
		foreach (var item in availableOptions) {
			availableEnums.Add(item);
		}
		return new SingleDropDownSettingCellData("Turn Timer", "timer_{0}", availableEnums, (TurnTimerOption)currentValue, isLocked);
	}

	private static SingleDropDownSettingCellData CreateSuddenDeathTurnTimerSettingData(int currentValue, bool isLocked)
	{
		// Offers the same choices as the turn timer row; only the label differs. The default
		// suddenDeathTimer of 10 selects Seconds10.
		List<TurnTimerOption> availableOptions = new List<TurnTimerOption>() {
			TurnTimerOption.Seconds5,
			TurnTimerOption.Seconds10,
			TurnTimerOption.Seconds15,
			TurnTimerOption.Seconds20
		};
		List<Enum> availableEnums = new List<Enum>(availableOptions.Count);
		foreach (var item in availableOptions) {
			availableEnums.Add(item);
		}
		return new SingleDropDownSettingCellData("Sudden Death Turn Timer", "timer_{0}", availableEnums, (TurnTimerOption)currentValue, isLocked);
	}

	private static TurnTimerOption GetTurnTimerOptionFromSetting(BaseSettingCellData cellData)
	{
		var singleDropDownData = (SingleDropDownSettingCellData)cellData;
    		return (TurnTimerOption)singleDropDownData.value;
	}

	private static MultiDropDownSettingCellData CreateOverrideHelpersSettingData(HelperIdentifier[] currentValues, bool isLocked)
	{
		// The current selections are boxed into a List<Enum>. An empty array, as in the default
		// rules, gives an empty current list.
		List<Enum> currentEnumList = new List<Enum>(currentValues.Length);
		foreach (var item in currentValues) {
			currentEnumList.Add(item);
		}

		// The offered choices come from the helper model's selection list, separately from
		// whatever is currently selected.
		var availableHelpers = DataManager.HelperModel.GetHelperSelectionList();
		List<Enum> availableHelperEnums = new List<Enum>(availableHelpers.Count);
		foreach (var item in availableHelpers) {
			availableHelperEnums.Add(item);
		}
		return new MultiDropDownSettingCellData("Override Helpers", "helper_{0}_name", availableHelperEnums, currentEnumList, isLocked);
	}

	private static HelperIdentifier[] GetOverrideHelpersFromSetting(BaseSettingCellData cellData)
	{
		var multiDropDownData = (MultiDropDownSettingCellData)cellData;
		List<Enum> resultEnums = multiDropDownData.values;
		// The array is sized from the row's current list, so its length equals the number of
		// selected items, or zero when none are chosen. Each element is unboxed to
		// HelperIdentifier.
		HelperIdentifier[] resultValues = new HelperIdentifier[resultEnums.Count];
		for (int i = 0; i < resultEnums.Count; ++i) {
			resultValues[i] = (HelperIdentifier)resultEnums[i];
		}
    		return resultValues;
	}

	private static MultiDropDownSettingCellData CreateOverrideHazardsSettingData(HazardIdentifier[] currentValues, bool isLocked)
	{
		// Same boxing as the helper row, with the choices taken from the hazard model's selection
		// list.
		List<Enum> currentEnumList = new List<Enum>(currentValues.Length);
		foreach (var item in currentValues) {
			currentEnumList.Add(item);
		}

		var availableHazards = DataManager.HazardModel.GetHazardSelectionList();
		List<Enum> availableHazardEnums = new List<Enum>(availableHazards.Count);
		foreach (var item in availableHazards) {
			availableHazardEnums.Add(item);
		}
		return new MultiDropDownSettingCellData("Override Hazards", "hazard_{0}_name", availableHazardEnums, currentEnumList, isLocked);
	}

	private static HazardIdentifier[] GetOverrideHazardsFromSetting(BaseSettingCellData cellData)
	{
		var multiDropDownData = (MultiDropDownSettingCellData)cellData;
		List<Enum> resultEnums = multiDropDownData.values;
		// Converts the row's List<Enum> back to a typed array element by element. It is empty when
		// nothing is selected.
		HazardIdentifier[] resultValues = new HazardIdentifier[resultEnums.Count];
		for (int i = 0; i < resultEnums.Count; ++i) {
			resultValues[i] = (HazardIdentifier)resultEnums[i];
		}
    		return resultValues;
	}

	private static MultiDropDownSettingCellData CreateOverrideObstaclesSettingData(ObstaclesIdentifier[] currentValues, bool isLocked)
	{
		// Same boxing as the helper row, with the choices taken from the obstacle model's
		// selection list.
		List<Enum> currentEnumList = new List<Enum>(currentValues.Length);
		foreach (var item in currentValues) {
			currentEnumList.Add(item);
		}

		var availableObstacles = DataManager.ObstaclesModel.GetObstacleSelectionList();
		List<Enum> availableObstacleEnums = new List<Enum>(availableObstacles.Count);
		foreach (var item in availableObstacles) {
			availableObstacleEnums.Add(item);
		}
		return new MultiDropDownSettingCellData("Override Obstacles", "obstacle_{0}_name", availableObstacleEnums, currentEnumList, isLocked);
	}

	private static ObstaclesIdentifier[] GetOverrideObstaclesFromSetting(BaseSettingCellData cellData)
	{
		var multiDropDownData = (MultiDropDownSettingCellData)cellData;
		List<Enum> resultEnums = multiDropDownData.values;
		// Converts the row's selections back to ObstaclesIdentifier values. The array length
		// equals the number of selected items.
		ObstaclesIdentifier[] resultValues = new ObstaclesIdentifier[resultEnums.Count];
		for (int i = 0; i < resultEnums.Count; ++i) {
			resultValues[i] = (ObstaclesIdentifier)resultEnums[i];
		}
    		return resultValues;
	}

	private static bool GetCheckboxValueFromSetting(BaseSettingCellData cellData)
	{
		// Shared by every checkbox row. The row's position in dataSet decides which MatchRules
		// flag receives the value.
		var checkboxData = (CheckboxSettingCellData)cellData;
    		return checkboxData.value;
	}

	private static CheckboxSettingCellData CreateAllowHazardsSettingData(bool currentState, bool isLocked)
	{
		// All three section toggles use the label "Enabled". The banner row placed before each one
		// is what tells them apart.
		return new CheckboxSettingCellData("Enabled", currentState, isLocked);
	}

	private static CheckboxSettingCellData CreateAllowHelpersSettingData(bool currentState, bool isLocked)
	{
		return new CheckboxSettingCellData("Enabled", currentState, isLocked);
	}

	private static CheckboxSettingCellData CreateAllowObstaclesSettingData(bool currentState, bool isLocked)
	{
		return new CheckboxSettingCellData("Enabled", currentState, isLocked);
	}

	private static CheckboxSettingCellData CreateGearSettingData(bool currentState, bool isLocked)
	{
		return new CheckboxSettingCellData("Gear", currentState, isLocked);
	}

	private static BaseSettingCellData CreateBannerData(string textKey)
	{
		return new BannerSettingCellData(textKey);
	}

	private static CheckboxSettingCellData CreatePassiveSkillSettingData(bool currentState, bool isLocked)
	{
		return new CheckboxSettingCellData("Passive Skills", currentState, isLocked);
	}

	private static CheckboxSettingCellData CreateActiveSkillSettingData(bool currentState, bool isLocked)
	{
		return new CheckboxSettingCellData("Active Skills", currentState, isLocked);
	}

	private static CheckboxSettingCellData CreateSuddenDeathSettingData(bool currentState, bool isLocked)
	{
		return new CheckboxSettingCellData("Sudden Death", currentState, isLocked);
	}

	/// <summary>
	/// Rule set used outside a lobby: one map, StandOff, everything allowed, empty override lists,
	/// 15-second turns, 10-second sudden death, 4 players and goal 3. Each int value matches a
	/// member of the dropdown enums above, so every row shows a valid current choice.
	/// </summary>
	private static MatchRules CreateDefaultCustomRules()
	{
		MatchRules rules = new MatchRules();
		rules.mapFilters = new MapIdentifier[] { MapIdentifier.TheBadlands };
		rules.mode = PlayModeType.StandOff;
		rules.allowHazards = true;
		rules.hazardValues = new HazardIdentifier[] { } ;
		rules.allowHelpers = true;
		rules.helperValues = new HelperIdentifier[] { } ;
		rules.allowObstacles = true;
		rules.obstacleValues = new ObstaclesIdentifier[] { } ;
		rules.usePlayerGear = true;
		rules.allowSkillsPassive = true;
		rules.allowSkillsActive = true;
		rules.allowGhosts = true;
		rules.allowSuddenDeath = true;
		rules.timer = 15;
		rules.tieBreakerTimer = 10;
		rules.suddenDeathTimer = 10;
		rules.spawnCollectionsUsed = new int[] { 1, 2, 3 };
		rules.players = 4;
		rules.goal = 3;

		return rules;
	}

	/// <summary>
	/// Walks dataSet with a running index and skips each banner row without reading it. The
	/// sequence of reads must match CreateCellDataForCustomRules exactly. A row added or moved
	/// there shifts every later read, and the typed casts then throw.
	/// </summary>
	private static MatchRules CreateMatchRulesFromDataSet(List<BaseSettingCellData> dataSet)
	{
		MatchRules rules = new MatchRules();

		int i = 0;
		++i; // 0 = "general"
		// Only one map is read, so mapFilters built here holds exactly one entry.
		rules.mapFilters = new[] { GetMapFiltersFromSetting(dataSet[i++]) };
		rules.mode = GetModeFromSetting(dataSet[i++]);
		// GoalOption values run from 1 to 5, so the byte cast keeps them unchanged; Kills4 becomes
		// 4.
		rules.goal = (byte)GetGoalFromSetting(dataSet[i++]);
		rules.players = (int)GetPlayerOptionFromSetting(dataSet[i++]);
		rules.timer = (int)GetTurnTimerOptionFromSetting(dataSet[i++]);
		rules.suddenDeathTimer = (int)GetTurnTimerOptionFromSetting(dataSet[i++]);
		++i; // 7 = "hazards"
		rules.allowHazards = GetCheckboxValueFromSetting(dataSet[i++]);
		rules.hazardValues = GetOverrideHazardsFromSetting(dataSet[i++]);
		++i; // 10 = "helpers"
		rules.allowHelpers = GetCheckboxValueFromSetting(dataSet[i++]);
		rules.helperValues = GetOverrideHelpersFromSetting(dataSet[i++]);
		++i; // 13 = "obstacles"
		rules.allowObstacles = GetCheckboxValueFromSetting(dataSet[i++]);
		rules.obstacleValues = GetOverrideObstaclesFromSetting(dataSet[i++]);
		++i; // 16 = "other"
		rules.usePlayerGear = GetCheckboxValueFromSetting(dataSet[i++]);
		rules.allowSkillsPassive = GetCheckboxValueFromSetting(dataSet[i++]);
		rules.allowSkillsActive = GetCheckboxValueFromSetting(dataSet[i++]);
		rules.allowSuddenDeath = GetCheckboxValueFromSetting(dataSet[i++]);
		// Spawn collections have no row, so the same fixed set used by the defaults is written
		// every time.
		rules.spawnCollectionsUsed = new int[] { 1, 2, 3 };

		return rules;
	}

	private static List<BaseSettingCellData> CreateCellDataForCustomRules(MatchRules customRules, bool areAllFieldLocked = false)
	{
		// The row order here defines the indices that CreateMatchRulesFromDataSet reads.
		// customRules.mapFilters needs at least one entry because only element 0 is shown.
		// areAllFieldLocked is passed on to the setting-row makers.
		List<BaseSettingCellData> dataSet = new List<BaseSettingCellData>()
		{
			// General
			CreateBannerData("General"),
			CreateMapSettingData(customRules.mapFilters[0], areAllFieldLocked),
			CreateModeSettingData(customRules.mode, areAllFieldLocked),
			CreateGoalSettingData(customRules.goal, areAllFieldLocked),
			CreatePlayerOptionSettingData(customRules.players, areAllFieldLocked),
			CreateTurnTimerSettingData(customRules.timer, areAllFieldLocked),
			CreateSuddenDeathTurnTimerSettingData(customRules.suddenDeathTimer, areAllFieldLocked),

			// Hazards
			CreateBannerData("Hazards"),
			CreateAllowHazardsSettingData(customRules.allowHazards, areAllFieldLocked),
			CreateOverrideHazardsSettingData(customRules.hazardValues, areAllFieldLocked),

			// Helpers
			CreateBannerData("Helpers"),
			CreateAllowHelpersSettingData(customRules.allowHelpers, areAllFieldLocked),
			CreateOverrideHelpersSettingData(customRules.helperValues, areAllFieldLocked),

			// Obstacles
			CreateBannerData("Obstacles"),
			CreateAllowObstaclesSettingData(customRules.allowObstacles, areAllFieldLocked),
			CreateOverrideObstaclesSettingData(customRules.obstacleValues, areAllFieldLocked),

			// Other
			CreateBannerData("Other"),
			CreateGearSettingData(customRules.usePlayerGear, areAllFieldLocked),
			CreatePassiveSkillSettingData(customRules.allowSkillsPassive, areAllFieldLocked),
			CreateActiveSkillSettingData(customRules.allowSkillsActive, areAllFieldLocked),
			CreateSuddenDeathSettingData(customRules.allowSuddenDeath, areAllFieldLocked)
		};
		return dataSet;
	}
}
