namespace AnimationOrTween
{
	/// <summary>
	/// Play direction of a tween preset. The numbers are compared with DisableCondition's, so a
	/// group can hide its target after playing in one direction.
	/// </summary>
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What a tween preset instance does with its tweens when asked to play.
	/// </summary>
	public enum TweenAction
	{
		Play,
		ResetToBeginning,
		Stop,
	}
}
