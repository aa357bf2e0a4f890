/*
 * Reports a gear use: the player's uid and the gear matching gearIndex are captured at
 * construction and passed to MetaGame on Perform.
 */
using static LinqExtensions.LinqExtensions;

public class GearUsedCall : NewBoardActEffects
{
    long UID;
    BaseGear gear;

    public GearUsedCall(NewBoardAct boardAct, PlayerObject playerObject, int gearIndex) : base(boardAct)
    {
        UID = playerObject.playerData.uid;
        gear = playerObject.gears.FindSafe(i => i.gearIndex == gearIndex);
    }

    public override void Perform()
    {
        MetaGame.Gears.OnGearUsed(UID, gear.gearIdentifier);
    }
}
