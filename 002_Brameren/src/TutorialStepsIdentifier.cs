/*
 * Defines the fixed set of tutorial step codes as a short-backed enum, with each member tagged by
 * an Identifier attribute that carries a string alongside its number. Members are grouped by
 * numeric range: main steps in the 100s, then strongbox, promotion and tutorial-end steps around
 * 300, first-battle steps in the 400s, on-demand texts in the 500s, second-battle steps in the
 * 600s, sub-steps from 1001 and 2001, and push-notification steps from 3001. Every value is
 * written out by hand and the ranges have gaps. A number held outside the enum therefore names the
 * same step only while each member keeps its assigned value. The attribute string mostly repeats
 * the member name but differs in several places, so renaming a member leaves its string unchanged.
 */
using UnityEngine;
using IdentifierExtensions;

/// <summary>
/// The underlying type is short, so values must lie between -32768 and 32767, and the largest here
/// is 3102. Because the values have gaps, adding one to a member does not reliably give the next
/// declared step. Casting an arbitrary short can also produce an unnamed value, for which
/// Enum.IsDefined returns false.
/// </summary>
public enum TutorialStepsIdentifier : short
{
    /// <summary>
    /// None is 0, which is also default(TutorialStepsIdentifier). An uninitialised field or a cast
    /// from 0 therefore reads as None rather than as a real step.
    /// </summary>
    [Identifier("None")]
    None =  0,
    #region MAIN STEPS
    /// <summary>
    /// Main steps occupy 101 to 119. Each of the three members marked as a Peddler version sits one
    /// number below its non-Peddler counterpart, for example 105 before 106.
    /// </summary>
    [Identifier("NameInput_WaitForBattleView")]
    NameInput_WaitForBattleView = 101,
    
    [Identifier("NameInput_EnterName_Text")]
    NameInput_EnterName_Text = 102,

    [Identifier("NameInput_EnterName_Popup")]
    NameInput_EnterName_Popup = 103,

    [Identifier("Classes_WaitForBattleView")]
    Classes_WaitForBattleView = 104,

    [Identifier("Classes_GoToClassesPeddler")]
    Classes_GoToClassesPeddler = 105,//Peddler version

    [Identifier("Classes_GoToClassesView")]
    Classes_GoToClassesView = 106,

    [Identifier("Classes_BustOutSniperPeddler")]
    Classes_BustOutSniperPeddler = 107,//Peddler version

    [Identifier("Classes_BustOutSniper")]
    Classes_BustOutSniper = 108,

    [Identifier("Classes_WaitForCharacterRevealSniper")]
    Classes_WaitForCharacterRevealSniper = 109,

    [Identifier("Classes_BustOutMarauderPeddler")]
    Classes_BustOutMarauderPeddler = 110,//Peddler version

    [Identifier("Classes_BustOutMarauder")]
    Classes_BustOutMarauder = 111,

    [Identifier("Classes_WaitForCharacterRevealMarauder")]
    Classes_WaitForCharacterRevealMarauder = 112,

    /// <summary>
    /// The values jump from 112 to 114 here, and nothing is declared for 113.
    /// </summary>
    [Identifier("Classes_CoreParameters")]
    Classes_CoreParameters = 114,

    [Identifier("Classes_SelectMarauder")]
    Classes_SelectMarauder = 115,

    [Identifier("Classes_GoToBattleView")]
    Classes_GoToBattleView = 116,

    [Identifier("MatchMaking_WaitForBattleView")]
    MatchMaking_WaitForBattleView = 117,

    /// <summary>
    /// The member is MatchMaking_Ante but its Identifier string is MatchMaking_AntePeddler. Code
    /// that reads the attribute sees the Peddler form, while code that uses the member name sees
    /// the shorter one.
    /// </summary>
    [Identifier("MatchMaking_AntePeddler")]
    MatchMaking_Ante = 118,//peddler

    [Identifier("MatchMaking_TapBattle")]
    MatchMaking_TapBattle = 119,
    #endregion

    #region STRONGBOX
    /// <summary>
    /// The strongbox group starts at 299, one below the rest of the 300s. A range test meant to
    /// include this group must begin at 299, not 300.
    /// </summary>
    [Identifier("StrongboxPreOpen_WaitForBattleView")]
    StrongboxPreOpen_WaitForBattleView = 299,

