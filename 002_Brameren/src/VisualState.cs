/// <summary>
/// How an ActionVisualizer shows its tiles. None is the state of a fresh visualizer that shows
/// nothing yet, so the first SetVisualState to any other state builds its visuals.
/// </summary>
public enum VisualState
{
	None,
	Focussed,
	Unfocussed,
	NothingFocussed,
}
