/// <summary>
/// Gear addition whose Trigger acts only for a player owner. It finds the gear with the matching
/// index and fires UseGear. It then reports the SmellingSalts use to MetaGame.Gears and reduces
/// that gear's remaining uses. Other owners are ignored.
/// </summary>
public class PassiveSmellingSalts : GearAddition
{
    #region Methods

    public PassiveSmellingSalts(BoardObject boardObject, int gearIndex) : base(boardObject, gearIndex)
    {
    }

    public override AdditionSaveData CreateSaveData()
    {
        return new PassiveSmellingSaltsSaveData(this);
    }

    public override void Trigger()
    {
        PlayerObject player = boardObject as PlayerObject;

        if (player == null)
            return;

        BaseGear gearUsed = player.gears.Find(
            delegate(BaseGear i)
            {
                return i.gearIndex == gearIndex;
            }
        );

        EffectsEvent.UseGear((int)player, gearIndex, true);
        
        MetaGame.Gears.OnGearUsed(player.playerData.uid, GearIdentifier.SmellingSalts);
        
        gearUsed.ReduceUsesRemaining();
    }
    #endregion
}
