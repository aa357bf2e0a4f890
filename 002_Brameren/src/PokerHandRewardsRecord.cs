using System;
using IdentifierExtensions;

/// <summary>
/// Parsed poker hand reward row. The identifier is "hand-number", e.g. "OnePair-1"; the hand is
/// the part before the '-'.
/// </summary>
public class PokerHandRewardsRecord : DataSheetRecord<PokerHandRewardsRecordRaw, PokerHandRewardsIdentifier>
{
	public PokerHandsIdentifier handIdentifier;
	public PokerHandRewardData reward;

	public PokerHandRewardsRecord(PokerHandRewardsRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(PokerHandRewardsRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);
		handIdentifier = recordRaw.identifier.Split('-')[0].ParseIdentifierEnum<PokerHandsIdentifier>();
		reward = new PokerHandRewardData
		{
			rewardType = recordRaw.rewardtype.ParseIdentifierEnum<PokerHandRewardType>(),
			value = recordRaw.value
		};
	}
}

[Serializable]
public class PokerHandRewardsRecordRaw : DataSheetRecordRaw
{
	public string rewardtype;
	public int value;
}
