using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace FENRIREX
{
	/// <summary>
	/// Base for a component that plays a definition's tweens, audio, animations, particles and
	/// custom playables together and raises onFinished once all of them report finished. Subclasses
	/// choose where the settings come from.
	/// </summary>
	[Serializable]
	public abstract class TSEffectsGroup : MonoBehaviour
	{
        /// <summary>
        /// When true, a selected state is also treated as hover. Being static, it affects every
        /// group.
        /// </summary>
        public static bool SelectIsAlsoHover = false;

        [ReadOnly, HideInInspector]
		public bool IsPlaying;
		[HideInInspector]
		public GameObject tweenTarget;
		[HideInInspector]
		public TSEffectGroupTriggerSettings triggerSettings;
		[HideInInspector]
		public TSEffectGroupEffectSettings effectSettings;
		[HideInInspector]
		public TSEffectsGroupDefinition definition;

        /// <summary>
        /// Keeps onFinished from firing twice in one play, whether from Update or OnDisable.
        /// </summary>
        private bool didTriggerFinished = false;
        private bool isInitialized = false;

        internal int mActive = 0;
        internal bool activated
        {
            get;
            set;
        }

		private bool isPlaying
		{
			get { return IsPlaying; }
			set { IsPlaying = value; }
		}

		private List<TSPlayableTweenObject> tweens = new List<TSPlayableTweenObject>();
		private List<TSPlayableAudioObject> audios = new List<TSPlayableAudioObject>();
		private List<TSPlayableAnimationObject> animations = new List<TSPlayableAnimationObject>();
		private List<TSPlayableParticleSystemObject> particleSystems = new List<TSPlayableParticleSystemObject>();
		private List<TSPlayableObject> customs = new List<TSPlayableObject>();

		[Space]
		public UnityEvent onFinished = new UnityEvent();

		[HideInInspector]
		public Guid editorGuid = Guid.NewGuid();



		/// <summary>
		/// Init runs here and in OnEnable and on every public entry, so a call made before Start
		/// still finds the playable lists filled.
		/// </summary>
		private void Start()
		{
			if (!isInitialized)
				Init();

			if (triggerSettings != null && triggerSettings.triggerCondition == CustomEventTriggerType.PlayOnStart)
				Play(true);
		}


        /// <summary>
        /// Init the TSEffectGroup component, this will automatically be called in Start(). However, there are time when initializing may need to be done before start occurs, therefore it can be called by the code to prematurely initialize the component.
        /// </summary>
        public void Init()
        {
            // Init is idempotent. A second call would append a duplicate playable for every
            // definition entry.
            if (isInitialized)
                return;

            //Ensure the tween target is set, default to the tween group's gameobject if it is null!
            if (tweenTarget == null)
                tweenTarget = gameObject;

            //Create all the userdata objects from the definition.
            for (int i = 0; i < definition.tweens.Count; i++)
                tweens.Add(new TSPlayableTweenObject(this, definition.tweens[i]));
            for (int i = 0; i < definition.audios.Count; i++)
                audios.Add(new TSPlayableAudioObject(this, definition.audios[i]));
            for (int i = 0; i < definition.animations.Count; i++)
                animations.Add(new TSPlayableAnimationObject(this, definition.animations[i]));
            for (int i = 0; i < definition.particleSystems.Count; i++)
                particleSystems.Add(new TSPlayableParticleSystemObject(this, definition.particleSystems[i]));
            for (int i = 0; i < definition.customs.Count; i++)
                customs.Add(new TSPlayableObject(this, definition.customs[i]));

            isInitialized = true;
        }


		public void Play(bool forward = true)
		{
			if (!isInitialized)
				Init();

            // Resets the active counter for this play. OnTweenFinished decrements it per finished
            // tween, so it can go negative.
            mActive = 0;
			EnableCondition enableCondition = GetSettingEnableCondition();
            // With the target inactive, EnableThenPlay activates it, PlayAnyway plays it inactive,
            // and any other setting reports finished at once and plays nothing.
            if (!tweenTarget.activeInHierarchy && enableCondition != EnableCondition.PlayAnyway)
            {
				if (enableCondition == EnableCondition.EnableThenPlay)
					tweenTarget.SetActive(true);
                else
                {
                    onFinished.Invoke();
                    return;
                }
            }

            // With no tweens nothing can finish in a direction, so a group with a disable setting
            // hides its target straight away.
            if (this.tweens.Count == 0)
            {
                if (GetSettingWhenFinished() != DisableCondition.DoNotDisable)
                    tweenTarget.SetActive(false);
            }
            else
            {
                activated = false;
                for (int i = 0, imax = this.tweens.Count; i < imax; ++i)
                    this.tweens[i].onTweenFinished = OnTweenFinished;
            }

            didTriggerFinished = false;
            isPlaying = true;
            for (int i = 0; i < tweens.Count; i++)
				tweens[i].Play(forward);
			for (int i = 0; i < audios.Count; i++)
				audios[i].Play(forward);
			for (int i = 0; i < animations.Count; i++)
				animations[i].Play(forward);
			for (int i = 0; i < particleSystems.Count; i++)
				particleSystems[i].Play(forward);
			for (int i = 0; i < customs.Count; i++)
				customs[i].Play(forward);
			}


        /// <summary>
        /// Reset all the tweens to the start. If a color tween is selected that is marked as AutoReset, that will also handled here.
        /// </summary>
        public void ResetToStart()
        {
            if (!isInitialized)
                Init();

            for (int i = 0; i < tweens.Count; i++)
                tweens[i].ResetToStart();
        }


        public void SkipToEnd()
        {
            if (!isInitialized)
                Init();

            for (int i = 0; i < tweens.Count; i++)
                tweens[i].SkipToEnd();
        }


        public void SampleTweens(float factor, bool isFinished)
        {
            if (!isInitialized)
                Init();

            for (int i = 0; i < tweens.Count; i++)
                tweens[i].SampleTween(factor, isFinished);
        }


        public void ForceStopManual()
        {
            if (!isInitialized)
                Init();

            isPlaying = false;
            didTriggerFinished = false;

            for (int i = 0; i < tweens.Count; i++)
                tweens[i].ForceStopManual();
            for (int i = 0; i < audios.Count; i++)
                audios[i].ForceStopManual();
            for (int i = 0; i < animations.Count; i++)
                animations[i].ForceStopManual();
            for (int i = 0; i < particleSystems.Count; i++)
                particleSystems[i].ForceStopManual();
            for (int i = 0; i < customs.Count; i++)
                customs[i].ForceStopManual();
        }

		private void Update()
		{
			if (isPlaying)
			{
				// In edit mode nothing advances, and onFinished is never raised from here.
				if (Application.isEditor && !Application.isPlaying)
				{
					return;
				}

				// The check runs before this frame's updates, and again when the whole group
				// finishes, so the target is hidden even if the tweens stop in the last frame.
				if (ShouldDisableTweenTargetBecauseFinished())
					tweenTarget.SetActive(false);

				for (int i = 0; i < tweens.Count; i++)
					tweens[i].Update();
				for (int i = 0; i < audios.Count; i++)
					audios[i].Update();
				for (int i = 0; i < animations.Count; i++)
					animations[i].Update();
				for (int i = 0; i < particleSystems.Count; i++)
					particleSystems[i].Update();
				for (int i = 0; i < customs.Count; i++)
					customs[i].Update();

				// Every playable must report finished. An empty group counts as finished on the
				// first Update.
				if (!didTriggerFinished && CheckIsFinished())
				{
					isPlaying = false;
					didTriggerFinished = true;

					if (ShouldDisableTweenTargetBecauseFinished())
						tweenTarget.SetActive(false);

					onFinished.Invoke();
				}
			}
		}


		/// <summary>
		/// When done playing, the tween GO can be disabled if the direction the tween played is the same direction 
		/// specified in the settings. When playing a multifaced switch, for example, we only want to disable it
		/// when the user shows a different view.
		/// </summary>
		/// <returns></returns>
		private bool ShouldDisableTweenTargetBecauseFinished()
		{
			//Ensure the collection exists or that the user even wants to auto disable the tween target.
			if (tweens == null || GetSettingWhenFinished() == DisableCondition.DoNotDisable)
				return false;

			bool wasAllFinished = true;
			bool wasAllSameDirection = true;

			for (int i = 0; i < tweens.Count; i++)
			{
				TSPlayableTweenObject t = tweens[i];
				if (t.IsPlaying)
				{
					wasAllFinished = false;
					break;
				}
				else
				{
					// Compares the enum values by number, so DisableCondition values must match
					// the tweens' play-direction values.
					if ((int)t.GetPlayDirection() != (int)GetSettingWhenFinished())
						wasAllSameDirection = false;
				}
			}

			if (wasAllFinished && wasAllSameDirection)
				return true;
			else
				return false;
		}


		/// <summary>
		/// Stops at the first unfinished playable and skips IsFinished on the rest.
		/// </summary>
		private bool CheckIsFinished()
		{
			bool isFinished = true;
			for (int i = 0; i < tweens.Count; i++)
			{
				if (!isFinished)
					break;
				isFinished = tweens[i].IsFinished();
			}
			for (int i = 0; i < audios.Count; i++)
			{
				if (!isFinished)
					break;
				isFinished = audios[i].IsFinished();
			}
			for (int i = 0; i < animations.Count; i++)
			{
				if (!isFinished)
					break;
				isFinished = animations[i].IsFinished();
			}
			for (int i = 0; i < particleSystems.Count; i++)
			{
				if (!isFinished)
					break;
				isFinished = particleSystems[i].IsFinished();
			}
			for (int i = 0; i < customs.Count; i++)
			{
				if (!isFinished)
					break;
				isFinished = customs[i].IsFinished();
			}

			return isFinished;
		}


		private void OnEnable()
		{
			if (!isInitialized)
				Init();

			if (triggerSettings != null && triggerSettings.triggerCondition == CustomEventTriggerType.PlayOnEnable)
				Play(true);
		}


		/// <summary>
		/// Skipping to the end may already have raised onFinished. The flag keeps this block from
		/// raising it a second time.
		/// </summary>
		private void OnDisable()
		{
			if (IsPlaying)
				SkipToEnd();

			if (GetSettingRaiseFinishedOnDisable())
			{
				isPlaying = false;

				//If no event has been triggered, trigger one now... (already triggered if skip to end of timeline occured)
				if (!didTriggerFinished)
				{
					didTriggerFinished = true;
					onFinished.Invoke();
				}
			}
		}

        private void OnTweenFinished()
        {
            --mActive;
        }

		/// <summary>
		/// Virtual so a subclass can override the effectSettings values. The base reads
		/// effectSettings and needs it to be non-null.
		/// </summary>
		public virtual EnableCondition GetSettingEnableCondition()
		{
			return effectSettings.ifTargetDisabledOnPlay;
		}

		public virtual DisableCondition GetSettingWhenFinished()
		{
			return effectSettings.whenFinished;
		}

		public virtual bool GetSettingRaiseFinishedOnDisable()
		{
			return effectSettings.raiseOnFinishedOnDisable;
		}
	}
}
