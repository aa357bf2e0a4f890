/// <summary>
/// A deferred change to a variable; the target stays untouched until ChangeVariable runs.
/// </summary>
public interface VariableChange
{
	void ChangeVariable();
}
