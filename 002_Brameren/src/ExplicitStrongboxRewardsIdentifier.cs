/*
 * Int16 reward ids 1 to 5, each labelled with its own name; no member is 0.
 */
using System;
using IdentifierExtensions;

public enum ExplicitStrongboxRewardsIdentifier : Int16
{
    [Identifier("Explicit1")]
    Explicit1 =1,
    [Identifier("Explicit2")]
    Explicit2 =2,
    [Identifier("Explicit3")]
    Explicit3 =3,
    [Identifier("Explicit4")]
    Explicit4 =4,
    [Identifier("Explicit5")]
    Explicit5 =5,
}
