/// <summary>
/// Sets a named boolean idle-state flag on each effect player from the event's two parameters, name
/// then value, and finalizes at once. An empty name rejects the event.
/// </summary>
public class ChangeStateEffects : BaseEffects
{
	private string stateParam;

	private bool stateValue;

	protected override void Awake()
	{
		base.Awake();
		paramsRequired = 2;
	}

	protected override bool TryParseAnimationData(EffectsEventData animationData)
	{
		stateParam = (animationData.data[0] as string);
		if (string.IsNullOrEmpty(stateParam))
		{
			return false;
		}
		stateValue = (bool)animationData.data[1];
		return true;
	}

	protected override void PlayAnimationSub()
	{
		if (animator.effectPlayers != null && skippable)
		{
			foreach (VisualObjectEffectPlayer effectPlayer in animator.effectPlayers)
			{
				effectPlayer.SetIdleState(stateParam, stateValue);
			}
		}
		FinalizeAnimation();
	}
}
