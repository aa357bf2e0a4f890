/*
 * Lists upgrade identifiers as a short-backed enum, one block per class name, and each block holds
 * the Common, Uncommon, Rare, Epic and Legendary steps in that order. Each member carries an
 * Identifier string of the form class name, hyphen, rarity. Only the first member has an explicit
 * value, so every other value comes from its position. Ghost has a single member, and that shifts
 * every block after it off a multiple of five.
 */
using IdentifierExtensions;

/// <summary>
/// The short backing type caps values at 32767, and 0 has no member, so
/// default(ClassUpgradeIdentifier) names no upgrade.
/// </summary>
public enum ClassUpgradeIdentifier : short
{
    /// <summary>
    /// BanditCommon is 1 and the rest count up from it, so Bandit takes 1 to 5; within a
    /// five-member block, the offset from the block's first value plus one gives 1 for Common
    /// through 5 for Legendary, for example BanditRare is 3.
    /// </summary>
    [Identifier("Bandit-Common")]
    BanditCommon = 1,
    [Identifier("Bandit-Uncommon")]
    BanditUncommon,
    [Identifier("Bandit-Rare")]
    BanditRare,
    [Identifier("Bandit-Epic")]
    BanditEpic,
    [Identifier("Bandit-Legendary")]
    BanditLegendary,

    /// <summary>
    /// Outlaw takes 6 to 10 and Marauder takes 11 to 15; inserting or removing any member above
    /// changes these numbers, because none of them is assigned explicitly.
    /// </summary>
    [Identifier("Outlaw-Common")]
    OutlawCommon,
    [Identifier("Outlaw-Uncommon")]
    OutlawUncommon,
    [Identifier("Outlaw-Rare")]
    OutlawRare,
    [Identifier("Outlaw-Epic")]
    OutlawEpic,
    [Identifier("Outlaw-Legendary")]
    OutlawLegendary,

    [Identifier("Marauder-Common")]
    MarauderCommon,
    [Identifier("Marauder-Uncommon")]
    MarauderUncommon,
    [Identifier("Marauder-Rare")]
    MarauderRare,
    [Identifier("Marauder-Epic")]
    MarauderEpic,
    [Identifier("Marauder-Legendary")]
    MarauderLegendary,

    /// <summary>
    /// Pugilist takes 16 to 20, Sniper 21 to 25 and Desperado 26 to 30.
    /// </summary>
    [Identifier("Pugilist-Common")]
    PugilistCommon,
    [Identifier("Pugilist-Uncommon")]
    PugilistUncommon,
    [Identifier("Pugilist-Rare")]
    PugilistRare,
    [Identifier("Pugilist-Epic")]
    PugilistEpic,
    [Identifier("Pugilist-Legendary")]
    PugilistLegendary,

    [Identifier("Sniper-Common")]
    SniperCommon,
    [Identifier("Sniper-Uncommon")]
    SniperUncommon,
    [Identifier("Sniper-Rare")]
    SniperRare,
    [Identifier("Sniper-Epic")]
    SniperEpic,
    [Identifier("Sniper-Legendary")]
    SniperLegendary,

    [Identifier("Desperado-Common")]
    DesperadoCommon,
    [Identifier("Desperado-Uncommon")]
    DesperadoUncommon,
    [Identifier("Desperado-Rare")]
    DesperadoRare,
    [Identifier("Desperado-Epic")]
    DesperadoEpic,
    [Identifier("Desperado-Legendary")]
    DesperadoLegendary,
    
    /// <summary>
    /// Survivalist takes 31 to 35, Demolitionist 36 to 40, Trapper 41 to 45 and Hermit 46 to 50.
    /// </summary>
    [Identifier("Survivalist-Common")]
    SurvivalistCommon,
    [Identifier("Survivalist-Uncommon")]
    SurvivalistUncommon,
    [Identifier("Survivalist-Rare")]
    SurvivalistRare,
    [Identifier("Survivalist-Epic")]
    SurvivalistEpic,
    [Identifier("Survivalist-Legendary")]
    SurvivalistLegendary,

    [Identifier("Demolitionist-Common")]
    DemolitionistCommon,
    [Identifier("Demolitionist-Uncommon")]
    DemolitionistUncommon,
    [Identifier("Demolitionist-Rare")]
    DemolitionistRare,
    [Identifier("Demolitionist-Epic")]
    DemolitionistEpic,
    [Identifier("Demolitionist-Legendary")]
    DemolitionistLegendary,

    [Identifier("Trapper-Common")]
    TrapperCommon,
    [Identifier("Trapper-Uncommon")]
    TrapperUncommon,
    [Identifier("Trapper-Rare")]
    TrapperRare,
    [Identifier("Trapper-Epic")]
    TrapperEpic,
    [Identifier("Trapper-Legendary")]
    TrapperLegendary,

    [Identifier("Hermit-Common")]
    HermitCommon,
    [Identifier("Hermit-Uncommon")]
    HermitUncommon,
    [Identifier("Hermit-Rare")]
    HermitRare,
    [Identifier("Hermit-Epic")]
    HermitEpic,
    [Identifier("Hermit-Legendary")]
    HermitLegendary,

    /// <summary>
    /// GhostCommon is 51 and is the only Ghost member, so no Ghost-Uncommon through Ghost-Legendary
    /// values exist.
    /// </summary>
    [Identifier("Ghost-Common")]
    GhostCommon,

    /// <summary>
    /// Because Ghost has one member, Bomber starts at 52 and takes 52 to 56; from here on, a
    /// block's first value is one more than a multiple of five plus one, for example BomberRare is
    /// 54.
    /// </summary>
    [Identifier("Bomber-Common")]
    BomberCommon,
    [Identifier("Bomber-Uncommon")]
    BomberUncommon,
    [Identifier("Bomber-Rare")]
    BomberRare,
    [Identifier("Bomber-Epic")]
    BomberEpic,
    [Identifier("Bomber-Legendary")]
    BomberLegendary,

