using UnityEngine;

namespace FENRIREX
{
	/// <summary>
	/// Runtime tween made from a UITweenerDefinition for the target of a TSEffectsGroup. It keeps a
	/// factor from 0 (start) to 1 (end) that Update moves by the frame time over the definition's
	/// duration, forward or back, and hands it to OnUpdate, the point where each tween kind applies
	/// its value. It is not a component: its owner's playables call Update every frame.
	/// </summary>
	public abstract class UITweener
	{
		/// <summary>
		/// Raised with this tween when it reaches the end of its direction, or is skipped there.
		/// </summary>
		public UITweenerEvent onFinished = new UITweenerEvent ();

		/// <summary>
		/// Update moves the tween only while this is set; Play sets it, finishing clears it.
		/// </summary>
		public bool enabled;

		protected readonly TSEffectsGroup owner;
		private readonly UITweenerDefinition definition;

		private float factor;
		private bool forward = true;
		/// <summary>
		/// Cleared by a reset: the next Update starts from the start of the play direction and
		/// waits out the delay first.
		/// </summary>
		private bool started;
		private float delayRemaining;

		protected UITweener (TSEffectsGroup owner, UITweenerDefinition definition)
		{
			this.owner = owner;
			this.definition = definition;
		}

		/// <summary>
		/// The object the tween changes: the owner's tween target, else the owner itself.
		/// </summary>
		public Transform transform {
			get { return (owner.tweenTarget != null) ? owner.tweenTarget.transform : owner.transform; }
		}

		/// <summary>
		/// Plays from where the tween stands toward the end (forward) or the start (reverse).
		/// </summary>
		public void Play (bool forward)
		{
			this.forward = forward;
			enabled = true;
		}

		/// <summary>
		/// Turns the tween around: one that went forward and left the start goes back, anything
		/// else goes forward.
		/// </summary>
		public void Toggle ()
		{
			Play (!(forward && factor > 0f));
		}

		/// <summary>
		/// Rewinds without applying the value: the next update starts from the start of the
		/// direction played then, so a reset followed by Play in the other direction runs in full.
		/// </summary>
		public void ResetToBeginning ()
		{
			ResetToBeginningManual (false);
		}

		/// <summary>
		/// Rewinds to the start of the current direction (0 forward, 1 reverse) and, when asked,
		/// applies that value at once.
		/// </summary>
		public void ResetToBeginningManual (bool sample)
		{
			started = false;
			factor = forward ? 0f : 1f;
			if (sample)
				Sample (factor, false);
		}

		/// <summary>
		/// Jumps to the end of the current direction, stops and raises onFinished.
		/// </summary>
		public void SkipToEndManual (bool sample)
		{
			started = true;
			factor = forward ? 1f : 0f;
			if (sample)
				Sample (factor, true);
			Finish ();
		}

		/// <summary>
		/// Applies the tween at a factor (0 start, 1 end) without moving its play position.
		/// </summary>
		public void Sample (float factor, bool isFinished)
		{
			OnUpdate (Mathf.Clamp01 (factor), isFinished);
		}

		public void Update ()
		{
			if (!enabled)
				return;

			float delta = definition.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

			if (!started) {
				started = true;
				factor = forward ? 0f : 1f;
				delayRemaining = definition.delay;
			}

			if (delayRemaining > 0f) {
				delayRemaining -= delta;
				if (delayRemaining > 0f)
					return;
				// The part of the frame left after the delay still moves the tween.
				delta = -delayRemaining;
				delayRemaining = 0f;
			}

			float step = (definition.duration > 0f) ? delta / definition.duration : 1f;
			factor += forward ? step : -step;

			if (definition.style == UITweenerDefinition.Style.Loop) {
				// Wraps around, e.g. 1.2 forward becomes 0.2 and -0.2 in reverse becomes 0.8.
				factor -= Mathf.FloorToInt (factor);
			} else if (definition.style == UITweenerDefinition.Style.PingPong && (factor > 1f || factor < 0f)) {
				// Bounces off the end it passed and turns around, e.g. 1.2 forward becomes 0.8
				// going back.
				factor = (factor > 1f) ? 2f - factor : -factor;
				forward = !forward;
			} else if (forward ? factor >= 1f : factor <= 0f) {
				factor = Mathf.Clamp01 (factor);
				Sample (factor, true);
				Finish ();
				return;
			}

			Sample (factor, false);
		}

		private void Finish ()
		{
			enabled = false;
			if (onFinished != null)
				onFinished.Invoke (this);
		}

		/// <summary>
		/// Applies the tween's value for a factor from 0 (from) to 1 (to).
		/// </summary>
		protected abstract void OnUpdate (float factor, bool isFinished);
	}
}
