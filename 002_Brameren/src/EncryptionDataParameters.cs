/// <summary>
/// Three byte constants, 0 to 2, for Mode, Secret1 and Secret2; const values are compiled into each
/// caller.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}
