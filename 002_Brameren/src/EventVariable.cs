using System.Collections.Generic;

/// <summary>
/// A value owned by a source that raises onValueChange(source, oldValue, newValue) when it is set
/// to a different value, or on every set when triggerSameValue is true.
/// </summary>
public class EventVariable<T1, T2> {
	public delegate void EventDelegate(T1 source, T2 oldValue, T2 newValue);

	public readonly T1 source;
	readonly bool triggerSameValue;
	T2 currentValue;

	public event EventDelegate onValueChange;

	/// <summary>
	/// Subscribes to onValueChange and at once calls the handler with the current value (the old
	/// value is default), so a view shows the value without waiting for a change. Removing
	/// removes from onValueChange.
	/// </summary>
	public event EventDelegate onValueChangeImmediate {
		add {
			onValueChange += value;
			value(source, default(T2), currentValue);
		}
		remove {
			onValueChange -= value;
		}
	}

	public EventVariable(T1 source) : this(source, default(T2), false) {
	}

	public EventVariable(T1 source, T2 startValue) : this(source, startValue, false) {
	}

	public EventVariable(T1 source, T2 startValue, bool triggerSameValue) {
		this.source = source;
		this.currentValue = startValue;
		this.triggerSameValue = triggerSameValue;
	}

	public virtual T2 value {
		get {
			return currentValue;
		}
		set {
			if (!triggerSameValue && EqualityComparer<T2>.Default.Equals(currentValue, value)) {
				return;
			}
			TriggerOnValueChange(source, value);
		}
	}

	/// <summary>
	/// Stores newValue and raises onValueChange with the given source, whether or not the value
	/// changed.
	/// </summary>
	public void TriggerOnValueChange(T1 source, T2 newValue) {
		T2 oldValue = currentValue;
		currentValue = newValue;
		if (onValueChange != null) {
			onValueChange(source, oldValue, newValue);
		}
	}
}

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
