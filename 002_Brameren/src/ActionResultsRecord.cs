/*
 * Turns one raw row of action results into typed values. ActionResultsRecordRaw holds the row as
 * shorts and strings. ActionResultsRecord.ParseDataRaw copies the numbers, turns three text flags
 * into bools, and passes each comma-separated column through ParseRawInteractionResultString to
 * get one ActionSettingsIdentifier array per column. The two classes must stay in step field for
 * field, because each typed field is filled by hand from the lowercase raw field of the same name.
 * InteractionResults is a separate holder that pairs two identifier lists, one for the first party
 * acting on the second and one for the reverse.
 */
using System;
using System.Collections.Generic;
using IdentifierExtensions;

/// <summary>
/// If you add new fields here, make sure to 
/// also add these fields to the ActionResultsRecordRaw class.
/// </summary>
public class ActionResultsRecord : DataSheetRecord<ActionResultsRecordRaw, ActionResultsIdentifier>
{
    /// <summary>
    /// The field initialisers give 0 and false until ParseDataRaw overwrites them.
    /// </summary>
    public short calculationPriority = 0;

    /// <summary>
    /// These are taken unchanged from the raw shorts, and nothing here checks their range or sign.
    /// </summary>
    public short moveableHeight = 0;
    public short blockingHeight = 0;
    public short strugglePower = 0;

    /// <summary>
    /// Each of these three flags is true only when its raw text is exactly "TRUE" (see
    /// ParseDataRaw).
    /// </summary>
    public bool blocksThiefThrow = false;
    public bool movesAside = false;
    public bool cougarPrey = false;

    /// <summary>
    /// Each array lists the action settings for one kind of counterpart, in the order written in
    /// its raw column. After ParseDataRaw none of them is null, and an empty column gives a
    /// zero-length array.
    /// </summary>
    public ActionSettingsIdentifier[] bulletWeapon;
    public ActionSettingsIdentifier[] shotgunWeapon;
    public ActionSettingsIdentifier[] meleeWeapon;
    public ActionSettingsIdentifier[] explosive;
    public ActionSettingsIdentifier[] obstacle;
    public ActionSettingsIdentifier[] corpse;
    public ActionSettingsIdentifier[] bandit;
    public ActionSettingsIdentifier[] outlaw;
    public ActionSettingsIdentifier[] marauder;
    public ActionSettingsIdentifier[] pugilist;
    public ActionSettingsIdentifier[] sniper;
    public ActionSettingsIdentifier[] survivalist;
    public ActionSettingsIdentifier[] demolitionist;
    public ActionSettingsIdentifier[] trapper;
    public ActionSettingsIdentifier[] hermit;
    public ActionSettingsIdentifier[] bomber;
    public ActionSettingsIdentifier[] bearTrap;
    public ActionSettingsIdentifier[] TNT;
    public ActionSettingsIdentifier[] dustStorm;
    public ActionSettingsIdentifier[] rattlesnake;
    public ActionSettingsIdentifier[] rattlesnakeBite;
    public ActionSettingsIdentifier[] horse;
    public ActionSettingsIdentifier[] horseMounted;
    public ActionSettingsIdentifier[] tornado;
    public ActionSettingsIdentifier[] quicksand;
    public ActionSettingsIdentifier[] powderKeg;
    public ActionSettingsIdentifier[] cougar;
    public ActionSettingsIdentifier[] noise;
    public ActionSettingsIdentifier[] buffalo;
    public ActionSettingsIdentifier[] arrow;
    public ActionSettingsIdentifier[] beehive;
    public ActionSettingsIdentifier[] bees;
    public ActionSettingsIdentifier[] bear;
    public ActionSettingsIdentifier[] slumbraPlant;
    public ActionSettingsIdentifier[] sleepingSpores;
    public ActionSettingsIdentifier[] ghost;
    public ActionSettingsIdentifier[] spear;
    public ActionSettingsIdentifier[] intimidate;
    public ActionSettingsIdentifier[] fire;
    public ActionSettingsIdentifier[] mine;
    public ActionSettingsIdentifier[] thief;
    public ActionSettingsIdentifier[] knife;
    public ActionSettingsIdentifier[] saw;
    public ActionSettingsIdentifier[] snareTrap;
    public ActionSettingsIdentifier[] meatSlab;

