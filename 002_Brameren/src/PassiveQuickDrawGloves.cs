/// <summary>
/// Gear addition that, when triggered on a player, spends one use of the gear item with the same
/// index. It fires a UseGear effect and reports the use to MetaGame.Gears before reducing the uses.
/// Owners that are not players return before any of this happens.
/// </summary>
public class PassiveQuickDrawGloves : GearAddition
{
    #region Methods

    public PassiveQuickDrawGloves(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveQuickDrawGlovesSaveData(this);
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

        MetaGame.Gears.OnGearUsed(player.playerData.uid, GearIdentifier.QuickDrawGloves);

        gearUsed.ReduceUsesRemaining();
    }
    #endregion
}