    [Identifier("StrongboxPreOpen_ButtonOpen")]
    StrongboxPreOpen_ButtonOpen = 300,

    [Identifier("StrongboxPostOpen_WaitForBattleView")]
    StrongboxPostOpen_WaitForBattleView = 301,

    /// <summary>
    /// The Identifier string here is StrongboxPostOpen_PreReward, without the Text suffix the
    /// member name carries.
    /// </summary>
    [Identifier("StrongboxPostOpen_PreReward")]
    StrongboxPostOpen_PreRewardText = 302,

    [Identifier("StrongboxPostOpen_WaitForReveal")]
    StrongboxPostOpen_WaitForReveal = 303,

    [Identifier("StrongboxPostOpen_PostRewardText")]
    StrongboxPostOpen_PostRewardText = 304,
    #endregion

    #region PROMOTION
    /// <summary>
    /// Promotion carries straight on from the strongbox numbers at 305 with no gap, so the 300s
    /// hold strongbox, promotion and tutorial-end steps together.
    /// </summary>
    [Identifier("Promotion_WaitForBattleView")]
    Promotion_WaitForBattleView = 305,

    [Identifier("Promotion_GoToClassesView")]
    Promotion_GoToClassesView = 306,

    [Identifier("Promotion_SelectBandit")]
    Promotion_SelectBandit = 307,

    [Identifier("Promotion_GoToPromote")]
    Promotion_GoToPromote = 308,

    [Identifier("Promotion_PressPromote")]
    Promotion_PressPromote = 309,

    [Identifier("Promotion_WaitForPromote")]
    Promotion_WaitForPromote = 310,

    [Identifier("Promotion_GoToBattleView")]
    Promotion_GoToBattleView = 311,
    #endregion

    /// <summary>
    /// The tutorial-end members, 312 to 314, sit outside any region block but share the 300s range
    /// with promotion.
    /// </summary>
    [Identifier("TutorialEnd_WaitForBattleView")]
    TutorialEnd_WaitForBattleView = 312,

    [Identifier("TutorialEnd_Peddler1")]
    TutorialEnd_Peddler1 = 313,

    [Identifier("TutorialEnd_Peddler2")]
    TutorialEnd_Peddler2 = 314,

    #region GAMEPLAY
    /// <summary>
    /// First-battle steps occupy 401 to 468. The numbers 411, 413, 425, 435, 437, 441, 442, 447 to
    /// 450 and 452 have no member.
    /// </summary>
    [Identifier("FirstBattle_CreateMap")]
    FirstBattle_CreateMap = 401,

    [Identifier("FirstBattle_SpawnPlayer")]
    FirstBattle_SpawnPlayer = 402,

    [Identifier("FirstBattle_IntroPlayer")]
    FirstBattle_IntroPlayer = 403,

    [Identifier("FirstBattle_SpawnOpponentOne")]
    FirstBattle_SpawnOpponentOne = 404,

    [Identifier("FirstBattle_SpawnOpponentTwo")]
    FirstBattle_SpawnOpponentTwo = 405,

    [Identifier("FirstBattle_SpawnOpponentThree")]
    FirstBattle_SpawnOpponentThree = 406,

    [Identifier("FirstBattle_IntroOpponents")]
    FirstBattle_IntroOpponents = 407,

    [Identifier("FirstBattle_ShowOpponents")]
    FirstBattle_ShowOpponents = 408,

    [Identifier("FirstBattle_Kills")]
    FirstBattle_Kills = 409,

    [Identifier("FirstBattle_SecretAction")]
    FirstBattle_SecretAction = 410,

    [Identifier("FirstBattle_ChooseAction")]
    FirstBattle_ChooseAction = 412,

    [Identifier("FirstBattle_ForceActionOne_Player")]
    FirstBattle_ForceActionOne_Player = 414,

    [Identifier("FirstBattle_ForceActionOne_OpponentOne")]
    FirstBattle_ForceActionOne_OpponentOne = 415,

    [Identifier("FirstBattle_ForceActionOne_OpponentTwo")]
    FirstBattle_ForceActionOne_OpponentTwo = 416,

    [Identifier("FirstBattle_ForceActionOne_OpponentThree")]
    FirstBattle_ForceActionOne_OpponentThree = 417,

    [Identifier("FirstBattle_ForceActionTwo_PlayerOne")]
    FirstBattle_ForceActionTwo_PlayerOne = 418,