    public ActionResultsRecord(ActionResultsRecordRaw recordRaw)
        : base(recordRaw)
    {
    }

    /// <summary>
    /// Fills every typed field from the matching raw field. A new column needs a field here, a
    /// field in ActionResultsRecordRaw and an assignment below; without the assignment the typed
    /// field keeps its default, which is null for the arrays.
    /// </summary>
    public override void ParseDataRaw(ActionResultsRecordRaw recordRaw)
    {
        // Keeps the base class's part of the parse, so whatever DataSheetRecord reads from the raw
        // row is still read.
        base.ParseDataRaw(recordRaw);

        calculationPriority = recordRaw.calculationpriority;

        moveableHeight = recordRaw.moveableheight;
        blockingHeight = recordRaw.blockingheight;
        strugglePower = recordRaw.strugglepower;

        // The comparison is exact and case-sensitive: "TRUE" gives true, while "true", "True",
        // empty or null all give false. A null string does not throw here, because == on strings
        // handles null.
        movesAside = recordRaw.movesaside == "TRUE" ? true : false;
        cougarPrey = recordRaw.cougarprey == "TRUE" ? true : false;
        blocksThiefThrow = recordRaw.blocksthiefthrow == "TRUE" ? true : false;

        // Every list column goes through the same helper, so each column's entries come out in the
        // order they were written, duplicates included.
        bulletWeapon = ParseRawInteractionResultString(recordRaw.bulletweapon);
        shotgunWeapon = ParseRawInteractionResultString(recordRaw.shotgunweapon);
        meleeWeapon = ParseRawInteractionResultString(recordRaw.meleeweapon);
        explosive = ParseRawInteractionResultString(recordRaw.explosive);
        obstacle = ParseRawInteractionResultString(recordRaw.obstacle);
        corpse = ParseRawInteractionResultString(recordRaw.corpse);
        bandit = ParseRawInteractionResultString(recordRaw.bandit);
        outlaw = ParseRawInteractionResultString(recordRaw.outlaw);
        marauder = ParseRawInteractionResultString(recordRaw.marauder);
        pugilist = ParseRawInteractionResultString(recordRaw.pugilist);
        sniper = ParseRawInteractionResultString(recordRaw.sniper);
        survivalist = ParseRawInteractionResultString(recordRaw.survivalist);
        demolitionist = ParseRawInteractionResultString(recordRaw.demolitionist);
        trapper = ParseRawInteractionResultString(recordRaw.trapper);
        bomber = ParseRawInteractionResultString(recordRaw.bomber);
        bearTrap = ParseRawInteractionResultString(recordRaw.beartrap);
        TNT = ParseRawInteractionResultString(recordRaw.tnt);
        hermit = ParseRawInteractionResultString(recordRaw.hermit);
        dustStorm = ParseRawInteractionResultString(recordRaw.duststorm);
        rattlesnake = ParseRawInteractionResultString(recordRaw.rattlesnake);
        rattlesnakeBite = ParseRawInteractionResultString(recordRaw.rattlesnakebite);
        horse = ParseRawInteractionResultString(recordRaw.horse);
        horseMounted = ParseRawInteractionResultString(recordRaw.horsemounted);
        tornado = ParseRawInteractionResultString(recordRaw.tornado);
        quicksand = ParseRawInteractionResultString(recordRaw.quicksand);
        powderKeg = ParseRawInteractionResultString(recordRaw.powderkeg);
        cougar = ParseRawInteractionResultString(recordRaw.cougar);
        noise = ParseRawInteractionResultString(recordRaw.noise);
        buffalo = ParseRawInteractionResultString(recordRaw.buffalo);
        arrow = ParseRawInteractionResultString(recordRaw.arrow);
        beehive = ParseRawInteractionResultString(recordRaw.beehive);
        bees = ParseRawInteractionResultString(recordRaw.bees);
        bear = ParseRawInteractionResultString(recordRaw.bear);
        slumbraPlant = ParseRawInteractionResultString(recordRaw.slumbraplant);
        sleepingSpores = ParseRawInteractionResultString(recordRaw.sleepingspores);
        ghost = ParseRawInteractionResultString(recordRaw.ghost);
        spear = ParseRawInteractionResultString(recordRaw.spear);
        intimidate = ParseRawInteractionResultString(recordRaw.intimidate);
        fire = ParseRawInteractionResultString(recordRaw.fire);
        mine = ParseRawInteractionResultString(recordRaw.mine);
        knife = ParseRawInteractionResultString(recordRaw.knife);
        thief = ParseRawInteractionResultString(recordRaw.thief);
        saw = ParseRawInteractionResultString(recordRaw.saw);
        snareTrap = ParseRawInteractionResultString(recordRaw.snaretrap);
        meatSlab = ParseRawInteractionResultString(recordRaw.meatslab);
    }

