/*
 * Lists quest identifiers as a short-backed enum in which every member has an explicit value and
 * an Identifier string equal to its name. Most quests come in 01, 02 and 03 steps with consecutive
 * values, and a few have only an 01 step. Because every value is explicit, adding a member
 * anywhere leaves the existing numbers unchanged, but a new member must get an unused value.
 */
using IdentifierExtensions;

/// <summary>
/// 0 has no member, so default(DailyQuestIdentifier) names no quest, and the short backing type
/// allows values up to 32767.
/// </summary>
public enum DailyQuestIdentifier : short
{
    /// <summary>
    /// Shoot01, Move01 and Reload01 take 1 to 3, and Play01 to Play03 take 4 to 6.
    /// </summary>
    [Identifier("Shoot01")]
    Shoot01 = 1,
    [Identifier("Move01")]
    Move01 = 2,
    [Identifier("Reload01")]
    Reload01 = 3,

    [Identifier("Play01")]
    Play01 = 4,
    [Identifier("Play02")]
    Play02 = 5,
    [Identifier("Play03")]
    Play03 = 6,

    /// <summary>
    /// Only the Bandit class-finish quests sit here, at 7 to 9; the other class-finish quests start
    /// at 39.
    /// </summary>
    [Identifier("FinishFirstClassBandit01")]
    FinishFirstClassBandit01 = 7,
    [Identifier("FinishFirstClassBandit02")]
    FinishFirstClassBandit02 = 8,
    [Identifier("FinishFirstClassBandit03")]
    FinishFirstClassBandit03 = 9,

    [Identifier("FinishFirstAny01")]
    FinishFirstAny01 = 10,
    [Identifier("FinishFirstAny02")]
    FinishFirstAny02 = 11,
    [Identifier("FinishFirstAny03")]
    FinishFirstAny03 = 12,

    /// <summary>
    /// FinishFirstTiebreaker01 is 13 and has no 02 or 03 step.
    /// </summary>
    [Identifier("FinishFirstTiebreaker01")]
    FinishFirstTiebreaker01 = 13,
    
    [Identifier("BecomeWanted01")]
    BecomeWanted01 = 14,
    [Identifier("BecomeWanted02")]
    BecomeWanted02 = 15,
    [Identifier("BecomeWanted03")]
    BecomeWanted03 = 16,
   
    /// <summary>
    /// KillWanted01 to KillWanted03 take 17 to 19, and then the values skip 20.
    /// </summary>
    [Identifier("KillWanted01")]
    KillWanted01 = 17,
    [Identifier("KillWanted02")]
    KillWanted02 = 18,
    [Identifier("KillWanted03")]
    KillWanted03 = 19,
   
    /// <summary>
    /// Value 20 has no member, so GetStrongbox01 starts at 21, and a cast of 20 to this enum yields
    /// an unnamed value.
    /// </summary>
    [Identifier("GetStrongbox01")]
    GetStrongbox01 = 21,
    [Identifier("GetStrongbox02")]
    GetStrongbox02 = 22,
    [Identifier("GetStrongbox03")]
    GetStrongbox03 = 23,
   
    [Identifier("KillSnake01")]
    KillSnake01 = 24,
    [Identifier("KillSnake02")]
    KillSnake02 = 25,
    [Identifier("KillSnake03")]
    KillSnake03 = 26,
   
    [Identifier("KillCougar01")]
    KillCougar01 = 27,
    [Identifier("KillCougar02")]
    KillCougar02 = 28,
    [Identifier("KillCougar03")]
    KillCougar03 = 29,
    
    [Identifier("KillBuffalo01")]
    KillBuffalo01 = 30,
    [Identifier("KillBuffalo02")]
    KillBuffalo02 = 31,
    [Identifier("KillBuffalo03")]
    KillBuffalo03 = 32,
   
    /// <summary>
    /// WinStruggle01 at 33, InteractBucked01 at 34 and InteractTornado01 at 35 each have a single
    /// step.
    /// </summary>
    [Identifier("WinStruggle01")]
    WinStruggle01 = 33,

    [Identifier("InteractBucked01")]
    InteractBucked01 = 34,

    [Identifier("InteractTornado01")]
    InteractTornado01 = 35,
   
    [Identifier("GhostParalyze01")]
    GhostParalyze01 = 36,
    [Identifier("GhostParalyze02")]
    GhostParalyze02 = 37,
    [Identifier("GhostParalyze03")]
    GhostParalyze03 = 38,

