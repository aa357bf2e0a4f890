/*
 * Int16 gear ids with sparse values: None = 0, then 16 items between 1 and 59 with gaps, each
 * labelled with its own name.
 */
using System;
using IdentifierExtensions;

public enum GearIdentifier : Int16
{
    /// <summary>
    /// No gear: an empty slot.
    /// </summary>
    [Identifier("None")]
    None =0,
    [Identifier("BowieKnife")]
    BowieKnife =1,
    [Identifier("Machete")]
    Machete =2,
    /// <summary>
    /// Values jump from Machete = 2 to Cigar = 12, so casting an unlisted number such as 3 yields
    /// an unnamed value that Enum.IsDefined rejects.
    /// </summary>
    [Identifier("Cigar")]
    Cigar =12,
    [Identifier("Saw")]
    Saw =14,
    [Identifier("MeatSlab")]
    MeatSlab =16,
    [Identifier("SnareTrap")]
    SnareTrap =17,
    [Identifier("Compass")]
    Compass =21,
    [Identifier("BrassKnuckles")]
    BrassKnuckles =24,
    [Identifier("Saddle")]
    Saddle =34,
    [Identifier("FreshCarrot")]
    FreshCarrot =37,
    [Identifier("QuickDrawGloves")]
    QuickDrawGloves =42,
    [Identifier("EagleFeather")]
    EagleFeather =46,
    [Identifier("ObstacleCostume")]
    ObstacleCostume =48,
    [Identifier("SnakeBiteKit")]
    SnakeBiteKit =52,
    [Identifier("Splint")]
    Splint =57,
    [Identifier("SmellingSalts")]
    SmellingSalts =59,
}
