/*
 * Shows or hides the animator's renderers from two data items: a bool, where true enables them,
 * and a list of UIDs passed when disabling. It finishes at once, so playing and skipping apply the
 * same change. On start, objects already invisible to some UIDs have their renderers disabled for
 * them.
 */
using System.Collections.Generic;

public class ToggleVisibilityEffects : BaseEffects
{
	private bool toggleValue;

	private List<long> uids;

	protected override void Awake()
	{
		base.Awake();
		paramsRequired = 2;
	}

	/// <summary>
	/// Restores existing invisibility when the effect component starts, before any toggle event
	/// plays.
	/// </summary>
	private void Start()
	{
		if (animator != null)
		{
			BoardObject boardObject = animator.GetBoardObject();
			if (boardObject != null && boardObject.invisibleToUIDs.Count > 0)
			{
				animator.DisableRenderers(boardObject.invisibleToUIDs);
			}
		}
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		// Both items are cast directly, so the wrong types throw instead of failing the parse.
		toggleValue = (bool)animationData.data[0];
		uids = (List<long>)animationData.data[1];
		return true;
	}

	protected override void PlayAnimationSub()
	{
		if (toggleValue)
		{
			animator.EnableRenderers();
		}
		else
		{
			animator.DisableRenderers(uids);
		}
		FinalizeAnimation();
	}

	protected override void SkipAnimationSub()
	{
		if (toggleValue)
		{
			animator.EnableRenderers();
		}
		else
		{
			animator.DisableRenderers(uids);
		}
	}
}
