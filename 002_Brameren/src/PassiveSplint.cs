/// <summary>
/// Gear addition that spends a use of the player's matching gear when triggered. The effect event
/// and the Splint usage report come first, and the use count is reduced last. Owners that are not
/// players make Trigger return at once.
/// </summary>
public class PassiveSplint : GearAddition
{
    #region Methods

    public PassiveSplint(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveSplintSaveData(this);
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
        MetaGame.Gears.OnGearUsed(player.playerData.uid, GearIdentifier.Splint);
        
        gearUsed.ReduceUsesRemaining();
    }
    #endregion
}
