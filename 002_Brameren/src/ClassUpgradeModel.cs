/*
 * Looks up per-class, per-rarity upgrade stats from the class upgrade sheet and turns the
 * difference between two rarities into a list of rows for a promote screen. Nearly every stat
 * getter goes through GetRecord, which scans the loaded records for a matching class and rarity
 * pair; most getters fall back to 0, false or an empty value when no row matches.
 * CalculateUpgradesFromToRarity reads each stat at both rarities, builds one CardPromoteData per
 * stat that grew plus rows for unlocked skills, then flags dividers between rows.
 * GetLowestRarityForGearSlot walks rarities in the order the card rarity model returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClassUpgradeModel : DataSheetModel<ClassUpgradeRecord, ClassUpgradeRecordRaw, ClassUpgradeIdentifier>
{
    public ClassUpgradeModel() { }

    public override ClassUpgradeRecord CreateDataSheetRecordInstance(ClassUpgradeRecordRaw recordRaw)
    {
        return new ClassUpgradeRecord(recordRaw);
    }

    public override DataSheetType GetDataSheetType()
    {
        return DataSheetType.ClassUpgrade;
    }

    protected override int IdentifierToInt(ClassUpgradeIdentifier identifier)
    {
        return (int)identifier;
    }

    /// <summary>
    /// Linear scan over every loaded record, returning the first whose class and rarity both match,
    /// or null. A None rarity is read as Common, so a caller without a rarity gets the base row.
    /// The scan runs on every getter call: one CalculateUpgradesFromToRarity call can cost up to 16
    /// scans (two per stat for five stats, five for the passive row, one for the active row).
    /// </summary>
    public ClassUpgradeRecord GetRecord(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        if (rarity == CardRarityIdentifier.None)
        {
            rarity = CardRarityIdentifier.Common;
        }

        // The first match in enumeration order wins, so a second row with the same class and
        // rarity is never returned.
        foreach (ClassUpgradeRecord record in dataSheetRecords.Values)
        {
            if (record.playerClassIdentifier == classIdentifier && record.cardRarityIdentifier == rarity)
            {
                return record;
            }
        }

        return null;
    }

    /// <summary>
    /// The int getters below share one pattern: 0 means either a missing row or a stored zero, and
    /// callers cannot tell these apart.
    /// </summary>
    public int GetAmmo(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return 0;
        }

        return record.ammo;
    }

    public int GetTargetVisual(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return 0;
        }

        return record.targetVisual;
    }

    public int GetRangeMin(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return 0;
        }

        return record.minRange;
    }

    public int GetRangeMaxVisual(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return 0;
        }

        return record.maxRangeVisual;
    }

    public int GetMove(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return 0;
        }

        return record.move;
    }

    /// <summary>
    /// Needs a row for the pair to exist, because the result is read from the record without a null
    /// check.
    /// </summary>
    public ClassUpgradeIdentifier GetClassRarityIdentifier(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        return GetRecord(classIdentifier, rarity).identifier;
    }

    public int GetGearSlots(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return 0;
        }

        return record.gearSlots;
    }

    /// <summary>
    /// Reads the slot count of the Legendary row as the class maximum; gives 0 if the class has no
    /// Legendary row.
    /// </summary>
    public int GetMaxGearSlots(PlayerClassIdentifier classIdentifier)
    {
        return GetGearSlots(classIdentifier, CardRarityIdentifier.Legendary);
    }

    /// <summary>
    /// Reverse lookup from a combined upgrade identifier to the class part parsed out of it.
    /// </summary>
    public PlayerClassIdentifier GetClassIdentifier(ClassUpgradeIdentifier identifier)
    {
        ClassUpgradeRecord record = GetDataSheetRecord(identifier);
        return record.playerClassIdentifier;
    }

    public CardRarityIdentifier GetRarityIdentifier(ClassUpgradeIdentifier identifier)
    {
        ClassUpgradeRecord record = GetDataSheetRecord(identifier);
        return record.cardRarityIdentifier;
    }

    /// <summary>
    /// Returns the first rarity in GetRarityList order whose row has at least slotIndex gear slots,
    /// skipping rarities with no row, or None if none reaches it. The result is the lowest rarity
    /// only if that list runs from low to high. Because the test is &gt;=, slotIndex works as a
    /// slot count: with rows holding 1, 1 and 2 slots in list order, slotIndex 2 returns the third
    /// rarity and slotIndex 1 returns the first.
    /// </summary>
    public CardRarityIdentifier GetLowestRarityForGearSlot(PlayerClassIdentifier classIdentifier, int slotIndex)
    {
        CardRarityIdentifier[] orderedRarityList = DataManager.CardRarityModel.GetRarityList();
        foreach (CardRarityIdentifier rarity in orderedRarityList)
        {
            ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
            if (record == null)
            {
                continue;
            }

            if (record.gearSlots >= slotIndex)
            {
                return rarity;
            }
        }

        return CardRarityIdentifier.None;
    }

    /// <summary>
    /// Gives the first passive effectiveness value only when a row exists, the passive is unlocked
    /// and the value list has an entry; otherwise false, with effectiveness left at 0.
    /// </summary>
    public bool TryGetPrimaryPassiveEffectiveness(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity, out float effectiveness)
    {
        effectiveness = 0.0f;

        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return false;
        }

        if (!record.passiveSkillUnlocked)
        {
            return false;
        }

        if (record.passiveSkillEffectiveness.Length == 0)
        {
            return false;
        }

        effectiveness = record.passiveSkillEffectiveness[0];
        return true;
    }

    /// <summary>
    /// Same checks as the float overload; the cast to int truncates toward zero, so 2.7 becomes 2
    /// and -2.7 becomes -2.
    /// </summary>
    public bool TryGetPrimaryPassiveEffectiveness(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity, out int effectiveness)
    {
        effectiveness = 0;

        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return false;
        }

        if (!record.passiveSkillUnlocked)
        {
            return false;
        }

        if (record.passiveSkillEffectiveness.Length == 0)
        {
            return false;
        }

        effectiveness = (int)record.passiveSkillEffectiveness[0];
        return true;
    }

    /// <summary>
    /// Same checks again, with the float value cast to short after truncation.
    /// </summary>
    public bool TryGetPrimaryPassiveEffectiveness(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity, out short effectiveness)
    {
        effectiveness = 0;

        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return false;
        }

        if (!record.passiveSkillUnlocked)
        {
            return false;
        }

        if (record.passiveSkillEffectiveness.Length == 0)
        {
            return false;
        }

        effectiveness = (short)record.passiveSkillEffectiveness[0];
        return true;
    }

    /// <summary>
    /// Returns the record's own array, so writing into the result changes the loaded record; a
    /// missing row gives a new empty array.
    /// </summary>
    public string[] GetPassiveEffectivenessDescription(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier,rarity);
        if (record == null)
        {
            return new string[0];
        }

        return record.passiveSkillEffectVisual;
    }

    /// <summary>
    /// Bounds-checked single entry: a missing row and an index outside the array both give an empty
    /// string rather than throwing.
    /// </summary>
    public string GetPassiveEffectivenessDescription(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity, int index)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return string.Empty;
        }

        if (index < 0 || index >= record.passiveSkillEffectVisual.Length)
        {
            return string.Empty;
        }

        return record.passiveSkillEffectVisual[index];
    }

    /// <summary>
    /// Looks up by combined identifier and returns the record's array directly.
    /// </summary>
    public string[] GetPassiveEffectivenessDescription(ClassUpgradeIdentifier identifier)
    {
        ClassUpgradeRecord record = GetDataSheetRecord(identifier);
        return record.passiveSkillEffectVisual;
    }

    public bool GetPassiveSkillUnlocked(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return false;
        }

        return record.passiveSkillUnlocked;
    }

    /// <summary>
    /// With no matching row this returns a one-element array holding 0 rather than an empty one, so
    /// index 0 can be read in either case.
    /// </summary>
    public float[] GetPassiveSkillValues(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return new float[1];
        }

        return record.passiveSkillEffectiveness;
    }

    /// <summary>
    /// Same fallback as GetPassiveSkillValues: a missing row yields a single 0 entry.
    /// </summary>
    public float[] GetActiveSkillValues(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return new float[1];
        }

        return record.activeSkillEffectiveness;
    }

    public bool GetActiveSkillUnlocked(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarity)
    {
        ClassUpgradeRecord record = GetRecord(classIdentifier, rarity);
        if (record == null)
        {
            return false;
        }

        return record.activeSkillUnlocked;
    }

    /// <summary>
    /// Rows come out in a fixed order: move, ammo, target, range, gear slots, passive, active. A
    /// stat row appears only when the value strictly rises from fromRarity to toRarity, e.g. move 2
    /// to 3 with ammo 4 to 4 gives a move row and no ammo row. Skill rows depend only on the skill
    /// being unlocked at toRarity. A None fromRarity is read as Common by GetRecord.
    /// </summary>
    public List<CardPromoteData> CalculateUpgradesFromToRarity(PlayerClassIdentifier identifier, 
        CardRarityIdentifier fromRarity, CardRarityIdentifier toRarity)
    {
        var promoteData = new List<CardPromoteData>();

        // MOVE
        var fromMove = GetMove(identifier, fromRarity);
        var toMove = GetMove(identifier, toRarity);
        CardPromoteData move = CreateActionFromTo(identifier, toRarity, fromMove, toMove);
        if (move != null)
        {
            promoteData.Add(move);
        }

        // AMMO
        var fromAmmo = GetAmmo(identifier, fromRarity);
        var toAmmo = GetAmmo(identifier, toRarity);
        CardPromoteData ammo = CreateActionFromTo(identifier, toRarity, fromAmmo, toAmmo);
        if (ammo != null)
        {
            promoteData.Add(ammo);
        }

        // TARGET
        var fromTargetVisual = GetTargetVisual(identifier, fromRarity);
        var toTargetVisual = GetTargetVisual(identifier, toRarity);
        CardPromoteData targetVisual = CreateActionFromTo(identifier, toRarity, fromTargetVisual, toTargetVisual);
        if (targetVisual != null)
        {
            promoteData.Add(targetVisual);
        }

        // RANGE
        var fromRange = GetRangeMaxVisual(identifier, fromRarity);
        // Range rows compare the visual maximum, not minRange or maxRange.
        var toRange = GetRangeMaxVisual(identifier, toRarity);
        CardPromoteData range = CreateActionFromTo(identifier, toRarity, fromRange, toRange);
        if (range != null)
        {
            promoteData.Add(range);
        }

        // GEAR SLOTS
        var fromGearSlots = GetGearSlots(identifier, fromRarity);
        // Gear slots use their own row builder with an icon and a localized description instead of
        // the generic action row.
        var toGearSlots = GetGearSlots(identifier, toRarity);
        CardPromoteData gearSlot = CreateGearFromTo(identifier, toRarity, fromGearSlots, toGearSlots);
        if (gearSlot != null)
        {
            promoteData.Add(gearSlot);
        }

        // PASSIVE
        CardPromoteData passive = CreatePassiveSkillFromTo(identifier, fromRarity, toRarity);
        if (passive != null)
        {
            promoteData.Add(passive);
        }

        // ACTIVE
        CardPromoteData active = CreateActiveSkillFromTo(identifier, fromRarity, toRarity);
        if (active != null)
        {
            promoteData.Add(active);
        }

        // Add dividers
        for (int i = 0; i < promoteData.Count - 1; i++)
        {
            promoteData[i].showDivider = true;
        }

        return promoteData;
    }

    /// <summary>
    /// Emits a row whenever the active skill is unlocked at toRarity; fromRarity is not consulted,
    /// and the fixed 0 and 1 values stay hidden because showFromToValue is false.
    /// </summary>
    private CardPromoteData CreateActiveSkillFromTo(PlayerClassIdentifier identifier, CardRarityIdentifier fromRarity, CardRarityIdentifier toRarity)
    {
        bool available = GetActiveSkillUnlocked(identifier, toRarity);
        if (!available)
        {
            return null;
        }

        // The enum name goes into the icon key with its case unchanged, while the name key is
        // lowercased after formatting and the tooltip key lowercases only the enum name.
        string identifierString = string.Format("skill_{0}_active", identifier);

        var fromValue = "0";
        var toValue = "1";

        var passive = new CardPromoteData
        {
            categoryName = "common_activeskill",
            itemName = string.Format("skill_{0}_active_name", identifier.ToString()).ToLower(),
            description = string.Format("skill_{0}_active_tooltip_message", identifier.ToString().ToLower()),
            isRawImage = true,
            rawImage = IconBundle.LoadIconTexture(IconFolderTypes.Skills, IconSizeTypes.X128, identifierString),
            showFromToValue = false,
            leftValue = fromValue,
            rightValue = toValue
        };

        return passive;
    }

    /// <summary>
    /// Returns null unless the passive is unlocked at toRarity; the row shows the first visual
    /// description at each rarity side by side, and a side with no row or no entry shows an empty
    /// string.
    /// </summary>
    private CardPromoteData CreatePassiveSkillFromTo(PlayerClassIdentifier identifier, CardRarityIdentifier fromRarity, CardRarityIdentifier toRarity)
    {
        bool available = GetPassiveSkillUnlocked(identifier, toRarity);
        if (!available)
        {
            return null;
        }

        string identifierString = string.Format("skill_{0}_passive", identifier);

        float fromValueF = 0.0f;
        TryGetPrimaryPassiveEffectiveness(identifier, fromRarity, out fromValueF);

        float toValueF = 0.0f;
        TryGetPrimaryPassiveEffectiveness(identifier, toRarity, out toValueF);

        string fromValue = GetPassiveEffectivenessDescription(identifier, fromRarity, 0);
        string toValue = GetPassiveEffectivenessDescription(identifier, toRarity, 0);

        var passive = new CardPromoteData
        {
            categoryName = "common_passiveskill",
            itemName = string.Format("skill_{0}_passive_name", identifier.ToString().ToLower()),
            description = string.Format("skill_{0}_passive_locked_tooltip_message", identifier.ToString().ToLower()),
            isRawImage = true,
            rawImage = IconBundle.LoadIconTexture(IconFolderTypes.Skills, IconSizeTypes.X128, identifierString),
            showFromToValue = true,
            leftValue = fromValue,
            rightValue = toValue
        };

        return passive;
    }

    /// <summary>
    /// Only a strict rise yields a row; the localized template receives the number of slots gained,
    /// so going from 1 to 3 formats 2 into the text.
    /// </summary>
    private CardPromoteData CreateGearFromTo(PlayerClassIdentifier identifier, CardRarityIdentifier toRarity, int from, int to)
    {
        if (from >= to)
        {
            return null;
        }

        var descriptionTemplate = TSLocalization.GetTranslation("promote_gear_description", false, true);

        var gearSlot = new CardPromoteData
        {
            categoryName = "common_gear",
            itemName = "classes_classpromote_gearslot",
            description = string.Format(descriptionTemplate, (to - from).ToString()),
            isRawImage = true,
            rawImage = IconBundle.LoadIconTexture(IconFolderTypes.Gears, IconSizeTypes.X64, "gear_pocket_icon"),
            showFromToValue = true,
            leftValue = from.ToString(),
            rightValue = to.ToString()
        };

        return gearSlot;
    }

    /// <summary>
    /// Shared by the move, ammo, target and range rows; it stores only the numeric pair under fixed
    /// name and description strings and no sprite, so those four rows differ only in their values.
    /// A fall or no change returns null.
    /// </summary>
    private CardPromoteData CreateActionFromTo(PlayerClassIdentifier identifier, CardRarityIdentifier toRarity, int from, int to)
    {
        if (from >= to)
        {
            return null;
        }

        var action = new CardPromoteData
        {
            categoryName = "classes_classpromote_action",
            itemName = "ACTION_NAME",
            description = "ACTION_DESCRIPTION",
            isRawImage = false,
            sprite = null,
            showFromToValue = true,
            leftValue = from.ToString(),
            rightValue = to.ToString()
        };

        return action;
    }
}
