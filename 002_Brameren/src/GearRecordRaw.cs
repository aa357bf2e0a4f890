/*
 * Holds one gear row as plain strings and integers in a Serializable class, which
 * GearRecord.ParseDataRaw turns into enums and flags. GearTypeEnum maps the geartype text to a
 * GearType and falls back to Item.
 */
using System;
using UnityEngine;

[Serializable]
public class GearRecordRaw : DataSheetRecordRaw
{ 
    public string trigger;
    public string durability;
    public string weapontype;
    public string priority;
    public string showammo;
    public int uses;
    public string showtarget;
    public int target;
    public string showrange;
    public int range;
    public int targetableheight;
    public int noiseradius;
    
    public string rarity;
    public string geartype; // Sidearm or Item

    public int slots;
    public int cooldown;

    public string buylocation;
    public string purchasecurrency;
    public string oldpurchasecurrency;
    public string available;

    public string noncompatibleclasses;
}

public static class GearTypeEnum
{
    public static GearType FromString(string val)
    {
        // Only spaces are trimmed and case is ignored, so " item" and "Sidearm" both parse. A tab
        // or any other word logs a warning and yields Item.
        val = val.Trim(' ').ToUpperInvariant();
        switch (val)
        {
            case "SIDEARM": return GearType.Sidearm;
            case "ITEM": return GearType.Item;
            default:
                Debug.LogWarning("Gear type not properly set. Defaulting to item.");
                return GearType.Item;
        }
    }
}
