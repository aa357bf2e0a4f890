/*
 * Answers gameplay questions about how two action types affect each other, using records fetched
 * by identifier from the base data sheet. One record exists per identifier, and its per-opponent
 * columns list the effects that identifier suffers from each kind of opponent.
 * GetInteractionResult is the single switch that turns an opponent identifier into the matching
 * column. IsDeath, IsDangerous and GetResult all go through that switch, while the remaining
 * getters read one scalar field of a single record.
 */
using System.Collections;
using System.Collections.Generic;
using LinqExtensions;

public class ActionResultsModel : DataSheetModel<ActionResultsRecord, ActionResultsRecordRaw, ActionResultsIdentifier>
{
    /// <summary>
    /// Looks up the column for comparison in the identifier's record and reports whether it lists
    /// Death, so it asks whether identifier dies when it meets comparison.
    /// </summary>
    public bool IsDeath(ActionResultsIdentifier identifier, ActionResultsIdentifier comparison)
    {
        ActionResultsRecord record = GetDataSheetRecord(identifier);
        IEnumerable<ActionSettingsIdentifier> results = GetInteractionResult(record, comparison);

        return results.AnySafe(i => i == ActionSettingsIdentifier.Death);
    }

    /// <summary>
    /// Same lookup as IsDeath, but true when any lasting status effect (bleed, bound, poison, stuck
    /// or burn) is listed rather than outright death.
    /// </summary>
    public bool IsDangerous(ActionResultsIdentifier identifier, ActionResultsIdentifier comparison)
    {
        ActionResultsRecord record = GetDataSheetRecord(identifier);
        IEnumerable<ActionSettingsIdentifier> results = GetInteractionResult(record, comparison);

        return results.AnySafe(i => i == ActionSettingsIdentifier.Bleed ||
                                    i == ActionSettingsIdentifier.Bound ||
                                    i == ActionSettingsIdentifier.Poison ||
                                    i == ActionSettingsIdentifier.Stuck ||
                                    i == ActionSettingsIdentifier.Burn);
    }

    /// <summary>
    /// Builds both sides of an encounter with crossed lookups: the first record is indexed by the
    /// second identifier and the second record by the first, so each list holds what happens to
    /// that side.
    /// </summary>
    public InteractionResults GetResult(ActionResultsIdentifier first, ActionResultsIdentifier second)
    {
        //Get different Records, that represent the different Attackers.
        //First Attacker
        ActionResultsRecord first_attacker_record = GetDataSheetRecord(first);
        // The column array is copied into a new list, so changes to the result never write back
        // into the record's array.
        var firstAttacherResult = new List<ActionSettingsIdentifier>(GetInteractionResult(first_attacker_record, second));

        //Second Attacker
        ActionResultsRecord second_attackerRecord = GetDataSheetRecord(second);
        var secondAttackerResult = new List<ActionSettingsIdentifier>(GetInteractionResult(second_attackerRecord, first));

        return new InteractionResults(firstAttacherResult, secondAttackerResult);
    }

