/*
 * Counts down by real elapsed time, unaffected by time scale.
 */
using UnityEngine;

public class OfflineTurnTimer : BaseTurnTimer
{
	private float turnTime;
	private float previousTime;


	public override void Initialize(float turnTime)
	{
		this.turnTime = turnTime;
	}

	public override void StartSub()
	{
		turnTimeLeft.value = turnTime;
		previousTime = Time.unscaledTime;
	}

	public override void UpdateSub()
	{
		float previousTime = Time.unscaledTime;
		// Subtracts the unscaled seconds since the last update; at 10.0 then 10.25 it removes
		// 0.25. The value can drop below zero.
		turnTimeLeft.value -= (previousTime - this.previousTime);
		this.previousTime = previousTime;
	}

	public override bool IsFinished()
	{
		return turnTimeLeft.value <= 0;
	}

	public override bool IsInitializing()
	{
		return false;
	}
}