    [Identifier("FirstBattle_ForceActionTwo_OpponentOne")]
    FirstBattle_ForceActionTwo_OpponentOne = 419,

    [Identifier("FirstBattle_ForceActionTwo_OpponentTwo")]
    FirstBattle_ForceActionTwo_OpponentTwo = 420,

    [Identifier("FirstBattle_ForceActionTwo_OpponentThree")]
    FirstBattle_ForceActionTwo_OpponentThree = 421,

    /// <summary>
    /// The name and the Identifier string diverge here: value 422 is named
    /// FirstBattle_ChangeAI_AlwaysMiss, but its string reads
    /// FirstBattle_ForceActionThree_OpponentOne.
    /// </summary>
    [Identifier("FirstBattle_ForceActionThree_OpponentOne")]
    FirstBattle_ChangeAI_AlwaysMiss = 422,

    [Identifier("FirstBattle_ForceActionThree_PlayerOne")]
    FirstBattle_ForceActionThree_PlayerOne = 423,

    [Identifier("FirstBattle_WaitForEndGame")]
    FirstBattle_WaitForEndGame = 424,

    [Identifier("FirstBattle_TakeOutOthers")]
    FirstBattle_TakeOutOthers = 426,

    [Identifier("FirstBattle_FirstWin")]
    FirstBattle_FirstWin = 427,

    /// <summary>
    /// The name and the Identifier string diverge again: value 428 is named
    /// FirstBattle_ChangeAI_MoveToPlayer, but its string reads
    /// FirstBattle_ForceActionThree_OpponentThree.
    /// </summary>
    [Identifier("FirstBattle_ForceActionThree_OpponentThree")]
    FirstBattle_ChangeAI_MoveToPlayer = 428,

    [Identifier("FirstBattle_SpawnObstacle1")]
    FirstBattle_SpawnObstacle1 = 429,

    [Identifier("FirstBattle_SpawnObstacle2")]
    FirstBattle_SpawnObstacle2 = 430,

    [Identifier("FirstBattle_SpawnObstacle3")]
    FirstBattle_SpawnObstacle3 = 431,

    [Identifier("FirstBattle_SpawnObstacle4")]
    FirstBattle_SpawnObstacle4 = 432,

    [Identifier("FirstBattle_SpawnObstacle5")]
    FirstBattle_SpawnObstacle5 = 433,

    [Identifier("FirstBattle_SpawnObstacle6")]
    FirstBattle_SpawnObstacle6 = 434,

    /// <summary>
    /// The obstacle numbers in the names do not follow the enum values. SpawnObstacle12 is 436,
    /// SpawnObstacle14 is 438 and SpawnObstacle15 appears later at 451, so neither number can be
    /// derived from the other.
    /// </summary>
    [Identifier("FirstBattle_SpawnObstacle12")]
    FirstBattle_SpawnObstacle12 = 436,

    [Identifier("FirstBattle_SpawnObstacle14")]
    FirstBattle_SpawnObstacle14 = 438,


    [Identifier("FirstBattle_SpawnObstacle16")]
    FirstBattle_SpawnObstacle16 = 439,

    [Identifier("FirstBattle_SpawnObstacle17")]
    FirstBattle_SpawnObstacle17 = 440,

    [Identifier("FirstBattle_ConfirmActionOne_Player")]
    FirstBattle_ConfirmActionOne_Player = 443,

    [Identifier("FirstBattle_ConfirmActionTwo_Player")]
    FirstBattle_ConfirmActionTwo_Player = 444,

    [Identifier("FirstBattle_ConfirmActionThree_Player")]
    FirstBattle_ConfirmActionThree_Player = 445,

    [Identifier("FirstBattle_ReloadInstruction")]
    FirstBattle_ReloadInstruction = 446,


    /// <summary>
    /// SpawnObstacle15 is declared after the confirm and reload steps because its value, 451, is
    /// higher than theirs. Declaration order in this block follows the numbers.
    /// </summary>
    [Identifier("FirstBattle_SpawnObstacle15")]
    FirstBattle_SpawnObstacle15 = 451,

    [Identifier("FirstBattle_ForceActionFour_PlayerOne")]
    FirstBattle_ForceActionFour_PlayerOne = 453,

    /// <summary>
    /// The _Text and _Action members come as consecutive pairs straight after their parent step,
    /// here 453 followed by 454 and 455.
    /// </summary>
    [Identifier("FirstBattle_ForceActionFour_Player_Text")]
    FirstBattle_ForceActionFour_Player_Text = 454,

