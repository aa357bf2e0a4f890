/*
 * Finds a player's gear by index and raises its disabled event, using the player id and index that
 * EffectsEvent.DisableGear packs into the data.
 */
using UnityEngine;
using LinqExtensions;

public class DisableGearEffects : BaseEffects {
	private PlayerObject playerObject;
	private int gearIndex;

	protected override void Awake() {
		base.Awake();

		paramsRequired = 2;
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData) {
		// data[0] is the player id, converted to a BoardObject and then cast down to PlayerObject.
		playerObject = (PlayerObject)(BoardObject)(int)animationData.data[0];

		gearIndex = (int)animationData.data[1];
		return true;
	}

	protected override void PlayAnimationSub() {
		FinalizeAnimation();
	}

	protected override void FinalizeAnimationSub() {
		BaseGear gear = playerObject.gears.FindSafe<BaseGear>(i => i.gearIndex == gearIndex);
		gear.TriggerOnGearDisabled();
	}
}
