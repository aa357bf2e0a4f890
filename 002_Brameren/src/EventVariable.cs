public class EventVariableProperties<T1, T2> : EventVariableBase {
	public EventVariable<T1, T2> eventVariable;
	public T1 source;
	public T2 newValue;

	public EventVariableProperties(EventVariable<T1, T2> eventVariable, T1 source, T2 newValue) {
		this.eventVariable = eventVariable;
		this.source = source;
		this.newValue = newValue;
	}

	/// <summary>
	/// Defers the change: the stored source and value reach the variable only when Trigger is
	/// called.
	/// </summary>
	public override void Trigger() {
		eventVariable.TriggerOnValueChange(source, newValue);
	}
}
public abstract class EventVariableBase {
	public abstract void Trigger();
}
