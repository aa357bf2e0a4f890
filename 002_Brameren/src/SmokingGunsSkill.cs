/*
 * Defines the smoking-guns skill, whose action highlights the neighbouring tiles of the player's
 * current tile and submits an act that carries only the player. SetInitialSelection offers those
 * tiles and marks them targeted. The targeting list serves the display only and is not passed into
 * GetBoardAct.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmokingGunsAction : PlayerAction {
	/// <summary>
	/// May hold a tile more than once; the number of its entries decides when its highlight is
	/// removed.
	/// </summary>
	private List<Tile> targetingTiles;

	public SmokingGunsAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		targetingTiles = new List<Tile>();
	}

	public override Tile GetMainTargetedTile() {
		return playerObject.currentPosition.GetValue();
	}

	void RemoveTargetingTiles(List<Tile> tiles) {
		foreach (var tile in tiles)
			RemoveTargetingTile(tile);
	}

	/// <summary>
	/// Removes one entry, and the highlight goes only when no entries remain, so a tile added twice
	/// stays selected after one removal and clears after the second.
	/// </summary>
	void RemoveTargetingTile(Tile tile) {
		targetingTiles.Remove(tile);

		if (!targetingTiles.Contains(tile))
			actionVisualizer.UnSelectTile(tile);
	}

	void AddTargetingTiles(List<Tile> tiles) {
		foreach (var tile in tiles)
			AddTargetingTile(tile);
	}

	void AddTargetingTile(Tile tile) {
		// Highlights only on the first add yet always appends, keeping the entry count that
		// RemoveTargetingTile relies on.
		if (!targetingTiles.Contains(tile))
			actionVisualizer.SelectTile(tile, true);

		targetingTiles.Add(tile);
	}

	List<Tile> GetSurroundingTiles(Tile mainTile) {
		return mainTile.neighboringTiles;
	}

	/// <summary>
	/// Empties the list without removing highlights.
	/// </summary>
	public override void Reset() {
		targetingTiles.Clear();
	}

	public override void SetInitialSelection() {
		var tile = playerObject.currentPosition.GetValue();
		var tiles = GetSurroundingTiles(tile);

		actionVisualizer.SetSelectableTiles(mapData, tiles);

		AddTargetingTiles(tiles);
	}

	public override NewSaveableBoardAct GetBoardAct() {
		return new SaveableSmokingGunsAct(playerObject);
	}

	public override bool KeepFocus() {
		return true;
	}

	public override ActionIconType GetActionIconType() {
		return ActionIconType.SmokingGuns;
	}
}



public class SmokingGunsSkill : ActiveSkill {
	public SmokingGunsSkill(MapData mapData, PlayerObject playerObject, bool unlocked) : base(mapData, playerObject, unlocked, "Desperado") {
		action = new SmokingGunsAction(mapData, playerObject);
		actionType = ActionType.ReloadAction;
	}

	public SmokingGunsSkill(MapData mapData, PlayerObject playerObject, SmokingGunsSkillSaveData saveData) : base(mapData, playerObject, saveData, "Desperado") {
		action = new SmokingGunsAction(mapData, playerObject);
		actionType = ActionType.ReloadAction;
	}

	public override ActiveSkillSaveData CreateSaveData() {
		return new SmokingGunsSkillSaveData(this);
	}
}



public class SmokingGunsSkillSaveData : ActiveSkillSaveData {
	public SmokingGunsSkillSaveData(SmokingGunsSkill activeSkill) : base(activeSkill) {
	}

	override public ActiveSkill LoadSaveData(MapData mapData, PlayerObject playerObject) {
		return new SmokingGunsSkill(mapData, playerObject, this);
	}
}
