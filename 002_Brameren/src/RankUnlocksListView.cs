/*
 * Lists what a given rank-up unlocks by routing each reward of that level into one of four fixed
 * category cells. The cells are cloned once in Awake, so SetCellUnlockData and OnDisable work only
 * after Awake has run. Both clear the cells with ResetRankUp.
 */
using UnityEngine;

public class RankUnlocksListView : MonoBehaviour
{
	[SerializeField] private Transform cellViewsParent;
	[SerializeField] private CellRankUpTownTier cellRankUpTownTierPrefab;
	[SerializeField] private CellRankUpClasses cellRankUpClassesPrefab;
	[SerializeField] private CellRankUpGears cellRankUpGearsPrefab;
	[SerializeField] private CellRankUpPokerHands cellRankUpPokerHandsPrefab;
	private CellRankUpTownTier cellRankUpTownTierInstance;
	private CellRankUpClasses cellRankUpClassesInstance;
	private CellRankUpGears cellRankUpGearsInstance;
	private CellRankUpPokerHands cellRankUpPokerHandsInstance;

	private void Awake()
	{
		// Instantiate with a parent appends each clone as the last child, so the cells keep this
		// order under cellViewsParent.
		cellRankUpTownTierInstance = Instantiate(cellRankUpTownTierPrefab, cellViewsParent);
		cellRankUpClassesInstance = Instantiate(cellRankUpClassesPrefab, cellViewsParent);
		cellRankUpGearsInstance = Instantiate(cellRankUpGearsPrefab, cellViewsParent);
		cellRankUpPokerHandsInstance = Instantiate(cellRankUpPokerHandsPrefab, cellViewsParent);
	}

	private void OnDisable()
	{
		cellRankUpTownTierInstance.ResetRankUp();
		cellRankUpClassesInstance.ResetRankUp();
		cellRankUpGearsInstance.ResetRankUp();
		cellRankUpPokerHandsInstance.ResetRankUp();
	}

	public void SetCellUnlockData(int userLevel)
	{
		// Every cell is reset first so rewards from an earlier level never mix with this one.
		cellRankUpTownTierInstance.ResetRankUp();
		cellRankUpClassesInstance.ResetRankUp();
		cellRankUpGearsInstance.ResetRankUp();
		cellRankUpPokerHandsInstance.ResetRankUp();

		var rewards = DataManager.UserLevelModel.GetRewardForRankUp(userLevel);
		foreach(var singleReward in rewards.rewards)
		{
			// Rewards whose category has no case here are skipped silently.
			switch(singleReward.rewardCategory)
			{
				case SingleRewardData.RewardCategory.TownTier:
					cellRankUpTownTierInstance.InsertReward(singleReward.rewardIdentifier, singleReward.rewardValue);
					break;
				case SingleRewardData.RewardCategory.PlayerClass:
					cellRankUpClassesInstance.InsertReward(singleReward.rewardIdentifier, singleReward.rewardValue);
					break;
				case SingleRewardData.RewardCategory.Gear:
					cellRankUpGearsInstance.InsertReward(singleReward.rewardIdentifier, singleReward.rewardValue);
					break;
				case SingleRewardData.RewardCategory.PokerHand:
					cellRankUpPokerHandsInstance.InsertReward(singleReward.rewardIdentifier, singleReward.rewardValue);
					break;
			}
		}
	}
}
