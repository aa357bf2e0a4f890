/// <summary>
/// Struct that carries one AIType value as its only field.
/// </summary>
public struct ChangeAIData
{
    public AIType aiType;
}
