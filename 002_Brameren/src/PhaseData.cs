/// <summary>
/// Wraps a single PhaseType; a default instance holds Resolve, value 0.
/// </summary>
public struct PhaseData
{
	public PhaseType phaseType;
}
