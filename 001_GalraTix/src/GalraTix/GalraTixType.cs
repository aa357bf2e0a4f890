namespace GalraTix
{
    /// <summary>
    /// Scene names the game asks for by type; ToString() gives the scene name.
    /// </summary>
    public enum GalraTixType
    {
        LaunchScene,
    }
}
