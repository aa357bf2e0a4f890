/// <summary>
/// Holds a current value with its previous and default values, plus a pending value that takes
/// effect only through FinalizeValue, which then raises onValueChange with the old value, the new
/// value and any extra data. QuickSetValue commits a value at once, passing the stored extra data,
/// and discards anything pending.
/// </summary>
public class LateVariable<T>
{
	private T defaultValue;
	private T previousValue;
	private T currentValue;

	private object[] extraData;

	private bool setNewValue;
	private T newValue;

	public LateVariable(T startValue) {
		currentValue = startValue;
		defaultValue = startValue;
		setNewValue = false;
	}

	// Getter functions
	public T GetValue() {
		return currentValue;
	}
	public T GetPreviousValue() {
		return previousValue;
	}
	public T GetDefaultValue() {
		return defaultValue;
	}
	public T GetNewValue() {
		// Gives the value that FinalizeValue would produce: the pending value if one is flagged,
		// otherwise the current one.
		if (!setNewValue) return GetValue();
		return newValue;
	}

	// Immediate setters, can be used for instant changes
	public void QuickSetValue(T setValue) {
		previousValue = currentValue;
		currentValue = setValue;
		TriggerOnValueChange(previousValue, currentValue, extraData);
		extraData = null;
		newValue = default(T);
		setNewValue = false;
	}

	// OnValueChange event
	public delegate void EventDelegate(T oldValue, T newValue, object[] extraData);
	public event EventDelegate onValueChange;
	void TriggerOnValueChange(T oldValue, T newValue, object[] extraData) {
		if (onValueChange != null) {
			onValueChange(oldValue, newValue, extraData);
		}
	}

	// Resolve the value and trigger the value-change event (If changed)
	public void FinalizeValue()
	{
		// Does nothing without a flagged pending value. Old and new values are not compared, so an
		// equal pending value still raises the event.
		if (!setNewValue) return;

		previousValue = currentValue;
		currentValue = newValue;

		TriggerOnValueChange(previousValue, currentValue, extraData);

		extraData = null;
		newValue = default(T);
		setNewValue = false;
	}
	
	// Convenient for setting a manual-death character to his default state
	public void RevertToDefault() {
		// Only the current value changes here: previousValue is kept and no event is raised.
		currentValue = defaultValue;
	}

	public VariableChange CreateValueChangeObject(T newValue = default) {
		return new LateVariableChange<T>(this, newValue);
	}
}
