/// <summary>
/// Three lookup choices; Get is 0, so it is the default value.
/// </summary>
public enum AutoGetType
{
    Get,
    GetInChildren,
    GetInParent,
}
