/*
 * Removes an object's visual at once. Playing finalizes immediately, and both finalizing and
 * skipping destroy the animator's game object and clear its tile.
 */
using UnityEngine;

public class RemoveBoardObjectEffects : BaseEffects
{
	protected override void PlayAnimationSub()
	{
		FinalizeAnimation();
	}

	protected override void FinalizeAnimationSub()
	{
		Object.Destroy(animator.gameObject);
		animator.CurrentVisualTile = null;
	}

	protected override void SkipAnimationSub()
	{
		Object.Destroy(animator.gameObject);
		animator.CurrentVisualTile = null;
	}
}
