/// <summary>
/// Holds an effect event's payload as an untyped array filled through params arguments.
/// </summary>
public class EffectsEventData {
	public object[] data;

	public EffectsEventData(params object[] data) {
        this.data = data;
    }
}
