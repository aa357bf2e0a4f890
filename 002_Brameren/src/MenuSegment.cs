/// <summary>
/// The main menu's swipe segments, by their index in the SwipeController, left to right.
/// </summary>
public enum MenuSegment
{
	Casino,
	TeamSelect,
	Play,
	Crew,
	More,
}
