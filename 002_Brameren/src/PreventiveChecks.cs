/// <summary>
/// Contract for types that report through IsValid whether their state passes.
/// </summary>
public interface PreventiveChecks
{
	bool IsValid();	
}
