using System.Collections.Generic;

/// <summary>
/// Wraps the poker hands sheet. GetCardsNeeded and GetRank throw on an unknown hand.
/// </summary>
public class PokerHandsModel : DataSheetModel<PokerHandsRecord, PokerHandsRecordRaw, PokerHandsIdentifier>
{
	public override PokerHandsRecord CreateDataSheetRecordInstance(PokerHandsRecordRaw recordRaw)
	{
		return new PokerHandsRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.PokerHands;
	}

	protected override int IdentifierToInt(PokerHandsIdentifier identifier)
	{
		return (short)identifier;
	}

	public int GetCardsNeeded(PokerHandsIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).cardsNeeded;
	}

	/// <summary>
	/// The player rank from which the hand can be traded in.
	/// </summary>
	public int GetRank(PokerHandsIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).rank;
	}

	/// <summary>
	/// The hands that unlock at the given rank.
	/// </summary>
	public List<PokerHandsIdentifier> GetClassUnlocks(int rank)
	{
		List<PokerHandsIdentifier> hands = new List<PokerHandsIdentifier>();
		foreach (PokerHandsRecord record in dataSheetRecords.Values)
		{
			if (record.rank == rank)
			{
				hands.Add(record.identifier);
			}
		}
		return hands;
	}
}
