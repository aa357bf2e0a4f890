/*
 * Counts down by unscaled real time like the offline timer, but freezes while the board manager is
 * missing or stopGame is set.
 */
using UnityEngine;

public class TutorialTurnTimer : BaseTurnTimer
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
		if(BoardManager.Exists && !BoardManager.Instance.stopGame)
		{
			turnTimeLeft.value -= (previousTime - this.previousTime);
		}
		// previousTime advances even while frozen, so paused time is not subtracted when counting
		// resumes.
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
