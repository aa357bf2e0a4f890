/// <summary>
/// Each member's value equals the number in its name, so (int)X128 is 128 and (int)X648 is 648.
/// </summary>
public enum IconSizeTypes
{
    X16 = 16,
    X32 = 32,
    X64 = 64,
    X128 = 128,
    X256 = 256,
    X512 = 512,
    X648 = 648,
    X1024 = 1024,
}
