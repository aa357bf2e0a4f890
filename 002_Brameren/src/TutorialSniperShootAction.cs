/*
 * Sniper shot at single tiles, with up to playerObject.target tiles chosen by a human or one tile
 * by a computer player. During this player's tutorial shoot step, GetMainTargetableTiles narrows
 * every target list to the scripted tile, and selecting that tile or submitting advances the step.
 * Outside scripted steps the AI weights likely player positions that fall within the targetable
 * tiles.
 */
using System.Collections.Generic;

public class TutorialSniperShootAction : PlayerAction
{
	private List<Tile> targetingTiles;

	public TutorialSniperShootAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ShootAction) {
		this.targetingTiles = new List<Tile>();
	}

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        ShootActionData shootActionData;
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData) && shootActionData.nickName == this.playerObject.playerData.nickName) {
            Tile tile = this.mapData.GetTile(shootActionData.tileLocation);
            aiAct = new AIAct {
                boardAct = new SaveableSniperShootAct(this.playerObject, tile),
                prioritize = true
            };
            Singleton<TutorialStepMessenger>.Instance.NextStep();
            return true;
        }
        List<Tile> mainTargetableTiles = this.GetMainTargetableTiles();
        WeightedDoubleRandomizer<Tile> weightedDoubleRandomizer = new WeightedDoubleRandomizer<Tile>();
        Dictionary<Tile, double> playerMoveTiles = this.mapData.GetPlayerMoveTiles(this.playerObject);
        // Only likely player positions that are also targetable enter the randomizer, weighted by
        // their GetPlayerMoveTiles value; with no overlap no act is returned.
        foreach (KeyValuePair<Tile, double> keyValuePair in playerMoveTiles)
        {
            if (!mainTargetableTiles.Contains(keyValuePair.Key))
            {
                continue;
            }
            weightedDoubleRandomizer.AddElement(keyValuePair.Key, keyValuePair.Value);
        }
        if (weightedDoubleRandomizer.GetElementCount() == 0)
        {
            aiAct = new AIAct();
            return false;
        }
        Tile randomElement = weightedDoubleRandomizer.GetRandomElement(true);
        aiAct = new AIAct {
            boardAct = new SaveableSniperShootAct(this.playerObject, randomElement),
            prioritize = false
        };
        return true;
    }

    public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return this.GetMainTargetableTiles();
	}

	public override Tile GetMainTargetedTile()
	{
		if (this.targetingTiles.Count == 0)
		{
			return this.playerObject.currentPosition.GetValue();
		}
		return this.targetingTiles[this.targetingTiles.Count - 1];
	}

	/// <summary>
	/// Replaces the base targets during this player's scripted shoot step, which also limits
	/// GetSelectRespondingTiles, GetUnsafeTiles and Reset to that one tile.
	/// </summary>
	protected override List<Tile> GetMainTargetableTiles()
	{
		ShootActionData shootActionData;
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData) && shootActionData.nickName == this.playerObject.playerData.nickName) {
			Tile tile = this.mapData.GetTile(shootActionData.tileLocation);
			return new List<Tile> {tile};
		}
		return base.GetMainTargetableTiles();
	}

	/// <summary>
	/// Walks outward from the current tile in one direction, adding tiles up to maxRange and
	/// stopping before the first vision-blocking tile; e.g. with maxRange 3 and a blocker at
	/// distance 2, only the tile at distance 1 is added.
	/// </summary>
	private void AttemptAddToList(List<Tile> tileResponses, TileDirection tileDirection)
	{
		Tile tile = this.playerObject.currentPosition.GetValue();
		int distance = 0;
		// tile is overwritten by the out argument, so each pass moves one tile further; the walk
		// ends when no tile exists in that direction.
		while (tile.TryGetTileFromDirection(tileDirection, out tile, false)) {
			distance++;
			if (distance > this.playerObject.maxRange.GetValue())
			{
				break;
			}
			if (tile.IsVisionBlocking())
			{
				break;
			}
			tileResponses.Add(tile);
		}
	}

    public override void RespondSelect(Tile tile)
    {
        ShootActionData shootActionData;
        // The step advances on any click on the scripted target, including one that deselects it.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData) && shootActionData.nickName == this.playerObject.playerData.nickName) {
            Tile targetTile = this.mapData.GetTile(shootActionData.tileLocation);
            if (targetTile == tile)
            {
                Singleton<TutorialStepMessenger>.Instance.NextStep();
            }
        }
        int index = this.targetingTiles.FindIndex(i => i == tile);
        if (index >= 0)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[index]);
            this.targetingTiles.RemoveAt(index);
            return;
        }
        this.targetingTiles.Add(tile);
        this.actionVisualizer.SelectTile(tile, true);
        // Going past playerObject.target unselects and drops the oldest target.
        if (this.targetingTiles.Count > this.playerObject.target)
        {
            this.actionVisualizer.UnSelectTile(this.targetingTiles[0]);
            this.targetingTiles.RemoveAt(0);
        }
    }

    public override List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject)
	{
		return this.GetMainTargetableTiles();
	}

    public override bool AllowSubmit()
	{
		if (this.targetingTiles.Count == 0)
		{
			return false;
		}
		ShootActionData shootActionData;
		// During this player's scripted step the scripted tile must be among the targets.
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData) && string.Equals(shootActionData.nickName, this.playerObject.playerData.nickName))
		{
			Tile tile = this.mapData.GetTile(shootActionData.tileLocation);
			if (!this.targetingTiles.Contains(tile))
			{
				return false;
			}
		}
		return true;
	}

	public override bool AllowAction()
	{
		return this.playerObject.ammo.GetValue() != 0;
	}

	public override void Reset()
	{
		this.targetingTiles.Clear();
		// Clears targets and re-offers the current target list, which is only the scripted tile
		// during a scripted step.
		this.actionVisualizer.SetSelectableTiles(this.mapData, this.GetMainTargetableTiles());
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		ShootActionData shootActionData;
		// Advances the step if the current step is still this player's shoot step; the act uses
		// only the first target.
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData) && shootActionData.nickName == this.playerObject.playerData.nickName) {
			Singleton<TutorialStepMessenger>.Instance.NextStep();
		}
		return new SaveableSniperShootAct(this.playerObject, this.targetingTiles[0]);
	}

	public override bool KeepFocus()
	{
		return this.targetingTiles.Count != 0;
	}

    public override ActionIconType GetActionIconType()
    {
        return ActionIconType.Shoot;
    }
}
