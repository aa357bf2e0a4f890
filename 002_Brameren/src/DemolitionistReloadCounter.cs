/// <summary>
/// Demolitionist's only and always ailment
/// Every time a specific skill is used twice, gains a special ammo
/// </summary>
public class DemolitionistReloadCounter : BaseAilment
{
    public short reloadsNeeded;
    /// <summary>
    /// A LateVariable, so each change raises OnReloadsChanged with the old and new counts.
    /// </summary>
    public LateVariable<short> reloads;

    public DemolitionistReloadCounter(MapData mapData, BoardObject target, short reloadNeeded) 
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.reloadsNeeded = reloadNeeded;
        reloads = new LateVariable<short>(0);
        reloads.onValueChange += OnReloadsChanged;
    }

    public DemolitionistReloadCounter(MapData mapData, DemolitionistReloadCounterSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        reloadsNeeded = saveData.reloadsNeeded;
        reloads = new LateVariable<short>(saveData.reloads);
        reloads.onValueChange += OnReloadsChanged;
    }

    private void OnReloadsChanged(short oldValue, short newValue, object[] args)
    {
        // Fires only on an exact match. Example: with reloadsNeeded 2, a count of 1 does nothing,
        // and reaching 2 refills ammo to maxAmmo and resets the count to 0.
        if (newValue == this.reloadsNeeded)
        {
            var p = target as PlayerObject;
            p.ammo.QuickSetValue(p.maxAmmo.GetValue());
            EffectsEvent.AdjustAmmo((int)target, 1, true);

            reloads.QuickSetValue(0);
        }
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new DemolitionistReloadCounterSaveData(this);
    }
}
