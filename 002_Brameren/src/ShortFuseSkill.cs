/*
 * Defines the short-fuse skill, whose action targets the player's own tile and produces a
 * short-fuse act with a shot count. The count lives on the skill, is given to a new action in
 * either constructor and is written to save data as s for LoadSaveData to restore.
 */
using UnityEngine;

public class ShortFuseAction : PlayerAction {
	public short shots;

	public ShortFuseAction(MapData mapData, PlayerObject playerObject, short shots) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.shots = shots;
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableShortFuseAct(playerObject, shots);
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.ShortFuse;
	}

	public override bool KeepFocus() {
		return true;
	}
}



public class ShortFuseSkill : ActiveSkill {
	public short shots;

	/// <summary>
	/// Passes "Demolitionist" to the base, which lowercases it, so the localization and icon keys
	/// use demolitionist.
	/// </summary>
	public ShortFuseSkill(MapData mapData, PlayerObject playerObject, short shots, bool unlocked) : base(mapData, playerObject, unlocked, "Demolitionist") {
		this.shots = shots;
		action = new ShortFuseAction(mapData, playerObject, shots);
		actionType = ActionType.ReloadAction;
	}

	public ShortFuseSkill(MapData mapData, PlayerObject playerObject, ShortFuseSkillSaveData saveData) : base(mapData, playerObject, saveData, "Demolitionist") {
		shots = saveData.s;
		action = new ShortFuseAction(mapData, playerObject, shots);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new ShortFuseSkillSaveData(this);
	}
}



public class ShortFuseSkillSaveData : ActiveSkillSaveData {
	/// <summary>
	/// Its name is the JSON key, so renaming it would drop the count from older saves.
	/// </summary>
	public short s;

	public ShortFuseSkillSaveData(ShortFuseSkill activeSkill) : base(activeSkill) {
		s = activeSkill.shots;
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new ShortFuseSkill(mapData, playerObject, this);
	}
}
