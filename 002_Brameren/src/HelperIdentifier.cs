/*
 * Nine Int16 helper ids valued 1 to 9, each labelled with its own name; because no member is 0,
 * default(HelperIdentifier) names no helper.
 */
using System;
using IdentifierExtensions;

public enum HelperIdentifier : Int16
{
    [Identifier("WildHorse")]
    WildHorse =1,
    [Identifier("Falcon")]
    Falcon =2,
    [Identifier("Dog")]
    Dog =3,
    [Identifier("Cow")]
    Cow =4,
    [Identifier("Deer")]
    Deer =5,
    [Identifier("GatlingGun")]
    GatlingGun =6,
    [Identifier("Cannon")]
    Cannon =7,
    [Identifier("MineCart")]
    MineCart =8,
    [Identifier("Tunnel")]
    Tunnel =9,
}
