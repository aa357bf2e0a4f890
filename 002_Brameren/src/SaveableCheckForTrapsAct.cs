/*
 * Turns an active skill into a swap: the player moves onto the tile of swappingObject, that object
 * is taken off the board, and the player gains one ammo up to maxAmmo. CreateBoardActSub only
 * queues the skill animations and a callback under Move priority with a reload preset.
 * SetActiveSkillUsed then changes state directly when the callback runs.
 */
using UnityEngine;
public class SaveableCheckForTrapsAct : NewSaveableBoardAct {
    public SaveableCheckForTrapsAct(BoardObject boardObject, BoardObject swappingObject) : base(boardObject) {
        // The swap target is kept as its int id and turned back into a BoardObject in the
        // callback. origin stays null when the player has no tile.
        this.swappingObject = (int)swappingObject;
        Tile originTile = boardObject.currentPosition.GetValue();
        if (originTile != null) {
            this.origin = originTile.TileLocationToString();
        }
    }
    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject) {
        playerObject.punished = false;
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(playerObject, Priority.Move, false);
        priorityBoardAct.SetPreventivePreset_Reload();
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility(playerObject, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle(playerObject, ParticleType.ActiveSkill, 2f, 0f, false));
        new CallbackEffects(priorityBoardAct, new System.Action<object[]>(this.SetActiveSkillUsed), new object[] {
            playerObject
        });
    }
    private void SetActiveSkillUsed(object[] extraData) {
        PlayerObject playerObject = extraData[0] as PlayerObject;
        playerObject.activeAbilityUsed = true;
        playerObject.activeSkill.UnSelectActiveSkill();
        BoardObject boardObject = (BoardObject)this.swappingObject;
        // The tile must be read before the object's position is cleared below, because it becomes
        // the player's new position.
        Tile swapTile = boardObject.currentPosition.GetValue();
        EffectsEvent.Teleport(playerObject, swapTile, true);
        // Ammo gain is capped. Ammo 2 of max 3 gives 3 and a change of 1, while ammo 3 of max 3
        // stays 3 with a change of 0 for the AdjustAmmo animation.
        int newAmmo = playerObject.ammo.GetValue() + 1;
        if (playerObject.maxAmmo.GetValue() < newAmmo) {
            newAmmo = playerObject.maxAmmo.GetValue();
        }
        int ammoChange = newAmmo - playerObject.ammo.GetValue();
        playerObject.ammo.QuickSetValue((short)newAmmo);
        playerObject.currentPosition.QuickSetValue(swapTile);
        boardObject.currentPosition.QuickSetValue(null);
        EffectsEvent.NewAnimationList(true);
        EffectsEvent.Remove((int)boardObject, swapTile, true);
        EffectsEvent.AdjustAmmo(playerObject, ammoChange, true);
    }
    public override string GetActPrimaryTargetCoordinates() {
        return this.origin;
    }
    private string origin;
    public int swappingObject;
}
