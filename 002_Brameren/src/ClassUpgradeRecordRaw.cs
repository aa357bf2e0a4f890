/*
 * Serializable raw class upgrade row read before ClassUpgradeRecord converts it: nonzero skill
 * shorts mean unlocked, and the strings are comma-separated lists.
 */
using System;

[Serializable]
public class ClassUpgradeRecordRaw : DataSheetRecordRaw
{
    public short ammo;
    public short target;
    public short targetvisual;
    public short minrange;
    public short maxrange;
    public short maxrangevisual;
    public short move;
    public short gearslots;
    public short passiveskill;
    public string passiveskilleffectiveness;
    public string passiveskilleffectvisual;
    public short activeskill;
    public string activeskilleffectiveness;
}
