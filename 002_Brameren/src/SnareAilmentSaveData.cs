/*
 * Snare ailment snapshot that copies the total and remaining snared turns; LoadSaveData recreates
 * a SnaredAilment from them.
 */
using System;

[Serializable]
public class SnareAilmentSaveData : AilmentSaveData
{
    public short turnsSnared;

    public short turnsSnaredRemaining;

    public SnareAilmentSaveData(SnaredAilment snaredAilment) : base(snaredAilment)
    {
        turnsSnared = snaredAilment.turnsSnared;
        turnsSnaredRemaining = snaredAilment.turnsSnaredRemaining;
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new SnaredAilment(mapData, this);
    }
}
