/*
 * Passive quick-draw gloves gear holding a PassiveQuickDrawGloves addition that lives on the
 * player under its gear index. The addition field stays null for a new gear until AddGearAdditions
 * runs; a loaded gear retrieves the addition already present.
 */
using UnityEngine;

public class QuickDrawGlovesGear : PassiveGear
{
    public PassiveQuickDrawGloves addition;

    public QuickDrawGlovesGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.QuickDrawGloves)
    {
    }

    public QuickDrawGlovesGear(MapData mapData, QuickDrawGlovesGearSaveData saveData) : base(mapData, saveData)
    {
        // as returns null if the addition at gearIndex is some other type.
        addition = this.playerObject.GetGearAddition(gearIndex) as PassiveQuickDrawGloves;
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new QuickDrawGlovesGearSaveData(this);
    }

    public override void AddGearAdditions()
    {
        addition = BoardObjectAddition.AddPassive_QuickDrawGloves(playerObject, gearIndex);
    }

    public override void RemoveGearAdditions()
    {
        // Passes the remembered addition back to the player for removal.
        playerObject.RemoveAddition(addition);
    }
}

public class QuickDrawGlovesGearSaveData : PassiveGearSaveData
{
    public QuickDrawGlovesGearSaveData(QuickDrawGlovesGear gear) : base(gear)
    {

    }

    public override void LoadSaveData(MapData mapData)
    {
        _ = new QuickDrawGlovesGear(mapData, this);
    }
}
