/// <summary>
/// Holds a tip's place in the fixed tip sequence, where 0 is outside it, and its availability flag,
/// both copied unchanged from the raw row.
/// </summary>
public class GameTipRecord : DataSheetRecord<GameTipRecordRaw, GameTipIdentifier>
{
    public int fixedOrder;
    public bool available;

    public GameTipRecord(GameTipRecordRaw recordRaw) : base(recordRaw) {}

    public override void ParseDataRaw(GameTipRecordRaw recordRaw)
    {
        base.ParseDataRaw(recordRaw);

        fixedOrder = recordRaw.fixedorder;
        available = recordRaw.available;
    }
}
