/// <summary>
/// The visualizer state an ExtraVisualEffects responds to.
/// </summary>
public enum VisualTrigger
{
	Focused,
	FocusedNotSelected,
	Selected,
	Unfocused,
	NothingFocussed,
}