    /// <summary>
    /// From 39 on, each class-finish quest takes three consecutive values, Marauder first at 39 to
    /// 41. The class order differs from ClassUpgradeIdentifier, so neither enum's numbers can be
    /// derived from the other's.
    /// </summary>
    [Identifier("FinishFirstClassMarauder01")]
    FinishFirstClassMarauder01 = 39,
    [Identifier("FinishFirstClassMarauder02")]
    FinishFirstClassMarauder02 = 40,
    [Identifier("FinishFirstClassMarauder03")]
    FinishFirstClassMarauder03 = 41,

    [Identifier("FinishFirstClassSniper01")]
    FinishFirstClassSniper01 = 42,
    [Identifier("FinishFirstClassSniper02")]
    FinishFirstClassSniper02 = 43,
    [Identifier("FinishFirstClassSniper03")]
    FinishFirstClassSniper03 = 44,

    [Identifier("FinishFirstClassDemolitionist01")]
    FinishFirstClassDemolitionist01 = 45,
    [Identifier("FinishFirstClassDemolitionist02")]
    FinishFirstClassDemolitionist02 = 46,
    [Identifier("FinishFirstClassDemolitionist03")]
    FinishFirstClassDemolitionist03 = 47,

    [Identifier("FinishFirstClassSurvivalist01")]
    FinishFirstClassSurvivalist01 = 48,
    [Identifier("FinishFirstClassSurvivalist02")]
    FinishFirstClassSurvivalist02 = 49,
    [Identifier("FinishFirstClassSurvivalist03")]
    FinishFirstClassSurvivalist03 = 50,

    /// <summary>
    /// Pugilist takes 51 to 53 and Outlaw 54 to 56; each class's 01 value is 39 plus three times
    /// its place in this run, for example Pugilist is fifth, so 39 plus 12 gives 51.
    /// </summary>
    [Identifier("FinishFirstClassPugilist01")]
    FinishFirstClassPugilist01 = 51,
    [Identifier("FinishFirstClassPugilist02")]
    FinishFirstClassPugilist02 = 52,
    [Identifier("FinishFirstClassPugilist03")]
    FinishFirstClassPugilist03 = 53,

    [Identifier("FinishFirstClassOutlaw01")]
    FinishFirstClassOutlaw01 = 54,
    [Identifier("FinishFirstClassOutlaw02")]
    FinishFirstClassOutlaw02 = 55,
    [Identifier("FinishFirstClassOutlaw03")]
    FinishFirstClassOutlaw03 = 56,

    [Identifier("FinishFirstClassTrapper01")]
    FinishFirstClassTrapper01 = 57,
    [Identifier("FinishFirstClassTrapper02")]
    FinishFirstClassTrapper02 = 58,
    [Identifier("FinishFirstClassTrapper03")]
    FinishFirstClassTrapper03 = 59,

    [Identifier("FinishFirstClassDesperado01")]
    FinishFirstClassDesperado01 = 60,
    [Identifier("FinishFirstClassDesperado02")]
    FinishFirstClassDesperado02 = 61,
    [Identifier("FinishFirstClassDesperado03")]
    FinishFirstClassDesperado03 = 62,

    /// <summary>
    /// Hermit takes 63 to 65 and Bomber 66 to 68.
    /// </summary>
    [Identifier("FinishFirstClassHermit01")]
    FinishFirstClassHermit01 = 63,
    [Identifier("FinishFirstClassHermit02")]
    FinishFirstClassHermit02 = 64,
    [Identifier("FinishFirstClassHermit03")]
    FinishFirstClassHermit03 = 65,

    [Identifier("FinishFirstClassBomber01")]
    FinishFirstClassBomber01 = 66,
    [Identifier("FinishFirstClassBomber02")]
    FinishFirstClassBomber02 = 67,
    [Identifier("FinishFirstClassBomber03")]
    FinishFirstClassBomber03 = 68,

    /// <summary>
    /// Thief takes 69 to 71; FinishFirstClassThief03 at 71 is the largest value, so 72 is the next
    /// unused value above them all.
    /// </summary>
    [Identifier("FinishFirstClassThief01")]
    FinishFirstClassThief01 = 69,
    [Identifier("FinishFirstClassThief02")]
    FinishFirstClassThief02 = 70,
    [Identifier("FinishFirstClassThief03")]
    FinishFirstClassThief03 = 71,
}