    /// <summary>
    /// Splits a comma-separated list of identifier names into an array of ActionSettingsIdentifier,
    /// keeping entry order and duplicates.
    /// </summary>
    private ActionSettingsIdentifier[] ParseRawInteractionResultString(string rawInteractionResult)
    {
        ActionSettingsIdentifier[] interactionResults;
        // Null and empty both take the else branch, so the result is never null.
        if (!string.IsNullOrEmpty(rawInteractionResult))
        {
            // For example, "X, Y,Z" splits into "X", " Y" and "Z", and after trimming each becomes
            // one of three entries handed to the parser.
            string[] results = rawInteractionResult.Split(',');
            interactionResults = new ActionSettingsIdentifier[results.Length];
            for (int i = 0; i < results.Length; i++)
            {
                // Trim(' ') strips only space characters, so tabs or line breaks around a name
                // stay in the text passed to ParseIdentifierEnum.
                interactionResults[i] = results[i].Trim(' ').ParseIdentifierEnum<ActionSettingsIdentifier>();
            }
        }
        else
        {
            // A zero-length array instead of null lets callers loop or read Length without a null
            // test.
            interactionResults = new ActionSettingsIdentifier[0];
        }

        return interactionResults;
    }
}

/// <summary>
/// If you add new fields here, make sure to also
/// add these fields to the ActionResultsRecord class.
/// </summary>
[Serializable]
public class ActionResultsRecordRaw : DataSheetRecordRaw
{
    /// <summary>
    /// These hold the row before any conversion; ActionResultsRecord.ParseDataRaw does all the
    /// converting.
    /// </summary>
    public short calculationpriority;
    public short moveableheight;
    public short blockingheight;
    public short strugglepower;
    /// <summary>
    /// Flag columns stay text here and become bools only on an exact match with "TRUE".
    /// </summary>
    public string blocksthiefthrow;
    public string movesaside;
    public string cougarprey;
    /// <summary>
    /// Each of these is a comma-separated list of ActionSettingsIdentifier names, or empty for
    /// none.
    /// </summary>
    public string bulletweapon;
    public string shotgunweapon;
    public string meleeweapon;
    public string explosive;
    public string obstacle;
    public string corpse;
    public string bandit;
    public string outlaw;
    public string marauder;
    public string pugilist;
    public string sniper;
    public string survivalist;
    public string demolitionist;
    public string trapper;
    public string hermit;
    public string bomber;
    public string beartrap;
    public string tnt;
    public string duststorm;
    public string rattlesnake;
    public string rattlesnakebite;
    public string horse;
    public string horsemounted;
    public string tornado;
    public string quicksand;
    public string powderkeg;
    public string cougar;
    public string noise;
    public string buffalo;
    public string arrow;
    public string beehive;
    public string bees;
    public string bear;
    public string slumbraplant;
    public string sleepingspores;
    public string ghost;
    public string spear;
    public string intimidate;
    public string fire;
    public string mine;
    public string knife;
    public string thief;
    public string saw;
    public string snaretrap;
    public string meatslab;
}

/// <summary>
/// Pairs the results for both directions of a two-party interaction.
/// </summary>
public class InteractionResults
{
    /// <summary>
    /// readonly fixes which lists are held, not what they contain; the lists can still be changed
    /// through these references.
    /// </summary>
    public readonly List<ActionSettingsIdentifier> resultsFirstWithSecond;
    public readonly List<ActionSettingsIdentifier> resultsSecondWithFirst;

    /// <summary>
    /// Stores the given lists as they are, with no copy and no null check, so the caller and this
    /// object share the same list instances.
    /// </summary>
    public InteractionResults(List<ActionSettingsIdentifier> resultsFirstWithSecond, List<ActionSettingsIdentifier> resultsSecondWithFirst)
    {
        this.resultsFirstWithSecond = resultsFirstWithSecond;
        this.resultsSecondWithFirst = resultsSecondWithFirst;
    }
}
