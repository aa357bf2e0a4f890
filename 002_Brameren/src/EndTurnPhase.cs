/// <summary>
/// A phase with no behaviour of its own; running it completes at once through Phase's empty default
/// routine.
/// </summary>
public class EndTurnPhase : Phase {
}
