/*
 * The base component for visual effects tied to a board object. Bind subscribes to the object's
 * play and skip events and applies matching settings. OnPlayAnimation filters events by type,
 * checks the parameter count, parses the data, then runs the prepare and play hooks, while Update
 * ticks a timeout and the subclass update hook. An effect ends in FinalizeAnimation, called by a
 * subclass, by an effect player's "End" event, or by the timeout; it drops subscriptions,
 * schedules spawned effect groups for destruction and raises onAnimationFinished. A
 * running-animation counter on the board manager's collector goes up when play starts and down on
 * finalize or on destruction mid-play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IdentifierExtensions;
using FENRIREX;
using UnityEngine;

public abstract class BaseEffects : MonoBehaviour
{
	public delegate void AnimationEventDelegate(BaseEffects animation);

	/// <summary>
	/// The number of seconds an event may run before Update forces it to finalize.
	/// </summary>
	protected const float TIMEOUT_DURATION = 8f;

	protected const int PARTICLE_DISABLE_TIMER = 5;

	protected const int PARTICLE_DESTROY_TIMER = 7;

	/// <summary>
	/// When true, the effect players' "End" event finalizes this effect. Subclasses that finish on
	/// their own set it to false.
	/// </summary>
	protected bool skippable = true;

	private float timeoutRemaining;

	[HideInInspector]
	public BaseVisualBoardObject animator;

	[SerializeField]
	private string settingsKey;

	[SerializeField]
	private List<AnimationEventType> eventTypes;

	/// <summary>
	/// The minimum length of the event data array, checked before TryParseAnimationData so
	/// overrides can index up to paramsRequired - 1.
	/// </summary>
	protected int paramsRequired;

	private Type settingsType;

	private bool usesSettings;

	protected bool animationLooping;

	/// <summary>
	/// Non-null only while an event is playing, so it also serves as the busy flag that rejects
	/// overlapping events.
	/// </summary>
	protected EffectsEvent eventData;

	/// <summary>
	/// Effect groups created during the current play. FinalizeAnimation hands each one to a destroy
	/// timer and clears the list.
	/// </summary>
	private List<TSEffectsGroup> instances;

	private EffectsCollector AnimationCollector
	{
		get
		{
			// Null when no BoardManager exists in the scene.
			return (!SingleSceneSingleton<BoardManager>.Exists) ? null : SingleSceneSingleton<BoardManager>.Instance.AnimationCollector;
		}
	}

	/// <summary>
	/// Assigning a type is what turns on the settings lookup in Bind. Subclasses do it after
	/// base.Awake, because Awake resets usesSettings to false.
	/// </summary>
	protected Type SettingsType
	{
		set
		{
			settingsType = value;
			usesSettings = true;
		}
	}

	public event AnimationEventDelegate onAnimationFinished;

	private void TriggerOnAnimationFinished()
	{
		if (this.onAnimationFinished != null)
		{
			this.onAnimationFinished(this);
		}
	}

	protected TSEffectsGroup CreateEffectGroupInstance(TSEffectsGroup prefab, Transform parent)
	{
		// Hidden objects spawn nothing, and the caller gets null.
		if (!animator.visible)
		{
			return null;
		}
		if (eventData == null)
		{
			Debug.Log("Creating TSEffectGroup prefabs is only allowed when animation is running.");
			return null;
		}
		if (prefab == null)
		{
			return null;
		}
		// Each instance is recorded so FinalizeAnimation can time its destruction.
		TSEffectsGroup tSEffectsGroup = UnityEngine.Object.Instantiate(prefab, parent);
		instances.Add(tSEffectsGroup);
		tSEffectsGroup.Init();
		tSEffectsGroup.Play(true);
		return tSEffectsGroup;
	}

	protected virtual void Awake()
	{
		usesSettings = false;
		paramsRequired = 0;
		instances = new List<TSEffectsGroup>();
	}

	public void Bind(BaseVisualBoardObject animator)
	{
		this.animator = animator;
		BoardObject boardObject = animator.GetBoardObject();
		if (boardObject != null)
		{
			boardObject.onPlayAnimation += OnPlayAnimation;
			boardObject.onSkipAnimation += OnSkipAnimation;
		}
		if (!usesSettings)
		{
			return;
		}
		foreach (EffectsSettings effectSetting in animator.effectSettings)
		{
			Type type = effectSetting.GetType();
			// A setting applies only when its runtime type equals settingsType exactly and its key
			// is empty or equal to this component's key. Every match is parsed in turn, so a later
			// match overwrites values from an earlier one.
			if (!(type != settingsType) && (string.IsNullOrEmpty(effectSetting.settingsKey) || effectSetting.settingsKey.Equals(settingsKey)))
			{
				ParseSettingsSub(effectSetting);
			}
		}
	}

	private void OnDestroy()
	{
		if (animator != null)
		{
			BoardObject boardObject = animator.GetBoardObject();
			if (boardObject != null)
			{
				boardObject.onPlayAnimation -= OnPlayAnimation;
				boardObject.onSkipAnimation -= OnSkipAnimation;
			}
		}
		// An event destroyed mid-play never reached FinalizeAnimation, so its increment to the
		// shared counter is taken back here.
		if (eventData != null && SingleSceneSingleton<BoardManager>.Exists)
		{
			AnimationCollector.runningAnimations.value--;
		}
	}

	private void Update()
	{
		if (eventData != null)
		{
			timeoutRemaining -= Time.deltaTime;
			// After a forced finalize, UpdateAnimationSub still runs in the same frame, with
			// eventData already null.
			if (timeoutRemaining <= 0f)
			{
				Debug.LogError($"Animation timed out. Force finalized animation. Animaton type {eventData.eventType}");
				FinalizeAnimation();
			}
			UpdateAnimationSub();
		}
	}

	private void OnEndPlayingAnimation(EffectsEvent animationEvent)
	{
		EndPlayingAnimationSub();
		FinalizeAnimation();
	}

	private void OnPrepareAnimation()
	{
		// Subscribes to "End" only for skippable effects. FinalizeAnimation unsubscribes under the
		// same condition, so skippable should not change during a play.
		if (animator.effectPlayers != null && skippable)
		{
			foreach (VisualObjectEffectPlayer effectPlayer in animator.effectPlayers)
			{
				effectPlayer.SubscribeToEffectEvent("End", OnContinueEffect);
			}
		}
		animator.onSharedPositionOffsetChanged += OnSharedPositionOffsetChanged;
		PrepareAnimationSub();
	}

	private void OnContinueEffect()
	{
		FinalizeAnimation();
	}

	public void OnPlayAnimation(EffectsEvent animationEvent)
	{
		OnPlayAnimation(animationEvent, false);
	}

	/// <summary>
	/// ignoreEventTypes lets a composite run a child for events outside the child's own list.
	/// </summary>
	public void OnPlayAnimation(EffectsEvent animationEvent, bool ignoreEventTypes)
	{
		if (ignoreEventTypes || eventTypes.Contains(animationEvent.eventType))
		{
			// An event that arrives while another is playing is logged and dropped, not queued.
			if (eventData != null)
			{
				Debug.Log("Animation " + animationEvent.eventType + " is already playing");
			}
			else if (animationEvent.eventData.data.Length < paramsRequired)
			{
				Debug.Log("Too few params for animation " + animationEvent.eventType);
			}
			else
			{
				// Set before parsing and cleared again if parsing fails, so a rejected event
				// leaves the component idle.
				eventData = animationEvent;
				if (!TryParseAnimationData(animationEvent.eventData))
				{
					eventData = null;
					Debug.Log("Unsupported animation " + animationEvent.eventType);
				}
				else
				{
					// The counter is raised before the prepare and play hooks because
					// PlayAnimationSub may finalize at once, as ChangeStateEffects does, and that
					// lowers it again.
					timeoutRemaining = 8f;
					animator.latestEffectsEvent = eventData;
					AnimationCollector.runningAnimations.value++;
					OnPrepareAnimation();
					PlayAnimationSub();
				}
			}
		}
	}

	protected virtual void FinalizeAnimation()
	{
		FinalizeAnimationSub();
		if (animator.effectPlayers != null && skippable)
		{
			foreach (VisualObjectEffectPlayer effectPlayer in animator.effectPlayers)
			{
				effectPlayer.UnsubscribeToEffectEvent("End", OnContinueEffect);
			}
		}
		eventData = null;
		// Each group's destroy delay is its longest clip or particle duration. For example, a 1.2
		// s clip and a 3 s particle system give 3 s.
		foreach (TSEffectsGroup instance in instances)
		{
			float val = 0f;
			foreach (TSPlayableAnimationObjectDefinition animation in instance.definition.animations)
			{
				val = Math.Max(val, animation.animation.clip.length);
			}
			foreach (TSPlayableParticleSystemObjectDefinition particleSystem in instance.definition.particleSystems)
			{
				val = Math.Max(val, particleSystem.particleSystemPrefab.main.duration);
			}
			DestroyTimer.InstantiateTimer(instance.gameObject, null, val);
		}
		instances.Clear();
		animator.onSharedPositionOffsetChanged -= OnSharedPositionOffsetChanged;
		StopAnimatorAnimations();
		// Listeners run before the counter drops, and a composite parent may start its next child
		// inside this call.
		TriggerOnAnimationFinished();
		AnimationCollector.runningAnimations.value--;
	}

	private void OnSkipAnimation(EffectsEvent animationEvent)
	{
		// Skipping parses the data like play but never touches the timeout or the counter, and it
		// leaves eventData null at the end.
		if (!eventTypes.Contains(animationEvent.eventType))
		{
			return;
		}
		if (eventData != null)
		{
			Debug.Log("Animation " + animationEvent.eventType + " is already playing");
		}
		else if (animationEvent.eventData.data.Length < paramsRequired)
		{
			Debug.Log("Too few params for animation " + animationEvent.eventType);
		}
		else
		{
			eventData = animationEvent;
			if (!TryParseAnimationData(animationEvent.eventData))
			{
				eventData = null;
				Debug.Log("Unsupported animation " + animationEvent.eventType);
			}
			else
			{
				// SkipAnimatorAnimations reads eventData, so it must run before eventData is
				// cleared below.
				SkipAnimatorAnimations();
				SkipAnimationSub();
				eventData = null;
			}
		}
	}

	protected virtual void ForceIdleAnimation()
	{
		foreach (VisualObjectEffectPlayer effectPlayer in animator.effectPlayers)
		{
			effectPlayer.StopAnimation();
		}
	}

	protected virtual void PlayAnimatorAnimations(AnimationEventType eventType)
	{
		AnimatedEventType attribute = eventType.GetAttribute<AnimatedEventType>();
		// Events without an AnimatedEventType attribute, and idle-state events, play nothing here.
		if (attribute != null && animator.effectPlayers != null && !attribute.isIdleState)
		{
			VisualObjectEffectPlayer[] effectPlayers = animator.effectPlayers;
			foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in effectPlayers)
			{
				visualObjectEffectPlayer.PlayAnimation(eventType);
			}
		}
	}

	protected bool ContainsAnimation(AnimationEventType eventType)
	{
		if (animator.effectPlayers == null)
		{
			return false;
		}
		foreach (VisualObjectEffectPlayer effectPlayer in animator.effectPlayers)
		{
			if (effectPlayer.HasAnimation(eventType))
			{
				return true;
			}
		}
		return false;
	}

	protected virtual void StopAnimatorAnimations()
	{
		// Only looping animations are stopped explicitly; the others are left to run out.
		if (animationLooping && animator.effectPlayers != null)
		{
			VisualObjectEffectPlayer[] effectPlayers = animator.effectPlayers;
			foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in effectPlayers)
			{
				visualObjectEffectPlayer.StopAnimation();
			}
		}
	}

	protected virtual void SkipAnimatorAnimations()
	{
		if (eventData != null && animator.effectPlayers != null)
		{
			VisualObjectEffectPlayer[] effectPlayers = animator.effectPlayers;
			foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in effectPlayers)
			{
				visualObjectEffectPlayer.SkipAnimation(eventData.eventType);
			}
		}
	}

	protected virtual bool TryParseAnimationData(EffectsEventData animationData)
	{
		return true;
	}

	protected virtual void ParseSettingsSub(EffectsSettings uncastSettings)
	{
	}

	protected virtual void PrepareAnimationSub()
	{
	}

	protected virtual void PlayAnimationSub()
	{
	}

	protected virtual void UpdateAnimationSub()
	{
	}

	protected virtual void EndPlayingAnimationSub()
	{
	}

	protected virtual void FinalizeAnimationSub()
	{
	}

	protected virtual void SkipAnimationSub()
	{
	}

	protected virtual void OnSharedPositionOffsetChanged(Vector2 sharedPositionOffset)
	{
	}
}
