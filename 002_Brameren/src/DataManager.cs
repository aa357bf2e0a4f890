using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one model per data sheet. Create() reads every sheet from the CSV files shipped in
/// Resources/DataSheets/ (one file per DataSheetType, named after its identifier). Tuning updates
/// from the server's "tun" sections are queued and applied at once while unlocked; while locked
/// (during a match) they wait for Unlock().
/// </summary>
public class DataManager
{
	public const string DATA_SHEET_FOLDER = "DataSheets/";

	public static DataManager Instance { get; private set; }

	public static bool IsReady
	{
		get { return Instance != null && Instance.isInitialized; }
	}

	public bool isInitialized { get; private set; }

	public static ActionResultsModel ActionResultsModel { get; private set; }
	public static ActionSettingsModel ActionSettingsModel { get; private set; }
	public static AdPlacementModel AdPlacementModel { get; private set; }
	public static AilmentCategoryModel AilmentCategoryModel { get; private set; }
	public static BundleModel BundleModel { get; private set; }
	public static CardRarityModel CardRarityModel { get; private set; }
	public static ClassUpgradeModel ClassUpgradeModel { get; private set; }
	public static DailyQuestModel DailyQuestModel { get; private set; }
	public static FameBoardModel FameBoardModel { get; private set; }
	public static GameEventModel GameEventModel { get; private set; }
	public static GameTipModel GameTipModel { get; private set; }
	public static GearModel GearModel { get; private set; }
	public static HazardModel HazardModel { get; private set; }
	public static HelperModel HelperModel { get; private set; }
	public static MapModel MapModel { get; private set; }
	public static MapSettingModel MapSettingModel { get; private set; }
	public static MatchAnteModel MatchAnteModel { get; private set; }
	public static MatchRulesModel MatchRulesModel { get; private set; }
	public static ObstaclesModel ObstaclesModel { get; private set; }
	public static PlayerClassModel PlayerClassModel { get; private set; }
	public static PokerboxModel PokerboxModel { get; private set; }
	public static PokerHandsModel PokerHandsModel { get; private set; }
	public static PokerHandRewardsModel PokerHandRewardsModel { get; private set; }
	public static SettingsModel SettingsModel { get; private set; }
	public static StrongboxModel StrongboxModel { get; private set; }
	public static StrongboxRewardsModel StrongboxRewardsModel { get; private set; }
	public static SuddenDeathModel SuddenDeathModel { get; private set; }
	public static TownModel TownModel { get; private set; }
	public static TownTiersModel TownTiersModel { get; private set; }
	public static TutorialChaptersModel TutorialChaptersModel { get; private set; }
	public static TutorialStepsModel TutorialStepsModel { get; private set; }
	public static UserLevelModel UserLevelModel { get; private set; }
	public static VisualRuleModel VisualRuleModel { get; private set; }

	private readonly Dictionary<DataSheetType, IDataSheetModel> models = new Dictionary<DataSheetType, IDataSheetModel>();
	private readonly List<DataSheetRecordUpdate> queuedUpdates = new List<DataSheetRecordUpdate>();
	private bool locked;

	/// <summary>
	/// Creates the instance and loads every sheet; a later call starts over with fresh models.
	/// </summary>
	public static void Create()
	{
		DataManager manager = new DataManager();
		Instance = manager;

		ActionResultsModel = manager.Add(new ActionResultsModel());
		ActionSettingsModel = manager.Add(new ActionSettingsModel());
		AdPlacementModel = manager.Add(new AdPlacementModel());
		AilmentCategoryModel = manager.Add(new AilmentCategoryModel());
		BundleModel = manager.Add(new BundleModel());
		CardRarityModel = manager.Add(new CardRarityModel());
		ClassUpgradeModel = manager.Add(new ClassUpgradeModel());
		DailyQuestModel = manager.Add(new DailyQuestModel());
		FameBoardModel = manager.Add(new FameBoardModel());
		GameEventModel = manager.Add(new GameEventModel());
		GameTipModel = manager.Add(new GameTipModel());
		GearModel = manager.Add(new GearModel());
		HazardModel = manager.Add(new HazardModel());
		HelperModel = manager.Add(new HelperModel());
		MapModel = manager.Add(new MapModel());
		MapSettingModel = manager.Add(new MapSettingModel());
		MatchAnteModel = manager.Add(new MatchAnteModel());
		MatchRulesModel = manager.Add(new MatchRulesModel());
		ObstaclesModel = manager.Add(new ObstaclesModel());
		PlayerClassModel = manager.Add(new PlayerClassModel());
		PokerboxModel = manager.Add(new PokerboxModel());
		PokerHandsModel = manager.Add(new PokerHandsModel());
		PokerHandRewardsModel = manager.Add(new PokerHandRewardsModel());
		SettingsModel = manager.Add(new SettingsModel());
		StrongboxModel = manager.Add(new StrongboxModel());
		StrongboxRewardsModel = manager.Add(new StrongboxRewardsModel());
		SuddenDeathModel = manager.Add(new SuddenDeathModel());
		TownModel = manager.Add(new TownModel());
		TownTiersModel = manager.Add(new TownTiersModel());
		TutorialChaptersModel = manager.Add(new TutorialChaptersModel());
		TutorialStepsModel = manager.Add(new TutorialStepsModel());
		UserLevelModel = manager.Add(new UserLevelModel());
		VisualRuleModel = manager.Add(new VisualRuleModel());

		foreach (IDataSheetModel model in manager.models.Values)
		{
			model.LoadRawData();
		}
		// Every sheet is loaded before any model looks at another one.
		foreach (IDataSheetModel model in manager.models.Values)
		{
			model.OnModelRecordsApplied();
		}
		manager.isInitialized = true;
	}

	/// <summary>
	/// A coroutine that ends once the sheets are loaded. It does not wait for Unlock.
	/// </summary>
	public static IEnumerator WaitForReady()
	{
		while (!IsReady)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Holds tuning updates back until Unlock, so the data stays the same during a match.
	/// Lock and Unlock do not count: one Unlock undoes any number of Locks.
	/// </summary>
	public void Lock()
	{
		locked = true;
	}

	public void Unlock()
	{
		locked = false;
		ApplyQueuedUpdates();
	}

	public void QueueUpdate(DataSheetRecordUpdate update)
	{
		queuedUpdates.Add(update);
		if (!locked)
		{
			ApplyQueuedUpdates();
		}
	}

	private T Add<T>(T model) where T : IDataSheetModel
	{
		models.Add(model.GetDataSheetType(), model);
		return model;
	}

	/// <summary>
	/// Each changed model rebuilds its records once, however many of its rows changed.
	/// </summary>
	private void ApplyQueuedUpdates()
	{
		List<IDataSheetModel> changedModels = new List<IDataSheetModel>();
		foreach (DataSheetRecordUpdate update in queuedUpdates)
		{
			IDataSheetModel model;
			if (!models.TryGetValue(update.dataSheetType, out model))
			{
				Debug.LogWarning("No model for tuned sheet " + update.dataSheetType);
				continue;
			}
			model.AddRecordUpdate(update);
			if (!changedModels.Contains(model))
			{
				changedModels.Add(model);
			}
		}
		queuedUpdates.Clear();

		foreach (IDataSheetModel model in changedModels)
		{
			model.LoadRawData();
			model.OnModelRecordsApplied();
		}
	}
}
