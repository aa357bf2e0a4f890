/// <summary>
/// Runs every value through the ValueCheck delegate before EventVariable stores it, the start value
/// included, so the check can clamp or replace any value. Equality checks and change events then
/// see only the checked result.
/// </summary>
public class ControlledEventVariable<T1, T2> : EventVariable<T1, T2> {
	public delegate T2 ValueCheck(T1 source, T2 value);

	readonly ValueCheck valueCheck;

	public ControlledEventVariable(T1 source, T2 startValue, ValueCheck valueCheck)
		: base(source, valueCheck.Invoke(source, startValue), false) {
		this.valueCheck = valueCheck;
	}

	public ControlledEventVariable(T1 source, T2 startValue, bool triggerSameValue, ValueCheck valueCheck)
		: base(source, valueCheck.Invoke(source, startValue), triggerSameValue) {
		this.valueCheck = valueCheck;
	}

	public override T2 value {
		get {
			return base.value;
		}
		set {
			base.value = valueCheck.Invoke(source, value);
		}
	}
}
