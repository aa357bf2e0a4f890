namespace FENRIREX
{
    /// <summary>
    /// The input device families whose icons FENRIREXIconPlatform shows; Default covers every
    /// platform without icons of its own.
    /// </summary>
    public enum FENRIREXIconPlatformTypes
    {
        Default,
        KeyboardMouse,
        GAMEPAD,
        PS4,
        XboxOne,
        TVOS,
    }
}
