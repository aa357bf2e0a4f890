/*
 * Effect event that attaches a PlayerObject to the HUD view bound to its player uid; running and
 * skipping do the same thing.
 */
using UnityEngine;

public class BindPlayerEffectsEvent : BaseEffectsEvent {
	public PlayerObject playerObject;
	public BindPlayerEffectsEvent(PlayerObject playerObject, bool queueAnimation) : base(queueAnimation) {
		this.playerObject = playerObject;
	}

	public override void RunAnimation() {
		HUDPlayerStatsView hud;
		// The player HUD is tried first; the opponent HUD is looked up only when no player HUD is
		// bound to this uid, and if neither exists nothing happens.
		if (IngameGUIManager.Instance.HUDViewController.TryGetBoundPlayerHud(playerObject.playerData.uid, out hud)) {
			hud.playerObject.value = playerObject;
		} else {
			HUDOpponentStatsView opponentHud;
			if (IngameGUIManager.Instance.HUDViewController.TryGetBoundOpponentHud(playerObject.playerData.uid, out opponentHud)) {
				opponentHud.playerObject.value = playerObject;
			}
		}
	}

	public override void SkipAnimation() {
		HUDPlayerStatsView hud;
		if (IngameGUIManager.Instance.HUDViewController.TryGetBoundPlayerHud(playerObject.playerData.uid, out hud)) {
			hud.playerObject.value = playerObject;
		} else {
			HUDOpponentStatsView opponentHud;
			if (IngameGUIManager.Instance.HUDViewController.TryGetBoundOpponentHud(playerObject.playerData.uid, out opponentHud)) {
				opponentHud.playerObject.value = playerObject;
			}
		}
	}
}
