/*
 * Int16 ids for gameplay tips, running 0 to 51 with no gaps, each labelled with exactly its own
 * member name. Values follow declaration order rather than topic, so numbered pairs and hazard
 * tips are split across the range and no single value range picks out one group.
 */
using System;
using IdentifierExtensions;

public enum GameTipIdentifier : Int16
{
    /// <summary>
    /// No tip.
    /// </summary>
    [Identifier("None")]
    None =0,
    /// <summary>
    /// ChooseAction is the first real tip at 1, since 0 is None.
    /// </summary>
    [Identifier("ChooseAction")]
    ChooseAction =1,
    [Identifier("BasicShoot")]
    BasicShoot =2,
    [Identifier("BasicMove")]
    BasicMove =3,
    [Identifier("BasicReload")]
    BasicReload =4,
    [Identifier("EarnPoints")]
    EarnPoints =5,
    [Identifier("RankUp")]
    RankUp =6,
    [Identifier("GetStrongbox")]
    GetStrongbox =7,
    [Identifier("CollectCardToPromote")]
    CollectCardToPromote =8,
    [Identifier("PromoteClasses")]
    PromoteClasses =9,
    /// <summary>
    /// EarnSpursWeeklyOutpost1 is 10, while its partner EarnSpursWeeklyOutpost2 is 31.
    /// </summary>
    [Identifier("EarnSpursWeeklyOutpost1")]
    EarnSpursWeeklyOutpost1 =10,
    [Identifier("KillToGetWanted")]
    KillToGetWanted =11,
    /// <summary>
    /// WantedBonuses1 is 12, while WantedBonuses2 sits at 32.
    /// </summary>
    [Identifier("WantedBonuses1")]
    WantedBonuses1 =12,
    [Identifier("ExplainMoveVisual")]
    ExplainMoveVisual =13,
    /// <summary>
    /// GhostFunction1 is 14, while GhostFunction2 sits at 42.
    /// </summary>
    [Identifier("GhostFunction1")]
    GhostFunction1 =14,
    [Identifier("LongTapOpponent")]
    LongTapOpponent =15,
    [Identifier("FirstBloodBonus")]
    FirstBloodBonus =16,
    [Identifier("WarChestBonus")]
    WarChestBonus =17,
    [Identifier("SingleShotKill")]
    SingleShotKill =18,
    [Identifier("ChooseActionSameTime")]
    ChooseActionSameTime =19,
    [Identifier("AnticipateOpponent")]
    AnticipateOpponent =20,
    [Identifier("ExplainReloadRestricted")]
    ExplainReloadRestricted =21,
    [Identifier("ClassPlaystyle")]
    ClassPlaystyle =22,
    [Identifier("ClassWeaponVariant")]
    ClassWeaponVariant =23,
    [Identifier("TurnTimer")]
    TurnTimer =24,
    [Identifier("ClassUniqueAbilities")]
    ClassUniqueAbilities =25,
    [Identifier("BasicMatchAnte")]
    BasicMatchAnte =26,
    [Identifier("TownMatchAnte")]
    TownMatchAnte =27,
    [Identifier("GearPurchaseLocations")]
    GearPurchaseLocations =28,
    [Identifier("PokerCardLocations")]
    PokerCardLocations =29,
    [Identifier("CasinoOffers")]
    CasinoOffers =30,
    [Identifier("EarnSpursWeeklyOutpost2")]
    EarnSpursWeeklyOutpost2 =31,
    [Identifier("WantedBonuses2")]
    WantedBonuses2 =32,
    /// <summary>
    /// Hazard tips fill 33 to 39, but HazardCougarChase is 44 and HazardBees is 50, outside this
    /// block.
    /// </summary>
    [Identifier("HazardCougar")]
    HazardCougar =33,
    [Identifier("HazardBuffalo")]
    HazardBuffalo =34,
    [Identifier("HazardRattlesnake")]
    HazardRattlesnake =35,
    [Identifier("HazardBear")]
    HazardBear =36,
    [Identifier("HazardSlumbraPlant")]
    HazardSlumbraPlant =37,
    [Identifier("HazardTornado")]
    HazardTornado =38,
    [Identifier("HazardQuicksand")]
    HazardQuicksand =39,
    /// <summary>
    /// HelperHorse and HelperCannon, at 40 and 41, are the only Helper-prefixed tips.
    /// </summary>
    [Identifier("HelperHorse")]
    HelperHorse =40,
    [Identifier("HelperCannon")]
    HelperCannon =41,
    [Identifier("GhostFunction2")]
    GhostFunction2 =42,
    [Identifier("KillForPoints")]
    KillForPoints =43,
    [Identifier("HazardCougarChase")]
    HazardCougarChase =44,
    [Identifier("TrapperStealKill")]
    TrapperStealKill =45,
    [Identifier("DemolitionistTNTOnDeath")]
    DemolitionistTNTOnDeath =46,
    [Identifier("OutlawShootMechanic")]
    OutlawShootMechanic =47,
    [Identifier("SurvivalistArrowPickup")]
    SurvivalistArrowPickup =48,
    [Identifier("PugilistStruggleWin")]
    PugilistStruggleWin =49,
    [Identifier("HazardBees")]
    HazardBees =50,
    /// <summary>
    /// BomberLandMineTiming, at 51, is the highest value, so there are 52 members counting None.
    /// </summary>
    [Identifier("BomberLandMineTiming")]
    BomberLandMineTiming =51,
}
