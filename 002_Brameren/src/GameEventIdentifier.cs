/*
 * Holds two enums: Int16 event ids from None = 0 to LadiesNight = 28 with no gaps, and an
 * int-backed GameEventType of None, Weekly and Date. Event labels keep the spaces, capitals and
 * punctuation that member names squeeze out, so SnakesonaPlain is labelled "Snakes on a Plain".
 */
using System;
using IdentifierExtensions;

public enum GameEventIdentifier : Int16
{
    /// <summary>
    /// No event: a ranked match, or no event chosen yet.
    /// </summary>
    [Identifier("None")]
    None =0,
    [Identifier("Bar Fight")]
    BarFight =1,
    [Identifier("Snakes on a Plain")]
    SnakesonaPlain =2,
    [Identifier("Bucking Bronco")]
    BuckingBronco =3,
    [Identifier("Boom Town")]
    BoomTown =4,
    [Identifier("Paces 10")]
    Paces10 =5,
    [Identifier("Magnificent")]
    Magnificent =6,
    [Identifier("Tombstone")]
    Tombstone =7,
    [Identifier("Sibling Rivalry")]
    SiblingRivalry =8,
    [Identifier("Quick Draw")]
    QuickDraw =9,
    [Identifier("Cowboy Up")]
    CowboyUp =10,
    [Identifier("Ghost Town")]
    GhostTown =11,
    [Identifier("Howdy Partner")]
    HowdyPartner =12,
    [Identifier("Frontier")]
    Frontier =13,
    [Identifier("Rough Housing")]
    RoughHousing =14,
    [Identifier("Gold in Them Hills")]
    GoldinThemHills =15,
    [Identifier("Christmas")]
    Christmas =16,
    [Identifier("Halloween")]
    Halloween =17,
    [Identifier("Duel to the Death")]
    DueltotheDeath =18,
    [Identifier("Hunting Season")]
    HuntingSeason =19,
    [Identifier("Three Amigos")]
    ThreeAmigos =20,
    [Identifier("Death Trap")]
    DeathTrap =21,
    [Identifier("Snipers vs Thieves")]
    SnipersvsThieves =22,
    [Identifier("Explosive Personalities")]
    ExplosivePersonalities =23,
    [Identifier("Thief in the Night")]
    ThiefintheNight =24,
    [Identifier("Sleeping Pardner")]
    SleepingPardner =25,
    /// <summary>
    /// The label keeps its comma and spaces, while the member name TheGoodBadandUgly drops both.
    /// </summary>
    [Identifier("The Good, Bad, and Ugly")]
    TheGoodBadandUgly =26,
    [Identifier("Home on the Range")]
    HomeontheRange =27,
    [Identifier("Ladies Night")]
    LadiesNight =28,
}
/// <summary>
/// GameEventType declares no base type, so it is int-backed, unlike the Int16 GameEventIdentifier,
/// and its labels are upper-case.
/// </summary>
public enum GameEventType
{
    /// <summary>
    /// Neither weekly nor dated: no event.
    /// </summary>
    [Identifier("NONE")]
    None = 0,
    [Identifier("WEEKLY")]
    Weekly = 1,
    [Identifier("DATE")]
    Date = 2    
}
