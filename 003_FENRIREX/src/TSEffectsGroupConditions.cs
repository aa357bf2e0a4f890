namespace FENRIREX
{
	/// <summary>
	/// What Play does when the group's tween target is inactive.
	/// </summary>
	public enum EnableCondition
	{
		/// <summary>Plays nothing and reports finished at once.</summary>
		DoNothing,
		EnableThenPlay,
		PlayAnyway,
	}

	/// <summary>
	/// When a group hides its tween target after its tweens finished. The numbers match
	/// AnimationOrTween.Direction: the target is hidden once every tween played in that direction.
	/// </summary>
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Whether playing a tween preset first rewinds its tweens.
	/// </summary>
	public enum ResetOnPlay
	{
		RestartTween,
		RestartIfNotPlaying,
	}

	/// <summary>
	/// The event that plays an effects group; the paired event (press/release, hover enter/exit,
	/// select/deselect, drag/drop) plays it back when the trigger settings say so.
	/// </summary>
	public enum CustomEventTriggerType
	{
		PlayOnStart,
		PlayOnEnable,
		OnClick,
		OnPress,
		OnRelease,
		OnHoverEnter,
		OnHoverExit,
		OnSelect,
		OnDeselect,
		OnDrag,
		OnDrop,
	}
}
