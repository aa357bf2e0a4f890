/*
 * Teleports the animator to a tile. It fades the renderers out, waits, snaps to the new tile, and
 * fades back in to the opacity it had before. The three steps run as chained sequences started on
 * this component. The per-frame update finishes the effect once the fade-in sets sequenceDone.
 * Finalizing and skipping both snap to the tile, so the object ends there either way.
 */
using System.Collections;
using UnityEngine;

public class TeleportEffects : BaseEffects
{
	private Tile tile;

	private VisualTile visualTile;

	private bool sequenceDone;

	[SerializeField]
	private float fadeOutDuration = 0.5f;

	[SerializeField]
	private float waitDuration = 0.5f;

	[SerializeField]
	private float fadeInDuration = 0.5f;

	protected override void Awake()
	{
		base.Awake();
		paramsRequired = 1;
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		tile = animationData.data[0] as Tile;
		if (tile == null)
		{
			return false;
		}
		visualTile = VisualTile.GetVisualTile(tile);
		return true;
	}

	protected override void PlayAnimationSub()
	{
		sequenceDone = false;
		// The visual tile is assigned at the start, even though the object only moves when FadeIn
		// begins.
		animator.CurrentVisualTile = visualTile;
		// The pre-fade opacity is saved here, because FadeOut drives it to zero.
		float renderOpacity = animator.GetRenderOpacity();
		Sequence fadeOutSequence = new CustomSequence(FadeOut);
		Sequence waitSequence = new WaitSequence(waitDuration);
		Sequence fadeInSequence = new CustomSequence<float>(FadeIn, renderOpacity);
		// Fade-out, then wait, then fade-in, each starting when the previous one ends.
		fadeOutSequence.AddFollowupSequence(waitSequence);
		waitSequence.AddFollowupSequence(fadeInSequence);
		fadeOutSequence.Start(this);
	}

	private IEnumerator FadeOut()
	{
		float startingOpacity = animator.GetRenderOpacity();
		float duration = 0f;
		while (true)
		{
			duration += UnityEngine.Time.deltaTime;
			if (duration > fadeOutDuration)
			{
				duration = fadeOutDuration;
			}
			// Linear fade. For example, with a 0.5 s duration and a starting opacity of 1, after
			// 0.25 s the factor is 0.5 and the opacity is 0.5.
			float durationFactor = duration / fadeOutDuration;
			float currentOpacity = startingOpacity * (1f - durationFactor);
			animator.SetRenderOpacity(currentOpacity);
			// The clamp above sets duration to exactly fadeOutDuration, so this exact comparison
			// does end the loop.
			if (duration == fadeOutDuration)
			{
				break;
			}
			yield return null;
		}
	}

	private IEnumerator FadeIn(float targetOpacity)
	{
		// The object moves while fully faded out, before it becomes visible again.
		VisualTile.SnapToTile(animator, tile, false);
		float duration = 0f;
		while (true)
		{
			duration += UnityEngine.Time.deltaTime;
			if (duration > fadeInDuration)
			{
				duration = fadeInDuration;
			}
			float durationFactor = duration / fadeInDuration;
			float currentOpacity = targetOpacity * durationFactor;
			animator.SetRenderOpacity(currentOpacity);
			if (duration == fadeInDuration)
			{
				break;
			}
			yield return null;
		}
		// Picked up by UpdateAnimationSub on a later frame, which then finalizes.
		sequenceDone = true;
	}

	protected override void UpdateAnimationSub()
	{
		if (sequenceDone)
		{
			FinalizeAnimation();
		}
	}

	protected override void FinalizeAnimationSub()
	{
		VisualTile.SnapToTile(animator, tile, false);
	}

	protected override void SkipAnimationSub()
	{
		VisualTile.SnapToTile(animator, tile, false);
	}
}
