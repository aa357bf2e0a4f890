/*
 * Three durability modes valued 0 to 2, each labelled with its own name; Match is the default.
 */
using System;
using IdentifierExtensions;

public enum GearDurability
{
    [Identifier("Match")]
    Match,
    [Identifier("Single")]
    Single,
    [Identifier("ItemCount")]
    ItemCount
}