    [Identifier("FirstBattle_ForceActionFour_Player_Action")]
    FirstBattle_ForceActionFour_Player_Action = 455,

    [Identifier("FirstBattle_ConfirmActionFour_Player")]
    FirstBattle_ConfirmActionFour_Player = 456,

    [Identifier("FirstBattle_ConfirmActionFour_Player_Text")]
    FirstBattle_ConfirmActionFour_Player_Text = 457,

    [Identifier("FirstBattle_ConfirmActionFour_Player_Action")]
    FirstBattle_ConfirmActionFour_Player_Action = 458,

    [Identifier("FirstBattle_ForceActionFour_OpponentOne")]
    FirstBattle_ForceActionFour_OpponentOne = 459,

    [Identifier("FirstBattle_ForceActionFour_OpponentThree")]
    FirstBattle_ForceActionFour_OpponentThree = 460,

    [Identifier("FirstBattle_WaitForTurnFive")]
    FirstBattle_WaitForTurnFive = 461,

    [Identifier("FirstBattle_ForceActionFive_PlayerOne")]
    FirstBattle_ForceActionFive_PlayerOne = 462,

    [Identifier("FirstBattle_ForceActionFive_Player_Text")]
    FirstBattle_ForceActionFive_Player_Text = 463,

    [Identifier("FirstBattle_ForceActionFive_Player_Action")]
    FirstBattle_ForceActionFive_Player_Action = 464,

    [Identifier("FirstBattle_ConfirmActionFivePlayer")]
    FirstBattle_ConfirmActionFivePlayer = 465,

    [Identifier("FirstBattle_ConfirmActionFive_Player_Text")]
    FirstBattle_ConfirmActionFive_Player_Text = 466,

    [Identifier("FirstBattle_ConfirmActionFive_Player_Action")]
    FirstBattle_ConfirmActionFive_Player_Action = 467,

    /// <summary>
    /// Value 468 is named FirstBattle_ForceActionFive_OpponentOne, while its Identifier string
    /// names OpponentThree instead.
    /// </summary>
    [Identifier("FirstBattle_ForceActionFive_OpponentThree")]
    FirstBattle_ForceActionFive_OpponentOne = 468,
    #endregion 
    #region ON DEMAND
    /// <summary>
    /// On-demand members are spaced ten apart from 500 to 580, and the last one is at 598. No
    /// members lie between these values.
    /// </summary>
    [Identifier("ODGhosts_Text")]
    ODGhosts_Text = 500,

    [Identifier("ODTownTiers_Text")]
    ODTownTiers_Text = 510,

    [Identifier("ODGear_Text")]
    ODGear_Text = 530,

    [Identifier("ODCasino_Text")]
    ODCasino_Text = 540,

    /// <summary>
    /// ODPromoInfo_text and ODDirectMatch_text end in a lower-case text in both the name and the
    /// string, unlike the other on-demand entries. A case-sensitive match against these strings has
    /// to use that exact casing.
    /// </summary>
    [Identifier("ODPromoInfo_text")]
    ODPromoInfo_text = 550,

    [Identifier("ODWeeklyOutpost_Text")]
    ODWeeklyOutpost_Text = 560,

    [Identifier("ODDirectMatch_text")]
    ODDirectMatch_text = 570,

    [Identifier("ODOfficialWebsite_Text")]
    ODOfficialWebsite_Text = 580,

    [Identifier("ODWarChest_Text")]
    ODWarChest_Text = 598,

    #endregion
    #region SECOND BATTLE

    /// <summary>
    /// Second-battle steps occupy 601 to 690, and the post-battle and new-round steps share this
    /// range. The numbers 611, 617, 618, 620 and 656 to 665 have no member.
    /// </summary>
    [Identifier("SecondBattle_CreateMap")]
    SecondBattle_CreateMap = 601,

    [Identifier("SecondBattle_SpawnPlayer")]
    SecondBattle_SpawnPlayer = 602,

    [Identifier("SecondBattle_SpawnOpponentOne")]
    SecondBattle_SpawnOpponentOne = 603,

    [Identifier("SecondBattle_SpawnOpponentTwo")]
    SecondBattle_SpawnOpponentTwo = 604,

    [Identifier("SecondBattle_SpawnOpponentThree")]
    SecondBattle_SpawnOpponentThree = 605,