    [Identifier("Drunkard-Common")]
    DrunkardCommon,
    [Identifier("Drunkard-Uncommon")]
    DrunkardUncommon,
    [Identifier("Drunkard-Rare")]
    DrunkardRare,
    [Identifier("Drunkard-Epic")]
    DrunkardEpic,
    [Identifier("Drunkard-Legendary")]
    DrunkardLegendary,

    /// <summary>
    /// Railroader takes 62 to 66, after Drunkard's 57 to 61, and Pyro takes 67 to 71.
    /// </summary>
    [Identifier("Railroader-Common")]
    RailroaderCommon,
    [Identifier("Railroader-Uncommon")]
    RailroaderUncommon,
    [Identifier("Railroader-Rare")]
    RailroaderRare,
    [Identifier("Railroader-Epic")]
    RailroaderEpic,
    [Identifier("Railroader-Legendary")]
    RailroaderLegendary,

    [Identifier("Pyro-Common")]
    PyroCommon,
    [Identifier("Pyro-Uncommon")]
    PyroUncommon,
    [Identifier("Pyro-Rare")]
    PyroRare,
    [Identifier("Pyro-Epic")]
    PyroEpic,
    [Identifier("Pyro-Legendary")]
    PyroLegendary,

    /// <summary>
    /// Wrangler takes 72 to 76, Spy 77 to 81 and Thief 82 to 86.
    /// </summary>
    [Identifier("Wrangler-Common")]
    WranglerCommon,
    [Identifier("Wrangler-Uncommon")]
    WranglerUncommon,
    [Identifier("Wrangler-Rare")]
    WranglerRare,
    [Identifier("Wrangler-Epic")]
    WranglerEpic,
    [Identifier("Wrangler-Legendary")]
    WranglerLegendary,

    [Identifier("Spy-Common")]
    SpyCommon,
    [Identifier("Spy-Uncommon")]
    SpyUncommon,
    [Identifier("Spy-Rare")]
    SpyRare,
    [Identifier("Spy-Epic")]
    SpyEpic,
    [Identifier("Spy-Legendary")]
    SpyLegendary,

    [Identifier("Thief-Common")]
    ThiefCommon,
    [Identifier("Thief-Uncommon")]
    ThiefUncommon,
    [Identifier("Thief-Rare")]
    ThiefRare,
    [Identifier("Thief-Epic")]
    ThiefEpic,
    [Identifier("Thief-Legendary")]
    ThiefLegendary,
    
    /// <summary>
    /// Shaman takes 87 to 91, Dancer 92 to 96 and Naturalist 97 to 101.
    /// </summary>
    [Identifier("Shaman-Common")]
    ShamanCommon,
    [Identifier("Shaman-Uncommon")]
    ShamanUncommon,
    [Identifier("Shaman-Rare")]
    ShamanRare,
    [Identifier("Shaman-Epic")]
    ShamanEpic,
    [Identifier("Shaman-Legendary")]
    ShamanLegendary,

    [Identifier("Dancer-Common")]
    DancerCommon,
    [Identifier("Dancer-Uncommon")]
    DancerUncommon,
    [Identifier("Dancer-Rare")]
    DancerRare,
    [Identifier("Dancer-Epic")]
    DancerEpic,
    [Identifier("Dancer-Legendary")]
    DancerLegendary,

    [Identifier("Naturalist-Common")]
    NaturalistCommon,
    [Identifier("Naturalist-Uncommon")]
    NaturalistUncommon,
    [Identifier("Naturalist-Rare")]
    NaturalistRare,
    [Identifier("Naturalist-Epic")]
    NaturalistEpic,
    [Identifier("Naturalist-Legendary")]
    NaturalistLegendary,

    /// <summary>
    /// Gravedigger takes 102 to 106, Prospector 107 to 111 and Salesman 112 to 116.
    /// </summary>
    [Identifier("Gravedigger-Common")]
    GravediggerCommon,
    [Identifier("Gravedigger-Uncommon")]
    GravediggerUncommon,
    [Identifier("Gravedigger-Rare")]
    GravediggerRare,
    [Identifier("Gravedigger-Epic")]
    GravediggerEpic,
    [Identifier("Gravedigger-Legendary")]
    GravediggerLegendary,

    [Identifier("Prospector-Common")]
    ProspectorCommon,
    [Identifier("Prospector-Uncommon")]
    ProspectorUncommon,
    [Identifier("Prospector-Rare")]
    ProspectorRare,
    [Identifier("Prospector-Epic")]
    ProspectorEpic,
    [Identifier("Prospector-Legendary")]
    ProspectorLegendary,

    [Identifier("Salesman-Common")]
    SalesmanCommon,
    [Identifier("Salesman-Uncommon")]
    SalesmanUncommon,
    [Identifier("Salesman-Rare")]
    SalesmanRare,
    [Identifier("Salesman-Epic")]
    SalesmanEpic,
    [Identifier("Salesman-Legendary")]
    SalesmanLegendary,

    [Identifier("Gambler-Common")]
    GamblerCommon,
    [Identifier("Gambler-Uncommon")]
    GamblerUncommon,
    [Identifier("Gambler-Rare")]
    GamblerRare,
    [Identifier("Gambler-Epic")]
    GamblerEpic,
    /// <summary>
    /// GamblerLegendary is the last member at 121, the largest value here, so a member appended
    /// after it would get 122.
    /// </summary>
    [Identifier("Gambler-Legendary")]
    GamblerLegendary,
}
