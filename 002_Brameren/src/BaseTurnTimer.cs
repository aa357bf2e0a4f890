/*
 * Runs a turn countdown as a template for subclasses. Start sets timerState before calling
 * StartSub. Stop calls StopSub before clearing timerState. Update calls UpdateSub only while the
 * timer is on and IsInitializing returns false. Listeners follow time left and the running flag
 * through the Add and Remove methods. Those methods subscribe to the onValueChange of the matching
 * EventVariable.
 */
using UnityEngine;

public abstract class BaseTurnTimer
{
	public EventVariable<BaseTurnTimer, float> turnTimeLeft;

	public EventVariable<BaseTurnTimer, bool> timerState;

	public EventVariable<BaseTurnTimer, bool> muted;


	public BaseTurnTimer()
	{
		// A new timer starts with zero time left, muted set to true and stopped.
		turnTimeLeft = new EventVariable<BaseTurnTimer, float>(this, 0);
		muted = new EventVariable<BaseTurnTimer, bool>(this, true);
		timerState = new EventVariable<BaseTurnTimer, bool>(this, false);
	}

	public void Start()
	{
		// timerState is raised before StartSub runs. On Stop it is lowered only after StopSub.
		timerState.value = true;
		StartSub();
	}

	public void Stop()
	{
		StopSub();
		timerState.value = false;
	}

	public void Update()
	{
		if (!timerState.value)
		{
			return;
		}

		if (IsInitializing())
		{
			return;
		}

		UpdateSub();
	}

	public bool IsPlaying()
	{
		return timerState.value;
	}

	public virtual void StartSub()
	{

	}

	public virtual void StopSub()
	{

	}

	public virtual void UpdateSub()
	{

	}

	public abstract void Initialize(float turnTime);

	public abstract bool IsInitializing();

	public abstract bool IsFinished();

	public void AddTimeEvent(EventVariable<BaseTurnTimer, float>.EventDelegate onTimeLeftChange)
	{
		this.turnTimeLeft.onValueChange += onTimeLeftChange;
	}

	public void RemoveTimeEvent(EventVariable<BaseTurnTimer, float>.EventDelegate onTimeLeftChange)
	{
		turnTimeLeft.onValueChange -= onTimeLeftChange;
	}

	public void AddTimerStartStopEvent(EventVariable<BaseTurnTimer, bool>.EventDelegate onTimerStateChange)
	{
		timerState.onValueChange += onTimerStateChange;
	}

	public void RemoveTimerStartStopEvent(EventVariable<BaseTurnTimer, bool>.EventDelegate onTimerStateChange)
	{
		timerState.onValueChange -= onTimerStateChange;
	}
}
