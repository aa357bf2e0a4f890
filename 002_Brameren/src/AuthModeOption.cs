/// <summary>
/// Three authentication options; Auth is 0, so it is the default value.
/// </summary>
public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss,
}
