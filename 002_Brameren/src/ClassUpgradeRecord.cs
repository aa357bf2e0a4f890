/*
 * Parses one raw class upgrade row into typed fields. The raw identifier must be two parts joined
 * by '-', class then rarity, which fill playerClassIdentifier and cardRarityIdentifier; any other
 * shape logs an error and returns before any stat is copied. Numeric stats are copied across
 * unchanged, skill flags become true for any nonzero value, and the comma-separated effectiveness
 * and visual strings become arrays.
 */
using System;
using UnityEngine;
using ParseExtensions;
using IdentifierExtensions;

public class ClassUpgradeRecord : DataSheetRecord<ClassUpgradeRecordRaw, ClassUpgradeIdentifier>
{
    public PlayerClassIdentifier playerClassIdentifier;
    public CardRarityIdentifier cardRarityIdentifier;
    public short ammo;
    public short target;
    public short targetVisual;
    public short minRange;
    public short maxRange;
    public short maxRangeVisual;
    public short move;
    public short gearSlots;
    public bool passiveSkillUnlocked;
    public float[] passiveSkillEffectiveness;
    public string[] passiveSkillEffectVisual;
    public bool activeSkillUnlocked;
    public float[] activeSkillEffectiveness;

    public ClassUpgradeRecord(ClassUpgradeRecordRaw recordRaw) : base(recordRaw) { }

    public override void ParseDataRaw(ClassUpgradeRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        string[] idSplits = recordRaw.identifier.Split('-');
        if (idSplits.Length != 2)
        {
            Debug.LogError("Invalid identifier! " + recordRaw.identifier);
            return;
        }

        // A part that fails to parse does not stop the remaining fields from being read.
        idSplits[0].TryParseIdentifierEnum(out playerClassIdentifier);
        idSplits[1].TryParseIdentifierEnum(out cardRarityIdentifier);

        ammo = recordRaw.ammo;
        target = recordRaw.target;
        targetVisual = recordRaw.targetvisual;
        minRange = recordRaw.minrange;
        maxRange = recordRaw.maxrange;
        maxRangeVisual = recordRaw.maxrangevisual;
        move = recordRaw.move;
        gearSlots = recordRaw.gearslots;

        passiveSkillUnlocked = recordRaw.passiveskill != 0;
        activeSkillUnlocked = recordRaw.activeskill != 0;

        // Spaces are removed before splitting, so "1.5, 2" gives [1.5, 2]; an entry that fails
        // TryParseFloat stays 0 at its position, so the array length always equals the number of
        // comma-separated parts, and an empty string still yields one entry.
        string[] splitEffectiveness = recordRaw.passiveskilleffectiveness.Replace(" ", string.Empty).Split(',');

        passiveSkillEffectiveness = new float[splitEffectiveness.Length];

        for (int i = 0; i < splitEffectiveness.Length; i++)
        {
            float effValue;
            bool success = splitEffectiveness[i].TryParseFloat(out effValue);
            if (success)
            {
                passiveSkillEffectiveness[i] = effValue;
            }
        }

        // Only spaces at the ends of each part are trimmed here, unlike the number lists, so inner
        // spaces in each text are kept.
        passiveSkillEffectVisual = recordRaw.passiveskilleffectvisual.Split(',');

        for (int i = 0; i < passiveSkillEffectVisual.Length; i++)
        {
            passiveSkillEffectVisual[i] = passiveSkillEffectVisual[i].Trim(' ');
        }

        // Parsed the same way as the passive list above.
        string[] splitActiveEffectiveness = recordRaw.activeskilleffectiveness.Replace(" ", string.Empty).Split(',');

        activeSkillEffectiveness = new float[splitActiveEffectiveness.Length];

        for (int i = 0; i < splitActiveEffectiveness.Length; i++)
        {
            float effValue;
            bool success = splitActiveEffectiveness[i].TryParseFloat(out effValue);
            if (success)
            {
                activeSkillEffectiveness[i] = effValue;
            }
        }
    }
}