    /// <summary>
    /// Maps the opponent identifier to the column of record holding its effects; e.g. Knife returns
    /// record.knife and SawWeapon returns record.saw.
    /// </summary>
    private ActionSettingsIdentifier[] GetInteractionResult(ActionResultsRecord record, ActionResultsIdentifier interactionType)
    {
        switch (interactionType)
        {
            #region Objects
            case ActionResultsIdentifier.BulletWeapon:
                return record.bulletWeapon;
            case ActionResultsIdentifier.ShotgunWeapon:
                return record.shotgunWeapon;
            case ActionResultsIdentifier.MeleeWeapon:
                return record.meleeWeapon;
            case ActionResultsIdentifier.Explosive:
                return record.explosive;
            case ActionResultsIdentifier.Bandit:
                return record.bandit;
            case ActionResultsIdentifier.Outlaw:
                return record.outlaw;
            case ActionResultsIdentifier.Marauder:
                return record.marauder;
            case ActionResultsIdentifier.Pugilist:
                return record.pugilist;
            case ActionResultsIdentifier.Sniper:
                return record.sniper;
            case ActionResultsIdentifier.Survivalist:
                return record.survivalist;
            case ActionResultsIdentifier.Demolitionist:
                return record.demolitionist;
            case ActionResultsIdentifier.Trapper:
                return record.trapper;
            case ActionResultsIdentifier.Bomber:
                return record.bomber;
            case ActionResultsIdentifier.BearTrap:
                return record.bearTrap;
            case ActionResultsIdentifier.TNT:
                return record.TNT;
            case ActionResultsIdentifier.Hermit:
                return record.hermit;
            case ActionResultsIdentifier.Obstacle:
                return record.obstacle;
            case ActionResultsIdentifier.Corpse:
                return record.corpse;
            case ActionResultsIdentifier.DustStorm:
                return record.dustStorm;
            case ActionResultsIdentifier.Quicksand:
                return record.quicksand;
            case ActionResultsIdentifier.Rattlesnake:
                return record.rattlesnake;
            case ActionResultsIdentifier.RattlesnakeBite:
                return record.rattlesnakeBite;
            case ActionResultsIdentifier.Tornado:
                return record.tornado;
            case ActionResultsIdentifier.Horse:
                return record.horse;
            // A wanted player rides the wanted horse, so others meet him as a mounted player.
            case ActionResultsIdentifier.WantedStarted:
            case ActionResultsIdentifier.HorseMounted:
                return record.horseMounted;
            case ActionResultsIdentifier.PowderKeg:
                return record.powderKeg;
            case ActionResultsIdentifier.Cougar:
                return record.cougar;
            case ActionResultsIdentifier.Noise:
                return record.noise;
            case ActionResultsIdentifier.Buffalo:
                return record.buffalo;
            case ActionResultsIdentifier.Arrow:
                return record.arrow;
            case ActionResultsIdentifier.Beehive:
                return record.beehive;
            case ActionResultsIdentifier.Bees:
                return record.bees;
            case ActionResultsIdentifier.Bear:
                return record.bear;
            case ActionResultsIdentifier.SlumbraPlant:
                return record.slumbraPlant;
            case ActionResultsIdentifier.SleepingSpores:
                return record.sleepingSpores;
            case ActionResultsIdentifier.Ghost:
                return record.ghost;
            case ActionResultsIdentifier.Spear:
                return record.spear;
            case ActionResultsIdentifier.Intimidate:
                return record.intimidate;
            case ActionResultsIdentifier.Fire:
                return record.fire;
            case ActionResultsIdentifier.Mine:
                return record.mine;
            case ActionResultsIdentifier.Thief:
                return record.thief;
            case ActionResultsIdentifier.Knife:
                return record.knife;
            case ActionResultsIdentifier.SawWeapon:
                return record.saw;
            case ActionResultsIdentifier.SnareTrap:
                return record.snareTrap;
            case ActionResultsIdentifier.MeatSlab:
                return record.meatSlab;
            #endregion
            // An identifier without a column gets a new empty array, so callers see no effects for
            // it.
            default:
                return new ActionSettingsIdentifier[0];
        }
    }

    public override ActionResultsRecord CreateDataSheetRecordInstance(ActionResultsRecordRaw recordRaw)
    {
        return new ActionResultsRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.ActionResults;
    }

    /// <summary>
    /// Casting through short keeps only the low 16 bits before widening; any identifier in short
    /// range, e.g. 5, maps to 5.
    /// </summary>
    protected override int IdentifierToInt(ActionResultsIdentifier identifier)
    {
        return (short)identifier;
	}

    /// <summary>
    /// Each getter below fetches the whole record for identifier and returns one field of it
    /// unchanged.
    /// </summary>
    public short GetCalculationPriority(ActionResultsIdentifier identifier)
    {
        ActionResultsRecord record = GetDataSheetRecord (identifier);
        return record.calculationPriority;
    }

    public short GetMoveableHeight(ActionResultsIdentifier identifier)
    {
        ActionResultsRecord record = GetDataSheetRecord (identifier);
        return record.moveableHeight;
    }

    public short GetBlockingHeight(ActionResultsIdentifier identifier)
    {
        ActionResultsRecord record = GetDataSheetRecord (identifier);
        return record.blockingHeight;
    }

    public bool GetBlocksThiefThrow(ActionResultsIdentifier identifier)
    {
        ActionResultsRecord record = GetDataSheetRecord (identifier);
        return record.blocksThiefThrow;
    }

    public short GetStrugglePower(ActionResultsIdentifier identifier)
    {
        ActionResultsRecord record = GetDataSheetRecord (identifier);
        return record.strugglePower;
    }

    public bool IsCougarPrey(ActionResultsIdentifier identifier)
    {
        ActionResultsRecord record = GetDataSheetRecord (identifier);
        return record.cougarPrey;
    }

    /// <summary>
    /// Symmetric check: true only when both records have movesAside set, so swapping first and
    /// second never changes the answer.
    /// </summary>
    public bool DoesMoveAsideFrom(ActionResultsIdentifier first, ActionResultsIdentifier second)
    {
        ActionResultsRecord recordFirst = GetDataSheetRecord (first);
        ActionResultsRecord recordSecond = GetDataSheetRecord (second);

        if (!recordFirst.movesAside || !recordSecond.movesAside)
            return false;

        return true;
    }
}
