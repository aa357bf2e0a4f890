/*
 * Provides the shared base for player active skills and the save-data base that turns any of them
 * into a tagged string and back. Each concrete skill pairs a PlayerAction with an ActionType and
 * creates its own save-data subclass, which in turn rebuilds the skill. ToJson puts the id
 * registered for the save-data type in front of the JsonUtility output. FromJson reads that id,
 * resolves the type, deserializes the rest and calls LoadSaveData.
 */
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;

public abstract class ActiveSkill {
	/// <summary>
	/// Each key is filled with the lowercased keyName, so a skill created with "Trapper" yields the
	/// name key skill_trapper_active_name.
	/// </summary>
	protected const string ABILITY_ICON_FOLDER_PASSIVE = "skill_{0}_active";
	protected const string ABILITY_LOCALIZATION_KEY = "skill_{0}_active_name";
	protected const string ABILITY_LOCALIZATION_KEY_TOOLTIP = "skill_{0}_active_tooltip_message";

	public bool unlocked;
	public PlayerObject playerObject;
	public PlayerAction action;
	public ActionType actionType;
	public string keyName;
    /// <summary>
    /// Selection starts false in both constructors and is changed only through SelectActiveSkill
    /// and UnSelectActiveSkill; it is not part of the save data.
    /// </summary>
    public readonly EventVariable<ActiveSkill, bool> selected;

	public abstract ActiveSkillSaveData CreateSaveData();

	public ActiveSkill(MapData mapData, PlayerObject playerObject, bool unlocked, string keyName) {
		this.playerObject = playerObject;
		this.unlocked = unlocked;
		this.keyName = keyName.ToLowerInvariant();
		selected = new EventVariable<ActiveSkill, bool>(this, false);
	}

	/// <summary>
	/// Restores only the unlocked flag from the save data; subclasses copy their own saved fields
	/// after this constructor runs.
	/// </summary>
	public ActiveSkill(MapData mapData, PlayerObject playerObject, ActiveSkillSaveData saveData, string keyName) {
		this.playerObject = playerObject;
		this.keyName = keyName.ToLowerInvariant();
		unlocked = saveData.unlocked;
		selected = new EventVariable<ActiveSkill, bool>(this, false);
	}

	public void SelectActiveSkill() {
		selected.value = true;
	}

	public void UnSelectActiveSkill() {
		selected.value = false;
	}

	public string GetSkillName() {
		return string.Format(ABILITY_LOCALIZATION_KEY, keyName);
	}

	public string GetToolTipDescription() {
		return string.Format(ABILITY_LOCALIZATION_KEY_TOOLTIP, keyName);
	}

	public string GetIconImageLocation() {
		return string.Format(ABILITY_ICON_FOLDER_PASSIVE, keyName);
	}
}



[System.Serializable]
public abstract class ActiveSkillSaveData {
	public int playerObjectID;
	public bool unlocked;

	private static List<SaveableData> saveableTypes;

	public abstract ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject);

	public ActiveSkillSaveData(ActiveSkill activeSkill) {
		playerObjectID = (int)activeSkill.playerObject;
		unlocked = activeSkill.unlocked;
	}

	private struct SaveableData {
		public int id;
		public System.Type type;

		public SaveableData(int id, System.Type type) {
			this.id = id;
			this.type = type;
		}
	}

	/// <summary>
	/// Ids follow registration order from 0, so SixShooter is 0 and TriggerHappy is 11. Saved
	/// strings hold these numbers, so inserting or reordering entries would make older strings
	/// resolve to other types.
	/// </summary>
	static ActiveSkillSaveData() {
		saveableTypes = new List<SaveableData>();

		var i = 0;
		saveableTypes.Add(new SaveableData(i++, typeof(SixShooterSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(RicochetSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(EnergyBurstSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(SlugShotSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(ComebackSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(SmokingGunsSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(ShortFuseSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(WittleSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(ExplosiveShotsSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(CheckForTrapsSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(SabotageSkillSaveData)));
		saveableTypes.Add(new SaveableData(i++, typeof(TriggerHappySkillSaveData)));
	}

	public static string ToJson(ActiveSkill activeSkill) {
		if (activeSkill == null)
			return string.Empty;

		var saveData = activeSkill.CreateSaveData();

		var type = saveData.GetType();

		var id = saveableTypes.Find(i => i.type == type).id;

		return id + "," + JsonUtility.ToJson(saveData);
	}

	public static ActiveSkill FromJson(MapData mapData, PlayerObject playerObject, string json) {
		if (string.IsNullOrEmpty(json))
			return null;

		// Splits at the first comma only, so commas inside the JSON stay in the second section;
		// "1,{...}" gives id 1 and the object text.
		var sections = json.Split(",".ToCharArray(), 2);

		var id = int.Parse(sections[0]);
		var jsonText = sections[1];

		var type = saveableTypes.Find(i => i.id == id).type;

		var saveData = JsonUtility.FromJson(jsonText, type) as ActiveSkillSaveData;

		return saveData.LoadSaveData(mapData, playerObject);
	}
}