    [Identifier("SecondBattle_SniperInfo")]
    SecondBattle_SniperInfo = 606,

    [Identifier("SecondBattle_RattleInfo")]
    SecondBattle_RattleInfo = 607,

    [Identifier("SecondBattle_TurnTimer")]
    SecondBattle_TurnTimer = 608,

    /// <summary>
    /// The three DisableTimer members are 609, 673 and 690. Their First, Second and Third suffixes
    /// therefore have no arithmetic link to their values.
    /// </summary>
    [Identifier("SecondBattle_DisableTimer_First")]
    SecondBattle_DisableTimer_First = 609,

    [Identifier("SecondBattle_WaitForTurntwo")]
    SecondBattle_WaitForTurntwo = 610,

    [Identifier("SecondBattle_ForceActionOne_Player")]
    SecondBattle_ForceActionOne_Player = 612,

    [Identifier("SecondBattle_ForceActionOne_Bot1")]
    SecondBattle_ForceActionOne_Bot1 = 613,

    [Identifier("SecondBattle_SetAIMissPlayer")]
    SecondBattle_SetAIMissPlayer = 614,

    [Identifier("SecondBattle_SpawnRattleSnake")]
    SecondBattle_SpawnRattleSnake = 615,

    [Identifier("SecondBattle_SpawnTornado")]
    SecondBattle_SpawnTornado = 616,

    [Identifier("SecondBattle_SpawnHorse")]
    SecondBattle_SpawnHorse = 619,

    [Identifier("SecondBattle_SuddenDeath")]
    SecondBattle_SuddenDeath = 621,

    [Identifier("SecondBattle_WaitForTurnFiveAction")]
    SecondBattle_WaitForTurnFiveAction = 622,

    [Identifier("SecondBattle_WaitEndGame")]
    SecondBattle_WaitEndGame = 623,

    [Identifier("SecondBattle_SpawnObstacle1")]
    SecondBattle_SpawnObstacle1 = 624,

    [Identifier("SecondBattle_SpawnObstacle2")]
    SecondBattle_SpawnObstacle2 = 625,

    [Identifier("SecondBattle_SpawnObstacle3")]
    SecondBattle_SpawnObstacle3 = 626,

    [Identifier("SecondBattle_SpawnObstacle4")]
    SecondBattle_SpawnObstacle4 = 627,

    /// <summary>
    /// No obstacle 5 appears between 627 and 628; SecondBattle_SpawnObstacle5 is declared later, at
    /// 672.
    /// </summary>
    [Identifier("SecondBattle_SpawnObstacle6")]
    SecondBattle_SpawnObstacle6 = 628,

    [Identifier("SecondBattle_SpawnObstacle7")]
    SecondBattle_SpawnObstacle7 = 629,

    [Identifier("SecondBattle_SpawnObstacle8")]
    SecondBattle_SpawnObstacle8 = 630,

    [Identifier("SecondBattle_SpawnObstacle9")]
    SecondBattle_SpawnObstacle9 = 631,

    [Identifier("SecondBattle_ConfirmActionOne_Player")]
    SecondBattle_ConfirmActionOne_Player = 632,

    /// <summary>
    /// From here up to 637, the member names start with SecondBattle_ but the Identifier strings
    /// start with PostSecondBattle_. Text built from the member name will not equal the attribute
    /// string.
    /// </summary>
    [Identifier("PostSecondBattle_StrongBox")]
    SecondBattle_StrongBox = 633,

    [Identifier("PostSecondBattle_WantedOne")]
    SecondBattle_WantedOne = 634,

    [Identifier("PostSecondBattle_WantedTwo")]
    SecondBattle_WantedTwo = 635,

    [Identifier("PostSecondBattle_WaitForResults")]
    SecondBattle_WaitForResults = 636,

    [Identifier("PostSecondBattle_WaitForStrongBox")]
    SecondBattle_WaitForStrongBox = 637,

    [Identifier("SecondBattleNewRound_SpawnPlayer")]
    SecondBattleNewRound_SpawnPlayer = 638,

    [Identifier("SecondBattleNewRound_SpawnOpponentOne")]
    SecondBattleNewRound_SpawnOpponentOne = 639,

    [Identifier("SecondBattleNewRound_SpawnOpponentTwo")]
    SecondBattleNewRound_SpawnOpponentTwo = 640,

