using UnityEngine;

/// <summary>
/// One piece of gear a player piece carries into a match. Constructing a gear adds it to the
/// player's gear list; its gear index is its place in that list, which ties it to its additions,
/// acts and effects. A usesRemaining of -1 means unlimited uses.
/// </summary>
public abstract class BaseGear
{
    public delegate void GearEventDelegate(PlayerObject playerObject, BaseGear gear);

    public int gearIndex;
    public PlayerObject playerObject;
    public GearIdentifier gearIdentifier;
    public int usesRemaining;
    public bool disabled;
    public bool additionsRemoved;

    public event GearEventDelegate onGearUsed;
    public event GearEventDelegate onGearDisabled;

    public BaseGear(PlayerObject playerObject, GearIdentifier gearIdentifier)
    {
        this.playerObject = playerObject;
        this.gearIdentifier = gearIdentifier;
        gearIndex = playerObject.gears.Count;
        usesRemaining = DataManager.GearModel.GetGearRecord(gearIdentifier).uses;
        playerObject.gears.Add(this);
    }

    /// <summary>
    /// The owner is found by its unique identifier, so it must already be on the map (or among the
    /// removed objects) when its gear is loaded.
    /// </summary>
    public BaseGear(MapData mapData, BaseGearSaveData saveData)
    {
        playerObject = (PlayerObject)mapData.GetBoardObject(saveData.playerObjectID);
        gearIdentifier = saveData.gearIdentifier;
        gearIndex = saveData.gearIndex;
        usesRemaining = saveData.usesRemaining;
        disabled = saveData.disabled;
        additionsRemoved = saveData.additionsRemoved;
        playerObject.gears.Add(this);
    }

    public abstract BaseGearSaveData CreateSaveData();

    public abstract void AddGearAdditions();

    public abstract void RemoveGearAdditions();

    public abstract bool IsPassive();

    /// <summary>
    /// Spends one use; the gear disables itself when the last one is spent.
    /// </summary>
    public void ReduceUsesRemaining()
    {
        if (usesRemaining == -1)
        {
            return;
        }

        usesRemaining = Mathf.Max(0, usesRemaining - 1);

        if (usesRemaining == 0)
        {
            SetDisabled(true);
        }
    }

    /// <summary>
    /// Disabling removes the gear's additions once; the views learn of it through
    /// TriggerOnGearDisabled when the effect plays.
    /// </summary>
    public void SetDisabled(bool disabled)
    {
        this.disabled = disabled;

        if (disabled && !additionsRemoved)
        {
            RemoveGearAdditions();
            additionsRemoved = true;
        }
    }

    public void TriggerOnGearUsed()
    {
        onGearUsed?.Invoke(playerObject, this);
    }

    public void TriggerOnGearDisabled()
    {
        onGearDisabled?.Invoke(playerObject, this);
    }

    /// <summary>
    /// Builds the gear of the piece's class loadout and adds each gear's additions. Empty slots and
    /// gear with no in-match part are skipped.
    /// </summary>
    public static void CreateGear(MapData mapData, PlayerObject playerObject)
    {
        foreach (GearIdentifier identifier in playerObject.classData.gears)
        {
            BaseGear gear = null;

            switch (identifier)
            {
                case GearIdentifier.BowieKnife: gear = new BowieKnifeGear(mapData, playerObject); break;
                case GearIdentifier.Machete: gear = new MacheteGear(mapData, playerObject); break;
                case GearIdentifier.Cigar: gear = new CigarGear(mapData, playerObject); break;
                case GearIdentifier.Saw: gear = new SawGear(mapData, playerObject); break;
                case GearIdentifier.MeatSlab: gear = new MeatSlabGear(mapData, playerObject); break;
                case GearIdentifier.SnareTrap: gear = new SnareTrapGear(mapData, playerObject); break;
                case GearIdentifier.BrassKnuckles: gear = new BrassKnucklesGear(mapData, playerObject); break;
                case GearIdentifier.Saddle: gear = new SaddleGear(mapData, playerObject); break;
                case GearIdentifier.FreshCarrot: gear = new CarrotGear(mapData, playerObject); break;
                case GearIdentifier.QuickDrawGloves: gear = new QuickDrawGlovesGear(mapData, playerObject); break;
                case GearIdentifier.EagleFeather: gear = new EagleFeatherGear(mapData, playerObject); break;
                case GearIdentifier.SnakeBiteKit: gear = new SnakeBiteKitGear(mapData, playerObject); break;
                case GearIdentifier.Splint: gear = new SplintGear(mapData, playerObject); break;
                case GearIdentifier.SmellingSalts: gear = new SmellingSaltsGear(mapData, playerObject); break;
            }

            gear?.AddGearAdditions();
        }
    }
}
