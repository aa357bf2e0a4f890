/// <summary>
/// Passes when the late variable's value, read anew on every IsValid call, equals the expected
/// value. If both are null it passes, if exactly one is null it fails, and otherwise Equals
/// decides. For example, a value of true checked against false fails.
/// </summary>
public class LateVariableEqualsCheck<T> : PreventiveChecks
{
    LateVariable<T> lateVariable;
    T valueCheck;

    public LateVariableEqualsCheck(LateVariable<T> lateVariable, T valueCheck)
    {
        this.lateVariable = lateVariable;
        this.valueCheck = valueCheck;
    }

    public bool IsValid()
    {
        T value = lateVariable.GetValue();

        if (value == null && valueCheck == null)
        {
            return true;
        }
        else if (value == null && valueCheck != null)
        {
            return false;
        }
        else if (value != null && valueCheck == null)
        {
            return false;
        }

        if (value.Equals(valueCheck))
        {
            return true;
        }

        return false;
    }
}