    [Identifier("SecondBattleNewRound_SpawnOpponentThree")]
    SecondBattleNewRound_SpawnOpponentThree = 641,

    [Identifier("SecondBattleNewRound_SpawnRattleSnake")]
    SecondBattleNewRound_SpawnRattleSnake = 642,

    [Identifier("SecondBattleNewRound_SpawnObstacle1")]
    SecondBattleNewRound_SpawnObstacle1 = 643,

    [Identifier("SecondBattleNewRound_SpawnObstacle2")]
    SecondBattleNewRound_SpawnObstacle2 = 644,

    [Identifier("SecondBattleNewRound_SpawnObstacle3")]
    SecondBattleNewRound_SpawnObstacle3 = 645,

    [Identifier("SecondBattleNewRound_SpawnObstacle4")]
    SecondBattleNewRound_SpawnObstacle4 = 646,

    [Identifier("SecondBattleNewRound_SpawnObstacle5")]
    SecondBattleNewRound_SpawnObstacle5 = 647,

    [Identifier("SecondBattleNewRound_SpawnObstacle6")]
    SecondBattleNewRound_SpawnObstacle6 = 648,

    [Identifier("SecondBattleNewRound_SpawnObstacle7")]
    SecondBattleNewRound_SpawnObstacle7 = 649,

    [Identifier("SecondBattleNewRound_SpawnObstacle8")]
    SecondBattleNewRound_SpawnObstacle8 = 650,

    [Identifier("SecondBattle_SuddenDeathDirection")]
    SecondBattle_SuddenDeathDirection = 651,

    [Identifier("SecondBattle_ForceActionOne_Bot2")]
    SecondBattle_ForceActionOne_Bot2 = 652,

    [Identifier("SecondBattle_ForceActionOne_Bot3")]
    SecondBattle_ForceActionOne_Bot3 = 653,

    [Identifier("SecondBattle_ConfirmActionTwo_Player")]
    SecondBattle_ConfirmActionTwo_Player = 654,

    [Identifier("SecondBattle_ConfirmActionTwo_Player_Text")]
    SecondBattle_ConfirmActionTwo_Player_Text = 655,

    /// <summary>
    /// The value jumps from 655 to 666 here, leaving 656 to 665 unassigned.
    /// </summary>
    [Identifier("SecondBattle_ConfirmActionTwo_Player_Action")]
    SecondBattle_ConfirmActionTwo_Player_Action = 666,

    [Identifier("SecondBattle_ForceActionTwo_Player")]
    SecondBattle_ForceActionTwo_Player = 667,

    [Identifier("SecondBattle_ForceActionTwo_Player_Text")]
    SecondBattle_ForceActionTwo_Player_Text = 668,

    [Identifier("SecondBattle_ForceActionTwo_Player_Action")]
    SecondBattle_ForceActionTwo_Player_Action = 669,

    [Identifier("SecondBattle_FirstPeddler")]
    SecondBattle_FirstPeddler = 670,

    [Identifier("SecondBattle_FirstPeddler_Peddler")]
    SecondBattle_FirstPeddler_Peddler = 671,

    [Identifier("SecondBattle_SpawnObstacle5")]
    SecondBattle_SpawnObstacle5 = 672,

    [Identifier("SecondBattle_DisableTimer_Second")]
    SecondBattle_DisableTimer_Second = 673,

    [Identifier("SecondBattleNewRound_SetAIMissPlayer")]
    SecondBattleNewRound_SetAIMissPlayer = 674,

    [Identifier("SecondBattleNewRound_SpawnObstacle9")]
    SecondBattleNewRound_SpawnObstacle9 = 675,

    [Identifier("SecondBattle_ForceActionThree_Player")]
    SecondBattle_ForceActionThree_Player = 676,

    [Identifier("SecondBattle_ForceActionThree_Player_Text")]
    SecondBattle_ForceActionThree_Player_Text = 677,

    [Identifier("SecondBattle_ForceActionThree_Player_Action")]
    SecondBattle_ForceActionThree_Player_Action = 678,

    [Identifier("SecondBattle_ConfirmActionThree_Player")]
    SecondBattle_ConfirmActionThree_Player = 679,

    [Identifier("SecondBattle_ConfirmActionThree_Player_Text")]
    SecondBattle_ConfirmActionThree_Player_Text = 680,

    [Identifier("SecondBattle_ConfirmActionThree_Player_Action")]
    SecondBattle_ConfirmActionThree_Player_Action = 681,

