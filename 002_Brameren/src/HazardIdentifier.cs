/*
 * Int16 hazard ids valued 1 to 16 with no gaps and no zero member, each labelled with its own
 * name.
 */
using System;
using IdentifierExtensions;

public enum HazardIdentifier : Int16
{
    [Identifier("Cougar")]
    Cougar =1,
    [Identifier("Rattlesnake")]
    Rattlesnake =2,
    [Identifier("BighornSheep")]
    BighornSheep =3,
    [Identifier("Buffalo")]
    Buffalo =4,
    [Identifier("Bear")]
    Bear =5,
    [Identifier("Mole")]
    Mole =6,
    [Identifier("Beehive")]
    Beehive =7,
    [Identifier("Tumbleweed")]
    Tumbleweed =8,
    [Identifier("SlumbraPlant")]
    SlumbraPlant =9,
    [Identifier("Pit")]
    Pit =10,
    [Identifier("Quicksand")]
    Quicksand =11,
    [Identifier("Tornado")]
    Tornado =12,
    [Identifier("Train")]
    Train =13,
    [Identifier("Sheriff")]
    Sheriff =14,
    [Identifier("Drunkard")]
    Drunkard =15,
    /// <summary>
    /// Bees, at 16, is a separate member from Beehive at 7.
    /// </summary>
    [Identifier("Bees")]
    Bees =16,
}
