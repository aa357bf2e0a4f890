/*
 * Reload action that the tutorial can script: it is offered only with an empty magazine and
 * outside move or shoot steps, and a human toggles it by clicking their own tile. A computer
 * player always gets a reload, prioritized and advancing the step only when the current step
 * scripts a reload for this player.
 */
using System.Collections.Generic;

public class TutorialReloadAction : PlayerAction {
	private bool selected;

	public TutorialReloadAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.ReloadAction) {
		this.selected = false;
	}

    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        ReloadActionData reloadActionData;
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetReloadActionData(out reloadActionData) && reloadActionData.nickName == this.playerObject.playerData.nickName) {
            aiAct = new AIAct {
                boardAct = new SaveableReloadAct(this.playerObject),
                prioritize = true
            };
            Singleton<TutorialStepMessenger>.Instance.NextStep();
            return true;
        }
        aiAct = new AIAct {
            boardAct = new SaveableReloadAct(this.playerObject),
            prioritize = false
        };
        return true;
    }

    public override Tile GetMainTargetedTile()
	{
		return this.playerObject.currentPosition.GetValue();
	}

	public override bool AllowAction()
	{
		// Refused while any ammo remains, and during any move or shoot step, whichever player that
		// step names.
		if (this.playerObject.ammo.GetValue() > 0)
		{
			return false;
		}
		MoveActionData moveActionData;
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMoveActionData(out moveActionData))
		{
			return false;
		}
		ShootActionData shootActionData;
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData))
		{
			return false;
		}
		return true;
	}

	public override bool AllowSubmit()
	{
		return this.selected;
	}

	public override List<Tile> GetSelectRespondingTiles(MapData mapData)
	{
		return new List<Tile> {
			this.playerObject.currentPosition.GetValue()
		};
	}

	public override bool KeepFocus()
	{
		return this.selected;
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		return new SaveableReloadAct(this.playerObject);
	}

	/// <summary>
	/// Clears the toggle and offers only the player's own tile again.
	/// </summary>
	public override void Reset()
	{
		this.selected = false;
		this.actionVisualizer.SetSelectableTiles(this.mapData, new List<Tile> {
			this.playerObject.currentPosition.GetValue()
		});
	}

	public override void RespondSelect(Tile tile)
	{
		// A second click undoes the selection without touching the tutorial step.
		if (this.selected)
		{
			this.actionVisualizer.UnSelectTile(tile);
			this.selected = false;
			return;
		}
        ReloadActionData reloadActionData;
        // Selecting during this player's scripted reload step advances the tutorial before the
        // tile is marked.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetReloadActionData(out reloadActionData) && reloadActionData.nickName == this.playerObject.playerData.nickName) {
            Singleton<TutorialStepMessenger>.Instance.NextStep();
        }
        this.actionVisualizer.SelectTile(tile, true);
        this.selected = true;
    }

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.Reload;
	}
}
