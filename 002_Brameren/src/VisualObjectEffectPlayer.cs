using System;
using System.Collections.Generic;
using IdentifierExtensions;
using FENRIREX;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class EventDataTrigger
{
	public string eventData;
	public TSEffectGroupsTrigger trigger;
}

public class VisualObjectEffectPlayer : MonoBehaviour
{
    /// <summary>
    /// Animator layer used to check trigger states: 2 for players, 1 otherwise; set in BindObject.
    /// </summary>
    private int LAYER_TRIGGERSTATES; 
    [SerializeField] private MountedAnimator mountedAnimator;
	public Animator animatorController;
    private BaseVisualBoardObject boundObject;

    [HideInInspector]
    public List<EventDataTrigger> eventDataTriggers = new List<EventDataTrigger>();

    private Dictionary<string, List<Action>> subscribedEvents = new Dictionary<string, List<Action>>();

    private void Awake()
    {
        // Layer 1 is forced to full weight so its states play.
        animatorController.SetLayerWeight(1, 1);
    }

    public void BindObject(BaseVisualBoardObject boundObject)
    {
        this.boundObject = boundObject;
        if (this.boundObject.boardObjectType == MapSpawnObjectType.Player)
        {
            LAYER_TRIGGERSTATES = 2;
        }
        else
        {
            LAYER_TRIGGERSTATES = 1;
        }
    }

    public void SubscribeToEffectEvent(string eventName, Action onPlayEffect)
    {
        if (!subscribedEvents.ContainsKey(eventName))
        {
            subscribedEvents.Add(eventName, new List<Action>());
        }

        subscribedEvents[eventName].Add(onPlayEffect);
    }

    public void UnsubscribeToEffectEvent(string eventName, Action onPlayEffect)
    {
        if (!subscribedEvents.ContainsKey(eventName))
        {
            return;
        }

        subscribedEvents[eventName].Remove(onPlayEffect);
    }

    /// <summary>
    /// Checks if an animation is playing for a specific event type.
    /// </summary>
    /// <param name="eventType">The event type</param>
    public bool IsAnimationPlaying(AnimationEventType eventType)
	{
		// Reads the animator bool named after the event type.
		return animatorController.GetBool(eventType.ToString());
	}

    public void SetIdleState(string param, bool value)
    {
        bool exists = false;
        foreach (AnimatorControllerParameter paramObj in animatorController.parameters)
        {
            if (paramObj.name == param)
            {
                exists = true;
                break;
            }
        }

        // Parameters missing from this controller are ignored, so shared code can set idle flags
        // on any object.
        if (!exists)
        {
            return;
        }
        animatorController.SetBool(param, value);
    }

	/// <summary>
	/// Uses an animation on the animator.
	/// </summary>
	/// <param name="eventType">The event to use and animate</param>
	public void PlayAnimation(AnimationEventType eventType)
	{
        string animName = eventType.ToString();

        bool exists = false;
        foreach (AnimatorControllerParameter paramObj in animatorController.parameters)
        {
            if (paramObj.name == animName)
            {
                exists = true;
                break;
            }
        }

        // Event types without a matching animator parameter are ignored, since setting a missing
        // trigger would warn.
        if (!exists)
        {
            return;
        }

        if (mountedAnimator != null && mountedAnimator.IsMounted)
        {
            // A mounted object moves through the mount animator only; Death also triggers the
            // mount but continues to the own animator.
            if (eventType == AnimationEventType.Move || eventType == AnimationEventType.SpawnTrapMove)
            {
                mountedAnimator.TriggerAnimMove();
                return;
            }
            else if (eventType == AnimationEventType.Death)
            {
                mountedAnimator.TriggerAnimDeath();
            }
        }

        AnimatedEventType animatedEventType = eventType.GetAttribute<AnimatedEventType>();

        // Clears a pending Idle so it cannot cancel the trigger set below.
        animatorController.ResetTrigger("Idle");

        if (animatorController.GetCurrentAnimatorStateInfo(LAYER_TRIGGERSTATES).IsName(animName))
        {
            // Already in this state and not heading to Idle: retriggering would restart it, so it
            // is skipped unless the event is marked exitToIdle.
            if (!animatorController.GetNextAnimatorStateInfo(LAYER_TRIGGERSTATES).IsName("Idle") && !animatedEventType.exitToIdle)
            {
                return;
            }
        }

        animatorController.SetTrigger(animName);
    }

