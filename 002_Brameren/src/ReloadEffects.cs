/*
 * Plays the reload animation and sends the ammo change to the owning player's UI. It then finishes
 * after a half-second countdown run by the per-frame update. Skipping only sends the ammo change.
 */
using System;

public class ReloadEffects : BaseEffects
{
	private int ammoDifference;

	private float time = 0.5f;

	protected override void Awake()
	{
		base.Awake();
		paramsRequired = 1;
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		// The single data item is converted to an int. A null item gives 0, and non-numeric text
		// throws instead of making the parse fail.
		ammoDifference = Convert.ToInt32(animationData.data[0]);
		return true;
	}

	protected override void PlayAnimationSub()
	{
		PlayAnimatorAnimations(AnimationEventType.Reload);
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		if (playerObject != null)
		{
			playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
		}
	}

	protected override void SkipAnimationSub()
	{
		PlayerObject playerObject = animator.GetBoardObject() as PlayerObject;
		if (playerObject != null)
		{
			playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, ammoDifference);
		}
	}

	protected override void UpdateAnimationSub()
	{
		time -= UnityEngine.Time.deltaTime;
		if (time <= 0f)
		{
			FinalizeAnimation();
		}
	}
}
