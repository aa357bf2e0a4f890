/// <summary>
/// Active gear whose action is a point-targeted knife attack.
/// </summary>
public class BowieKnifeGear : ActiveGear
{
    public BowieKnifeGear(MapData mapData, PlayerObject playerObject) : base(playerObject, GearIdentifier.BowieKnife, ActionType.ShootAction)
    {
        playerAction = new BowieKnifeAction(mapData, playerObject, gearIndex);
    }

    public BowieKnifeGear(MapData mapData, BowieKnifeGearSaveData saveData) : base(mapData, saveData)
    {
        // The action is not saved, so it is built again from the gear index.
        playerAction = new BowieKnifeAction(mapData, playerObject, gearIndex);
    }

    public override BaseGearSaveData CreateSaveData()
    {
        return new BowieKnifeGearSaveData(this);
    }
}
