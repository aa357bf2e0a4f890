using UnityEngine;
using System.Collections.Generic;

namespace FENRIREX {

	/// <summary>
	/// Holds a list of tween definitions, so presets of tweens can easily be
	/// added to any game object.
	/// </summary>
	public class TSTweenFab : MonoBehaviour {

		public List<UITweenerDefinition> tweeners;
		/// <summary>
		/// When set, OnDisable of the instance resets every tween to its start.
		/// </summary>
		public bool resetOnDisable = true;
		public bool resetOnInit = true;
		/// <summary>
		/// Passed to ResetToBeginningManual so a reset also applies the starting value at once.
		/// </summary>
		public bool sampleOnReset = true;
	}

	/// <summary>
	/// Runtime instance of a TSTweenFab, holding one tween per definition and playing them
	/// for the owning effects group.
	/// </summary>
	public class TSTweenFabInstance {

		private TSEffectsGroup owner;
		private TSTweenFab data;
		/// <summary>
		/// Raised once per tween when it starts playing and lowered in OnFinished.
		/// </summary>
		private int playingTweensCounter;

		private AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
		private List<TweenObject> tweeners = new List<TweenObject>();

		public TSTweenFabInstance (TSEffectsGroup owner, AnimationOrTween.Direction playDirection, TSTweenFab data)  
		{
			this.owner = owner;
			this.playDirection = playDirection;
			this.data = data;
			for (int i = 0; i < data.tweeners.Count; i++) {
				tweeners.Add (new TweenObject (owner, data.tweeners [i]));
			}
		}

		public void OnDisable ()
		{
			if (!data.resetOnDisable) {
				return;
			}

			ResetTween ();
		}

		public void ResetTween ()
		{
			for (int i = 0; i < tweeners.Count; i++) {
				if (tweeners [i] == null || tweeners [i].tween == null) {
					Debug.LogWarning ("Cannot ResetTween() because tween object is NULL! Please check if set up properly", owner);
					continue;
				}

				// Flags are cleared after the reset so IsFinished and IsPlaying describe the fresh
				// state.
				tweeners [i].tween.ResetToBeginningManual (data.sampleOnReset);
				tweeners [i].isPlaying = false;
				tweeners [i].isFinished = false;
			}
		}

		/// <summary>
		/// If the play direction is toggle, we toggle the animation. Otherwise,
		/// we play it forward or in reverse order depending on the play direction.
		/// </summary>
		public void PlayInternal (AnimationOrTween.TweenAction tweenAction, bool forward)
		{
			// Reverse direction flips the requested direction once for all tweens, so Play(true)
			// runs them all backwards.
			if (playDirection == AnimationOrTween.Direction.Reverse) {
				forward = !forward;
			}

			for (int i = 0; i < tweeners.Count; i++) {
				UITweener tween = tweeners [i].tween;

				if (tweenAction == AnimationOrTween.TweenAction.ResetToBeginning) {
					tween.ResetToBeginning ();
				} else if (tweenAction == AnimationOrTween.TweenAction.Stop) {
					tween.enabled = false;
				} else {
					if (tween != null) {
						// The listener is added only when the tween is not already playing, so
						// repeated play calls do not stack handlers or inflate the counter.
						if (!tweeners [i].isPlaying) {						
							//Adds the tween finished event, just to count if finished:
							if (tween.onFinished == null) {
								tween.onFinished = new UITweenerEvent ();
							}
							tween.onFinished.AddListener (OnFinished);
							tweeners [i].isPlaying = true;
							playingTweensCounter++;
						}
						tweeners [i].isFinished = false;

						// Activate the object if it's currently disabled
						if (!owner.activated && !owner.tweenTarget.activeSelf) {
							owner.activated = true;
							owner.tweenTarget.SetActive (true);
						}

						owner.mActive++;

						// Tween direction unspecified = simple toggle
						if (playDirection == AnimationOrTween.Direction.Toggle) {
							tween.Toggle ();
						} else {
							// Restart the tween if it's necessary
							if (owner.effectSettings.onActivation == ResetOnPlay.RestartTween ||
							   (owner.effectSettings.onActivation == ResetOnPlay.RestartIfNotPlaying && !IsPlaying)) {

								// A restarted tween is rewound before playing, then played again
								// below.
								tween.ResetToBeginning ();
								tween.Play (forward);
							}

							tween.Play (forward);
						}
					}
				}
			}
		}

		internal void OnUpdate ()
		{
			for (int i = 0; i < tweeners.Count; i++) {
				tweeners [i].tween.Update ();	
			}
		}

		private void OnFinished (UITweener tweener)
		{
			playingTweensCounter--;
			for (int i = 0; i < tweeners.Count; i++) {
				if (tweeners [i].tween == tweener) {
					tweeners [i].isPlaying = false;
					tweeners [i].isFinished = true;
					break;
				}
			}
			// Removed here so the next PlayInternal can add it again without a duplicate.
			tweener.onFinished.RemoveListener (OnFinished);
		}

		internal void SkipToEnd ()
		{
			for (int i = 0; i < tweeners.Count; i++) {
				tweeners [i].tween.SkipToEndManual (true);	
			}
		}

		internal void SampleTweeners (float factor, bool isFinished)
		{
			//Makes sure the factor will range between 0 ~ 1
			if (factor < 0) {
				factor = 0;
			} else if (factor > 1) {
				factor = 1;
			}
			for (int i = 0; i < tweeners.Count; i++) {
				tweeners [i].tween.Sample (factor, isFinished);	
			}
		}

		public bool IsFinished {
			get {
				for (int i = 0; i < tweeners.Count; i++) {
					if (!tweeners[i].isFinished) {
						return false;
					}
				}
				return true;
			}
		}

		public bool IsPlaying {
			get {
				for (int i = 0; i < tweeners.Count; i++) {
					if (tweeners[i].isPlaying) {
						return true;
					}
				}
				return false;
			}
		}

		[System.Serializable]
		public class TweenObject {

			public UITweener tween;
			public bool isPlaying;
			public bool isFinished;

			public TweenObject (TSEffectsGroup owner, UITweenerDefinition definition)
			{
				tween = definition.Create (owner);
				if (tween.onFinished == null) {
					tween.onFinished = new UITweenerEvent ();
				}
				tween.onFinished.AddListener (OnTweenFinished);
			}

			private void OnTweenFinished (UITweener tweener)
			{
				isFinished = true;
				isPlaying = false;
			}
		}
	}
}
