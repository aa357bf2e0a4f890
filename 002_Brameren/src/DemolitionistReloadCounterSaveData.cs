/*
 * Saves the reloads needed and the reload count of a demolitionist reload counter, and rebuilds
 * the counter from this record on load.
 */
using UnityEngine;

public class DemolitionistReloadCounterSaveData : AilmentSaveData
{
    public short reloadsNeeded;
    public short reloads;

    public DemolitionistReloadCounterSaveData(DemolitionistReloadCounter ailment) : base(ailment)
    {
        reloadsNeeded = ailment.reloadsNeeded;
        // Only the current value of reloads, read with GetValue, is stored.
        reloads = ailment.reloads.GetValue();
    }

    public override BaseAilment LoadSaveData(MapData mapData)
    {
        return new DemolitionistReloadCounter(mapData, this);
    }
}