    [Identifier("SecondBattle_WaitForTurnThree")]
    SecondBattle_WaitForTurnThree = 682,

    /// <summary>
    /// The Combined and Peddler variants for classes, strongbox and promotion, 683 to 688, fall in
    /// the second-battle range by number even though their names carry other prefixes. A test on
    /// the 600s range would include them.
    /// </summary>
    [Identifier("Classes_selectMarauderCombined")]
    Classes_selectMarauderCombined = 683,

    [Identifier("Classes_selectMarauderPeddler")]
    Classes_selectMarauderPeddler = 684,

    [Identifier("StrongboxPostOpen_PreRewardCombined")]
    StrongboxPostOpen_PreRewardCombined = 685,

    [Identifier("StrongboxPostOpen_PreRewardPeddler")]
    StrongboxPostOpen_PreRewardPeddler = 686,

    [Identifier("Promotion_PressPromoteCombined")]
    Promotion_PressPromoteCombined = 687,

    [Identifier("Promotion_PressPromotePeddler")]
    Promotion_PressPromotePeddler = 688,

    [Identifier("SecondBattle_SetAIMoveToPlayer")]
    SecondBattle_SetAIMoveToPlayer = 689,

    [Identifier("SecondBattle_DisableTimer_Third")]
    SecondBattle_DisableTimer_Third = 690,

    #endregion

    #region SUBSTEPS
    /// <summary>
    /// Sub-steps start at 1001 for the first battle and at 2001 for the second battle, leaving 1032
    /// to 2000 empty. The numbers 1008 and 1020 are also unassigned.
    /// </summary>
    [Identifier("SubStep_StopGame")]
    SubStep_StopGame = 1001,

    [Identifier("FirstBattle_IntroPlayer_Peddler")]
    FirstBattle_IntroPlayer_Peddler = 1002,

    [Identifier("FirstBattle_IntroPlayer_ArrowPlayer")]
    FirstBattle_IntroPlayer_ArrowPlayer = 1003,

    [Identifier("FirstBattle_IntroOpponents_Peddler")]
    FirstBattle_IntroOpponents_Peddler = 1004,

    /// <summary>
    /// The member is FirstBattle_ShowOpponents_Text, but its Identifier string ends in _Peddler.
    /// </summary>
    [Identifier("FirstBattle_ShowOpponents_Peddler")]
    FirstBattle_ShowOpponents_Text = 1005,

    [Identifier("FirstBattle_Kills_Peddler")]
    FirstBattle_Kills_Peddler = 1006,

    [Identifier("FirstBattle_SecretAction_Text")]
    FirstBattle_SecretAction_Text = 1007,

    /// <summary>
    /// The member is FirstBattle_ChooseAction_Text, but its Identifier string is
    /// FirstBattle_ChooseAction_Peddler.
    /// </summary>
    [Identifier("FirstBattle_ChooseAction_Peddler")]
    FirstBattle_ChooseAction_Text = 1009,

    [Identifier("FirstBattle_SetAmmoOne")]
    FirstBattle_SetAmmoOne = 1010,

    [Identifier("FirstBattle_ForceActionOne_Player_Text")]
    FirstBattle_ForceActionOne_Player_Text = 1011,

    [Identifier("FirstBattle_ForceActionOne_Player_Action")]
    FirstBattle_ForceActionOne_Player_Action = 1012,

    [Identifier("FirstBattle_ForceActionTwo_Player_Text")]
    FirstBattle_ForceActionTwo_Player_Text = 1013,

    [Identifier("FirstBattle_ForceActionTwo_Player_Action")]
    FirstBattle_ForceActionTwo_Player_Action = 1014,

    [Identifier("FirstBattle_ForceActionThree_Player_Text")]
    FirstBattle_ForceActionThree_Player_Text = 1015,

    [Identifier("FirstBattle_ForceActionThree_Player_Action")]
    FirstBattle_ForceActionThree_Player_Action = 1016,

    [Identifier("FirstBattle_WaitForTurnOne")]
    FirstBattle_WaitForTurnOne = 1017,

    [Identifier("FirstBattle_WaitForTurnTwo")]
    FirstBattle_WaitForTurnTwo = 1018,

    [Identifier("FirstBattle_WaitForTurnThree")]
    FirstBattle_WaitForTurnThree = 1019,

