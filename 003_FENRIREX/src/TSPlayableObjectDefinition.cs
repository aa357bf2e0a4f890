using System;
using UnityEngine;

namespace FENRIREX
{
	/// <summary>
	/// One entry of a TSEffectsGroupDefinition. The base kind plays nothing and counts as finished
	/// at once; the tween, audio, animation and particle kinds add what they play.
	/// </summary>
	[Serializable]
	public class TSPlayableObjectDefinition
	{
		/// <summary>
		/// Label shown for the entry in the inspector list, kept up to date by UpdateName.
		/// </summary>
		[HideInInspector]
		public string name;
		[HideInInspector]
		public bool didSetDefaultValues;

		/// <summary>
		/// Gives an entry added in the inspector its starting values, once.
		/// </summary>
		public virtual void SetDefaultValues()
		{
			didSetDefaultValues = true;
		}

		/// <summary>
		/// Names the entry after its place in the list and what it plays, e.g. "0: Fade In".
		/// </summary>
		public void UpdateName(int index)
		{
			string content = GetContentName();
			name = string.IsNullOrEmpty(content) ? index.ToString() : index + ": " + content;
		}

		protected virtual string GetContentName()
		{
			return null;
		}
	}

	[Serializable]
	public class TSPlayableTweenObjectDefinition : TSPlayableObjectDefinition
	{
		/// <summary>
		/// The preset whose tween definitions are played on the group's target.
		/// </summary>
		public TSTweenFab tweenFab;
		/// <summary>
		/// Forward plays as asked, Reverse turns every request around, Toggle flips the tweens on
		/// each play.
		/// </summary>
		public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;

		public override void SetDefaultValues()
		{
			playDirection = AnimationOrTween.Direction.Forward;
			base.SetDefaultValues();
		}

		protected override string GetContentName()
		{
			return (tweenFab != null) ? tweenFab.name : null;
		}
	}

	[Serializable]
	public class TSPlayableAudioObjectDefinition : TSPlayableObjectDefinition
	{
		/// <summary>
		/// Played through the audio hook of FENRIREXSettings.
		/// </summary>
		public string audioName;
		/// <summary>
		/// Set: the sound is attached to the group's target instead of playing unattached.
		/// </summary>
		public bool attachToTarget;

		protected override string GetContentName()
		{
			return audioName;
		}
	}

	[Serializable]
	public class TSPlayableAnimationObjectDefinition : TSPlayableObjectDefinition
	{
		/// <summary>
		/// Played for the length of its clip.
		/// </summary>
		public Animation animation;

		protected override string GetContentName()
		{
			return (animation != null && animation.clip != null) ? animation.clip.name : null;
		}
	}

	[Serializable]
	public class TSPlayableParticleSystemObjectDefinition : TSPlayableObjectDefinition
	{
		/// <summary>
		/// Instantiated under the group's target on each play and removed after its duration.
		/// </summary>
		public ParticleSystem particleSystemPrefab;

		protected override string GetContentName()
		{
			return (particleSystemPrefab != null) ? particleSystemPrefab.name : null;
		}
	}
}
