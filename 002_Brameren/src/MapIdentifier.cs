/*
 * Int16 map ids: None = 0, maps 1 to 10 without gaps, and TestMap set apart at 999, each labelled
 * with its own name.
 */
using System;
using IdentifierExtensions;

public enum MapIdentifier : Int16
{
    /// <summary>
    /// No map chosen.
    /// </summary>
    [Identifier("None")]
    None =0,
    [Identifier("TheBadlands")]
    TheBadlands =1,
    [Identifier("TheOutlands")]
    TheOutlands =2,
    [Identifier("Backwoods")]
    Backwoods =3,
    [Identifier("RailroadStation")]
    RailroadStation =4,
    [Identifier("TheRustyCactus")]
    TheRustyCactus =5,
    [Identifier("HarrisFamilyBarn")]
    HarrisFamilyBarn =6,
    [Identifier("HighNoon")]
    HighNoon =7,
    [Identifier("Boneyard")]
    Boneyard =8,
    [Identifier("TheSwamp")]
    TheSwamp =9,
    [Identifier("Checkerboard")]
    Checkerboard =10,
    /// <summary>
    /// Because TestMap is 999, an array indexed by this enum's value would need 1000 slots.
    /// </summary>
    [Identifier("TestMap")]
    TestMap =999,
}