    [Identifier("FirstBattle_TakeOutOthers_Peddler")]
    FirstBattle_TakeOutOthers_Peddler = 1021,

    [Identifier("FirstBattle_WaitForTurnFour")]
    FirstBattle_WaitForTurnFour = 1022,

    [Identifier("FirstBattle_FirstWin_Peddler")]
    FirstBattle_FirstWin_Peddler = 1023,

    [Identifier("FirstBattle_ConfirmActionOne_Player_Text")]
    FirstBattle_ConfirmActionOne_Player_Text = 1024,

    [Identifier("FirstBattle_ConfirmActionOne_Player_Action")]
    FirstBattle_ConfirmActionOne_Player_Action = 1025,

    /// <summary>
    /// DisableActionUpdate has no battle prefix in either its name or its Identifier string,
    /// although it sits among the first-battle sub-steps at 1026.
    /// </summary>
    [Identifier("DisableActionUpdate")]
    DisableActionUpdate = 1026,

    [Identifier("FirstBattle_ConfirmActionTwo_Player_Text")]
    FirstBattle_ConfirmActionTwo_Player_Text = 1027,

    [Identifier("FirstBattle_ConfirmActionTwo_Player_Action")]
    FirstBattle_ConfirmActionTwo_Player_Action = 1028,

    [Identifier("FirstBattle_ConfirmActionThree_Player_Text")]
    FirstBattle_ConfirmActionThree_Player_Text = 1029,

    [Identifier("FirstBattle_ConfirmActionThree_Player_Action")]
    FirstBattle_ConfirmActionThree_Player_Action = 1030,

    [Identifier("FirstBattle_ReloadInstruction_Text")]
    FirstBattle_ReloadInstruction_Text = 1031,

    [Identifier("SecondBattle_SniperInfo_Peddler")]
    SecondBattle_SniperInfo_Peddler = 2001,

    [Identifier("SecondBattle_RattleInfo_Peddler")]
    SecondBattle_RattleInfo_Peddler = 2002,

    [Identifier("SecondBattle_TurnTimer_Peddler")]
    SecondBattle_TurnTimer_Peddler = 2003,

    [Identifier("SecondBattle_ForceActionOne_Player_Text")]
    SecondBattle_ForceActionOne_Player_Text = 2004,

    [Identifier("SecondBattle_ForceActionOne_Player_Action")]
    SecondBattle_ForceActionOne_Player_Action = 2005,

    [Identifier("SecondBattle_SuddenDeath_Peddler")]
    SecondBattle_SuddenDeath_Peddler = 2006,

    [Identifier("SecondBattle_ConfirmActionOne_Player_Text")]
    SecondBattle_ConfirmActionOne_Player_Text = 2007,

    [Identifier("SecondBattle_ConfirmActionOne_Player_Action")]
    SecondBattle_ConfirmActionOne_Player_Action = 2008,

    [Identifier("SecondBattle_RattleInfo_Arrow")]
    SecondBattle_RattleInfo_Arrow = 2009,

    [Identifier("SecondBattle_TurnPenalty")]
    SecondBattle_TurnPenalty = 2010,

    [Identifier("SecondBattle_TurnPenalty_Text")]
    SecondBattle_TurnPenalty_Text = 2011,

    /// <summary>
    /// The Classes Combined sub-steps, 2012 to 2014, follow the second-battle sub-steps numerically
    /// rather than the main Classes steps at 104 to 116.
    /// </summary>
    [Identifier("Classes_BustOutMarauderCombined")]
    Classes_BustOutMarauderCombined = 2012,

    [Identifier("Classes_BustOutSniperCombined")]
    Classes_BustOutSniperCombined = 2013,

    [Identifier("Classes_GoToClassesCombined")]
    Classes_GoToClassesCombined = 2014,

    #endregion
    #region PUSH NOTIFICATIONS
    /// <summary>
    /// Push-notification members begin at 3001. The last one, 3102, is the highest value in the
    /// enum, and nothing is declared from 3003 to 3101.
    /// </summary>
    [Identifier("Classes_ChooseMarauder")]
    Classes_ChooseMarauder = 3001,

    [Identifier("Classes_ChooseMarauderLeader")]
    Classes_ChooseMarauderLeader = 3002,

    [Identifier("Promotion_GoToPromoteFromCard")]
    Promotion_GoToPromoteFromCard = 3102,
    #endregion
}
