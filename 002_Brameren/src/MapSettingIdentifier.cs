/*
 * Int16 map setting ids 1 to 8 plus TestMapSettings at 999, with no zero member.
 */
using System;
using IdentifierExtensions;

public enum MapSettingIdentifier : Int16
{
    /// <summary>
    /// Values 2 to 8 and 999 share numbers with the same-named places in MapIdentifier, but value 1
    /// pairs Deserttown with TheBadlands, and no setting uses 9 or 10.
    /// </summary>
    [Identifier("TroubleInDeserttown")]
    TroubleInDeserttown =1,
    [Identifier("TroubleInOutlands")]
    TroubleInOutlands =2,
    [Identifier("TroubleInBackwoods")]
    TroubleInBackwoods =3,
    [Identifier("TroubleInRailroadStation")]
    TroubleInRailroadStation =4,
    [Identifier("TroubleInTheRustyCactus")]
    TroubleInTheRustyCactus =5,
    [Identifier("TroubleInHarrisFamilyBarn")]
    TroubleInHarrisFamilyBarn =6,
    [Identifier("TroubleInHighNoon")]
    TroubleInHighNoon =7,
    [Identifier("TroubleInBoneyard")]
    TroubleInBoneyard =8,
    [Identifier("TestMapSettings")]
    TestMapSettings =999,
}
