/// <summary>
/// Gear addition whose Trigger acts only when the owner is a player. It looks up the gear with this
/// index, plays the UseGear effect, records the SnakeBiteKit use with MetaGame.Gears and takes one
/// use off the gear.
/// </summary>
public class PassiveSnakeBiteKit : GearAddition
{
    #region Methods

    public PassiveSnakeBiteKit(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveSnakeBiteKitSaveData(this);
    }

    public override void Trigger()
    {
        PlayerObject player = boardObject as PlayerObject;

        if (player == null)
            return;

        BaseGear gearUsed = player.gears.Find(
            delegate (BaseGear i)
            {
                return i.gearIndex == gearIndex;
            }
        );

        EffectsEvent.UseGear((int)player, gearIndex, true);

        MetaGame.Gears.OnGearUsed(player.playerData.uid, GearIdentifier.SnakeBiteKit);

        gearUsed.ReduceUsesRemaining();
    }
    #endregion
}
