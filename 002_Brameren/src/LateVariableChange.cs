/*
 * Holds a target LateVariable and a value, and writes that value into it only when ChangeVariable
 * runs.
 */
using UnityEngine;

public class LateVariableChange<T> : VariableChange
{
    public LateVariable<T> valueToChange;
    public T newValue;
    public LateVariableChange(LateVariable<T> valueToChange, T newValue)
    {
        this.valueToChange = valueToChange;
        this.newValue = newValue;
    }
    public void ChangeVariable()
    {
        // The constructor only stores the target and value, so the variable is untouched until
        // this call.
        valueToChange.QuickSetValue(newValue);
    }
}