	/// <summary>
	/// Stops the current animation playing on this object, returning it to idle.
	/// </summary>
	public void StopAnimation()
	{
		animatorController.SetTrigger("Idle");

		if (mountedAnimator != null && mountedAnimator.IsMounted)
		{
			mountedAnimator.TriggerAnimIdle();
		}
	}

	/// <summary>
	/// Checks if an event type has an animation in the controller.
	/// </summary>
	/// <param name="eventType">The event type to check for.</param>
	/// <returns>True if animation exists, otherwise false.</returns>
	public bool HasAnimation(AnimationEventType eventType)
	{
		string animName = eventType.ToString();
		foreach (var param in animatorController.parameters)
		{
			if (param.name == animName)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Skips an animation if running.
	/// </summary>
	/// <param name="eventType">The event type to skip</param>
	public void SkipAnimation(AnimationEventType eventType)
	{
		if (eventType == AnimationEventType.Death)
		{
			// Skipping Death sets its bool to true, while other events are cleared.
			animatorController.SetBool(eventType.ToString(), true);
		}
		else
		{
			animatorController.SetBool(eventType.ToString(), false);
		}
	}

	/// <summary>
	/// Gets the duration of a specific animation.
	/// </summary>
	/// <param name="eventType">The event type of the animation to check.</param>
	/// <returns>The duration of the animation in seconds.</returns>
	public float GetAnimationDuration(AnimationEventType eventType)
	{
		int layers = animatorController.layerCount;

		string animName = eventType.ToString();

		// The clip list does not depend on the layer, so the first name match wins on the first
		// pass.
		for (int i = 0; i < layers; i++)
		{
			var animatorAnimations = animatorController.runtimeAnimatorController.animationClips;
			foreach (var animation in animatorAnimations)
			{
				// Suffix match, so a clip with a prefix ending in the event name counts.
				if (!animation.name.EndsWith(animName))
                {
					continue;
				}

                return animation.length;
			}
		}

		return DEFAULT_ANIMATION_DURATION;
	}

	private const float DEFAULT_ANIMATION_DURATION = 1f;

	/// <summary>
	/// Sent by the animator, telling the board to play a sound
	/// </summary>
	/// <param name="data">Sound ID</param>
	public void OnPlaySound(string data)
	{
		if (AudioController.IsValidAudioID(data))
		{
			AudioController.Play(data);
		}
		else if (GalraTixSettings.Current == SingleSceneSingleton<GalraTixSettings>.Instance.Game)
		{
			Debug.LogWarning("Audio item with name '" + data + "' does not exist");
		}
	}

    /// <summary>
    /// Sent by the animator, telling the board to play an effect.
    /// </summary>
    /// <param name="data">Effect event data</param>
    public void OnPlayEffects(string data)
    {
        // Inspector triggers fire only while the bound object is visible; subscribed callbacks run
        // regardless.
        if (boundObject != null && boundObject.visible)
        {
            for (int i = 0; i < eventDataTriggers.Count; i++)
            {
                if (eventDataTriggers[i].eventData == data) {
                    eventDataTriggers[i].trigger.Trigger(true);
                }
            }
        }
        string[] effectSplit = data.Split('|');

        // Callbacks need data as "event|value"; anything else stops after the inspector triggers.
        if (effectSplit.Length != 2) { return; }

        if (subscribedEvents.ContainsKey(effectSplit[0]))
        {
            List<Action> triggeredEffects = subscribedEvents[effectSplit[0]];

            // Iterating backwards lets a callback unsubscribe itself without skipping the next
            // one.
            for (int i = triggeredEffects.Count -1; i >= 0; i--)
            {
                triggeredEffects[i].Invoke();
            }
        }
	}
}
