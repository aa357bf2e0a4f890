using System;
using UnityEngine;

namespace FENRIREX
{
	/// <summary>
	/// Runtime side of one TSPlayableObjectDefinition entry of an effects group. The group plays,
	/// updates and stops it, and asks it each frame whether it finished. The base kind plays
	/// nothing and is always finished.
	/// </summary>
	public class TSPlayableObject
	{
		protected readonly TSEffectsGroup owner;

		public TSPlayableObject(TSEffectsGroup owner, TSPlayableObjectDefinition definition)
		{
			this.owner = owner;
		}

		public virtual void Play(bool forward)
		{
		}

		public virtual void Update()
		{
		}

		public virtual bool IsFinished()
		{
			return true;
		}

		public virtual void ForceStopManual()
		{
		}
	}

	/// <summary>
	/// Plays the tweens of a TSTweenFab on the group's target.
	/// </summary>
	public class TSPlayableTweenObject : TSPlayableObject
	{
		/// <summary>
		/// Called once each time all tweens of the preset have finished a play.
		/// </summary>
		public Action onTweenFinished;

		private readonly TSPlayableTweenObjectDefinition definition;
		private readonly TSTweenFabInstance instance;
		private bool isPlaying;
		private AnimationOrTween.Direction lastDirection = AnimationOrTween.Direction.Forward;

		public TSPlayableTweenObject(TSEffectsGroup owner, TSPlayableTweenObjectDefinition definition) : base(owner, definition)
		{
			this.definition = definition;
			instance = new TSTweenFabInstance(owner, definition.playDirection, definition.tweenFab);
		}

		/// <summary>
		/// True from Play until the preset's tweens have all finished, or it is stopped.
		/// </summary>
		public bool IsPlaying
		{
			get { return isPlaying; }
		}

		/// <summary>
		/// The direction the tweens last played in, after the preset's own direction is applied.
		/// </summary>
		public AnimationOrTween.Direction GetPlayDirection()
		{
			return lastDirection;
		}

		public override void Play(bool forward)
		{
			bool playsForward = (definition.playDirection == AnimationOrTween.Direction.Reverse) ? !forward : forward;
			lastDirection = playsForward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
			isPlaying = true;
			instance.PlayInternal(AnimationOrTween.TweenAction.Play, forward);
		}

		public override void Update()
		{
			instance.OnUpdate();
			if (isPlaying && instance.IsFinished)
			{
				isPlaying = false;
				if (onTweenFinished != null)
					onTweenFinished();
			}
		}

		public override bool IsFinished()
		{
			return instance.IsFinished;
		}

		public override void ForceStopManual()
		{
			isPlaying = false;
			instance.PlayInternal(AnimationOrTween.TweenAction.Stop, true);
		}

		/// <summary>
		/// Rewinds the tweens; a play in progress goes on from the start.
		/// </summary>
		public void ResetToStart()
		{
			instance.ResetTween();
		}

		/// <summary>
		/// Jumps every tween to its end; they report finished, so the next Update ends the play.
		/// </summary>
		public void SkipToEnd()
		{
			instance.SkipToEnd();
		}

		public void SampleTween(float factor, bool isFinished)
		{
			instance.SampleTweeners(factor, isFinished);
		}
	}

	/// <summary>
	/// Plays a sound by name through the game's audio hook; finished once the sound stopped.
	/// </summary>
	public class TSPlayableAudioObject : TSPlayableObject
	{
		private readonly TSPlayableAudioObjectDefinition definition;
		private object playingInstance;

		public TSPlayableAudioObject(TSEffectsGroup owner, TSPlayableAudioObjectDefinition definition) : base(owner, definition)
		{
			this.definition = definition;
		}

		public override void Play(bool forward)
		{
			Transform parent = definition.attachToTarget ? owner.tweenTarget.transform : null;
			playingInstance = FENRIREXSettings.RaiseOnPlayAudioStringEffect(definition.audioName, parent);
		}

		public override bool IsFinished()
		{
			return playingInstance == null || !FENRIREXSettings.RaiseIsPlayingAudioStringEffect(definition.audioName);
		}

		public override void ForceStopManual()
		{
			if (playingInstance != null)
				FENRIREXSettings.RaiseStopAudioStringEffect(playingInstance);
			playingInstance = null;
		}
	}

	/// <summary>
	/// Plays an Animation; finished once its clip's length has passed.
	/// </summary>
	public class TSPlayableAnimationObject : TSPlayableObject
	{
		private readonly TSPlayableAnimationObjectDefinition definition;
		private float timeRemaining;

		public TSPlayableAnimationObject(TSEffectsGroup owner, TSPlayableAnimationObjectDefinition definition) : base(owner, definition)
		{
			this.definition = definition;
		}

		public override void Play(bool forward)
		{
			if (definition.animation == null)
				return;
			definition.animation.Play();
			timeRemaining = (definition.animation.clip != null) ? definition.animation.clip.length : 0f;
		}

		public override void Update()
		{
			if (timeRemaining > 0f)
				timeRemaining -= Time.deltaTime;
		}

		public override bool IsFinished()
		{
			return timeRemaining <= 0f;
		}

		public override void ForceStopManual()
		{
			if (definition.animation != null)
				definition.animation.Stop();
			timeRemaining = 0f;
		}
	}

	/// <summary>
	/// Instantiates a particle system under the group's target and plays it; finished, and the
	/// instance removed, once its duration has passed.
	/// </summary>
	public class TSPlayableParticleSystemObject : TSPlayableObject
	{
		private readonly TSPlayableParticleSystemObjectDefinition definition;
		private ParticleSystem instance;
		private float timeRemaining;

		public TSPlayableParticleSystemObject(TSEffectsGroup owner, TSPlayableParticleSystemObjectDefinition definition) : base(owner, definition)
		{
			this.definition = definition;
		}

		public override void Play(bool forward)
		{
			if (definition.particleSystemPrefab == null)
				return;
			RemoveInstance();
			instance = UnityEngine.Object.Instantiate(definition.particleSystemPrefab, owner.tweenTarget.transform);
			instance.Play();
			timeRemaining = definition.particleSystemPrefab.main.duration;
		}

		public override void Update()
		{
			if (instance == null)
				return;
			timeRemaining -= Time.deltaTime;
			if (timeRemaining <= 0f)
				RemoveInstance();
		}

		public override bool IsFinished()
		{
			return instance == null;
		}

		public override void ForceStopManual()
		{
			RemoveInstance();
		}

		private void RemoveInstance()
		{
			if (instance != null)
				UnityEngine.Object.Destroy(instance.gameObject);
			instance = null;
		}
	}
}
