/// <summary>
/// Holds nine string constants whose values all begin with "Sfx", and because they are const, each
/// value is copied into calling code at compile time, so code that uses them must be rebuilt after
/// a value changes.
/// </summary>
public static class AudioKeys
{
    public const string RESULTSSCREEN_CREATE_GOLD_PARTICLES = "SfxParticlesGold";
    public const string RESULTSSCREEN_CREATE_EXP_PARTICLES = "SfxParticlesExp";
    public const string RESULTSSCREEN_CREATE_FAME_PARTICLES = "SfxParticlesFame";
    public const string RESULTSSCREEN_SHUFFLE_PLAYERS = "SfxShufflePlayers";
    public const string SWIPECONTROLLER_AUTO_NAVIGATE = "SfxSwipecontrollerAutoNavigate";
    public const string CLASSSCREEN_SELECT_CLASS = "SfxClassSelect";
    public const string EMOTE_APPEAR = "SfxEmoteAppear";
    public const string STRONGBOX_OPEN = "SfxRewardScreenStrongboxShootLock";
    public const string CARDPACK_OPEN = "SfxOpenPokercardBox";
}
