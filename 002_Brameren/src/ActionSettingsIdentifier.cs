/// <summary>
/// Enumerates action setting kinds as explicit short values from 1 to 57, each tagged with an
/// identifier string; the default value 0 names no member, and member order carries no meaning.
/// </summary>
public enum ActionSettingsIdentifier : short
{
    /// <summary>
    /// Nothing is 1, not 0, so a zeroed value of this type is distinct from Nothing.
    /// </summary>
    [IdentifierExtensions.Identifier("Nothing")]
    Nothing = 1,
    [IdentifierExtensions.Identifier("Invalid")]
    Invalid = 2,
    [IdentifierExtensions.Identifier("Death")]
    Death = 3,
    [IdentifierExtensions.Identifier("Push")]
    Push = 4,
    [IdentifierExtensions.Identifier("Struggle")]
    Struggle = 5,
    [IdentifierExtensions.Identifier("Remove")]
    Remove = 6,
    [IdentifierExtensions.Identifier("Bleed")]
    Bleed = 7,
    /// <summary>
    /// The member is Score but its identifier is ScorePlus, paired with ScoreMin at 11, so lookups
    /// by string need ScorePlus.
    /// </summary>
    [IdentifierExtensions.Identifier("ScorePlus")]
    Score = 8,
    [IdentifierExtensions.Identifier("Bound")]
    Bound = 9,
    [IdentifierExtensions.Identifier("MountHorse")]
    MountHorse = 10,
    [IdentifierExtensions.Identifier("ScoreMin")]
    ScoreMin = 11,
    [IdentifierExtensions.Identifier("Poison")]
    Poison = 12,
    [IdentifierExtensions.Identifier("PushRandom")]
    PushRandom = 13,
    [IdentifierExtensions.Identifier("Stuck")]
    Stuck = 14,
    [IdentifierExtensions.Identifier("Show")]
    Show = 15,
    [IdentifierExtensions.Identifier("Hide")]
    Hide = 16,
    [IdentifierExtensions.Identifier("Knockback")]
    Knockback = 17,
    [IdentifierExtensions.Identifier("CustomTrigger")]
    CustomTrigger = 18,
    /// <summary>
    /// Value 19 is skipped, so Punish is 20 and casting 19 gives an unnamed value.
    /// </summary>
    [IdentifierExtensions.Identifier("Punish")]
    Punish = 20,
    [IdentifierExtensions.Identifier("Confuse")]
    Confuse = 21,
    [IdentifierExtensions.Identifier("SleepSpores")]
    SleepSpores = 22,
    [IdentifierExtensions.Identifier("Forfeit")]
    Forfeit = 23,
    [IdentifierExtensions.Identifier("StrugglePoison")]
    StrugglePoison = 24,
    [IdentifierExtensions.Identifier("ArrowUp")]
    ArrowUp = 25,
    /// <summary>
    /// The member is Scare while its identifier is GhostParalyze; compare IntimidateParalyze at 30,
    /// whose name and string match.
    /// </summary>
    [IdentifierExtensions.Identifier("GhostParalyze")]
    Scare = 26,
    [IdentifierExtensions.Identifier("SpearUp")]
    SpearUp = 27,
    [IdentifierExtensions.Identifier("PassiveThickSkin")]
    PassiveThickSkin = 28,
    [IdentifierExtensions.Identifier("PassiveReflexes")]
    PassiveReflexes = 29,
    [IdentifierExtensions.Identifier("IntimidateParalyze")]
    IntimidateParalyze = 30,
    [IdentifierExtensions.Identifier("DeathClean")]
    DeathClean = 31,
    /// <summary>
    /// Death, DeathClean and StruggleDeath are three distinct values, so a check for Death alone
    /// does not cover the other two.
    /// </summary>
    [IdentifierExtensions.Identifier("StruggleDeath")]
    StruggleDeath = 32,
    [IdentifierExtensions.Identifier("ActiveComeback")]
    ActiveComeback = 33,
    [IdentifierExtensions.Identifier("Burn")]
    Burn = 34,
    [IdentifierExtensions.Identifier("MineUp")]
    MineUp = 35,
    [IdentifierExtensions.Identifier("RemoveLate")]
    RemoveLate = 36,
    [IdentifierExtensions.Identifier("CustomTriggerBuffalo")]
    CustomTriggerBuffalo = 37,
    [IdentifierExtensions.Identifier("CustomTriggerMine")]
    CustomTriggerMine = 38,
    /// <summary>
    /// These two keep underscores in both name and identifier, unlike the rest.
    /// </summary>
    [IdentifierExtensions.Identifier("ActionRelay_Bleed_Point")]
    ActionRelay_Bleed_Point = 39,
    [IdentifierExtensions.Identifier("ActionRelay_Burn_Point")]
    ActionRelay_Burn_Point = 40,
    [IdentifierExtensions.Identifier("KnifeUp")]
    KnifeUp = 41,
    [IdentifierExtensions.Identifier("ActiveSabotage")]
    ActiveSabotage = 42,
    [IdentifierExtensions.Identifier("PassiveSwindle")]
    PassiveSwindle = 43,
    [IdentifierExtensions.Identifier("ParticleSaw")]
    ParticleSaw = 44,
    [IdentifierExtensions.Identifier("BoundInfinite")] 
    BoundInfinite = 45,
    [IdentifierExtensions.Identifier("CustomTriggerSlumbraPlant")] 
    CustomTriggerSlumbraPlant = 46,
    [IdentifierExtensions.Identifier("Attack")]
    Attack = 47,
    [IdentifierExtensions.Identifier("AttemptingComeback")]
    AttemptingComeback = 48,
    [IdentifierExtensions.Identifier("ScorePoints")]
    ScorePoints = 49,
    [IdentifierExtensions.Identifier("SuicideScorePoints")]
    SuicideScorePoints = 50,
    [IdentifierExtensions.Identifier("DidExplodingDamage")]
    DidExplodingDamage = 51,
    [IdentifierExtensions.Identifier("Reflexed")]
    Reflexed = 52,
    [IdentifierExtensions.Identifier("SurvivedExplosion")]
    SurvivedExplosion = 53,
    [IdentifierExtensions.Identifier("Struggling")]
    Struggling = 54,
    [IdentifierExtensions.Identifier("DidPush")]
    DidPush = 55,
    /// <summary>
    /// ForceMove at 56 and Move at 57 are separate values, so a test for one does not catch the
    /// other.
    /// </summary>
    [IdentifierExtensions.Identifier("ForceMove")]
    ForceMove = 56,
    /// <summary>
    /// Move at 57 is the highest value, so a new member needs a number not already used, such as 19
    /// or anything above 57.
    /// </summary>
    [IdentifierExtensions.Identifier("Move")]
    Move = 57
}
