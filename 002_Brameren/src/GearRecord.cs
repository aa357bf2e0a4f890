/*
 * Converts one raw gear row into typed fields. ParseDataRaw runs the base parsing first, then maps
 * text columns to enums and flags and copies the numeric columns unchanged. Text flags count as
 * true only when they read "true", in any letter case.
 */
using System;
using UnityEngine;
using IdentifierExtensions;

public class GearRecord : DataSheetRecord<GearRecordRaw, GearIdentifier>
{
    public string trigger;
    public GearDurability durability;
    public int durabilityValue;
    public TargetingType targetingType;
    public Priority priority;
    public int targetableHeight;
    public int noiseRadius;
    public int uses;
    public int target;
    public int range;
    public bool uiShowAmmo;
    public bool uiShowTarget;
    public bool uiShowRange;

    public CardRarityIdentifier rarity;
    public GearType gearType;

    public int slots;
    public int cooldown;

    public PlayerClassIdentifier[] nonCompatibleClasses;

    public bool available;

    public GearRecord(GearRecordRaw recordRaw) : base(recordRaw)
    {
    }

    public override void ParseDataRaw(GearRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        this.trigger = recordRaw.trigger;
        durability = recordRaw.durability.ParseIdentifierEnum<GearDurability>();
        // Only two durability kinds set durabilityValue: Single gives 1 and ItemCount gives -1.
        // Any other kind leaves the field at the value it already had.
        if (durability == GearDurability.Single)
        {
            durabilityValue = 1;
        }
        else if (durability == GearDurability.ItemCount)
        {
            durabilityValue = -1;
        }
        targetingType = TargetingTypeEnum.FromString(recordRaw.weapontype);
        priority = PriorityEnum.FromString(recordRaw.priority);
        targetableHeight = recordRaw.targetableheight;
        noiseRadius = recordRaw.noiseradius;
        recordRaw.rarity.TryParseIdentifierEnum(out rarity);
        this.gearType = GearTypeEnum.FromString(recordRaw.geartype);
        this.slots = recordRaw.slots;
        this.cooldown = recordRaw.cooldown;

        // Availability is lower-cased without an explicit culture, while the UI flags below use
        // ToLowerInvariant. Both accept "True" and "TRUE".
        this.available = (recordRaw.available.ToLower() == "true");
        
        recordRaw.noncompatibleclasses.TryParseStringToIdentifierCollection(out this.nonCompatibleClasses);



        uses = recordRaw.uses;
        range = recordRaw.range;
        target = recordRaw.target;
        // Each UI flag is true only for the text true in any case. Any other text, including "yes"
        // or "1", gives false.
        uiShowAmmo = recordRaw.showammo.ToLowerInvariant().Equals("true");
        uiShowRange = recordRaw.showrange.ToLowerInvariant().Equals("true");
        uiShowTarget = recordRaw.showtarget.ToLowerInvariant().Equals("true");
    }
}
