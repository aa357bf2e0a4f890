using System;

/// <summary>
/// Parsed poker hand row: how many cards the hand takes and the rank a player needs to trade it in.
/// </summary>
public class PokerHandsRecord : DataSheetRecord<PokerHandsRecordRaw, PokerHandsIdentifier>
{
	public int cardsNeeded;
	public int rank;

	public PokerHandsRecord(PokerHandsRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(PokerHandsRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);
		cardsNeeded = recordRaw.cardsneeded;
		rank = recordRaw.rank;
	}
}

[Serializable]
public class PokerHandsRecordRaw : DataSheetRecordRaw
{
	public int cardsneeded;
	public int rank;
}
