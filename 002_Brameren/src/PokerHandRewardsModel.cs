/// <summary>
/// Wraps the poker hand rewards sheet. GetReward throws on an unknown reward.
/// </summary>
public class PokerHandRewardsModel : DataSheetModel<PokerHandRewardsRecord, PokerHandRewardsRecordRaw, PokerHandRewardsIdentifier>
{
	public override PokerHandRewardsRecord CreateDataSheetRecordInstance(PokerHandRewardsRecordRaw recordRaw)
	{
		return new PokerHandRewardsRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.PokerHandRewards;
	}

	protected override int IdentifierToInt(PokerHandRewardsIdentifier identifier)
	{
		return (short)identifier;
	}

	public PokerHandRewardData GetReward(PokerHandRewardsIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).reward;
	}

	/// <summary>
	/// Gives the enum's 0, which names no hand, for a reward with no row.
	/// </summary>
	public PokerHandsIdentifier GetHandIdentifier(PokerHandRewardsIdentifier identifier)
	{
		PokerHandRewardsRecord record = GetDataSheetRecord(identifier);
		return record == null ? default(PokerHandsIdentifier) : record.handIdentifier;
	}

	/// <summary>
	/// True when the reward is class cards of a rarity.
	/// </summary>
	public bool IsClassReward(PokerHandRewardsIdentifier identifier)
	{
		return GetReward(identifier).rewardType.GetCroppedType() == CroppedPokerHandRewardType.Cards;
	}
}
