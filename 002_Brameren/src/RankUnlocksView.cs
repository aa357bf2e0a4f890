/*
 * Shows a rank-up's rewards. Town tier goes to one shared cell, while each class or gear reward
 * gets its own cloned cell under its container. SetCellUnlockData wipes earlier output through
 * ResetToDefault, then turns a container on only when at least one reward of its kind appears.
 * Poker hand rewards have no case here and are not shown. OnDisable also resets, so cloned cells
 * are destroyed whenever the view is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using FENRIREX;

public class RankUnlocksView : MonoBehaviour 
{
	[SerializeField] private GameObject classesContainer;
	[SerializeField] private GameObject gearsContainer;
	[SerializeField] private Transform classCellParent;
	[SerializeField] private Transform gearCellParent;
	[SerializeField] private CellRankUpTownTier cellRankUpTownTierInstance;
	[SerializeField] private ClassGridViewCell classCellPrefab;
	[SerializeField] private SimpleGearView gearCellPrefab;
	/// <summary>
	/// Clones made by the Insert methods, kept so ResetToDefault can destroy them.
	/// </summary>
	private List<ClassGridViewCell> classCells = new List<ClassGridViewCell>();
	private List<SimpleGearView> gearCells = new List<SimpleGearView>();

	private void OnDisable()
	{
		ResetToDefault();
	}

	private void ResetToDefault()
	{
		GUIUtil.SetActive(classesContainer, false);
		GUIUtil.SetActive(gearsContainer, false);
		for(int i = 0; i < classCells.Count; i++)
		{
			Destroy(classCells[i].gameObject);
		}
		// Unity's Destroy takes effect later in the frame, so the list is cleared to drop the
		// references right away.
		classCells.Clear();

		for(int i = 0; i < gearCells.Count; i++)
		{
			Destroy(gearCells[i].gameObject);
		}
		gearCells.Clear();

		cellRankUpTownTierInstance.ResetRankUp();
	}

	public void SetCellUnlockData(int userLevel)
	{
		ResetToDefault();

		var rewards = DataManager.UserLevelModel.GetRewardForRankUp(userLevel);
		foreach(var singleReward in rewards.rewards)
		{
			switch(singleReward.rewardCategory)
			{
				case SingleRewardData.RewardCategory.TownTier:
					cellRankUpTownTierInstance.InsertReward(singleReward.rewardIdentifier, singleReward.rewardValue);
					break;
				case SingleRewardData.RewardCategory.PlayerClass:
					GUIUtil.SetActive(classesContainer, true);
					InsertClassCell(singleReward.rewardIdentifier, singleReward.rewardValue);
					break;
				case SingleRewardData.RewardCategory.Gear:
					GUIUtil.SetActive(gearsContainer, true);
					InsertGearCell(singleReward.rewardIdentifier, singleReward.rewardValue);
					break;
			}
		}
	}

	public void InsertClassCell(string identifier, string value)
	{
		int iIdentifier;
		// The identifier must parse as an integer or no cell is added. For example, "7" becomes
		// class value 7, shown locked and tinted with that class's current rarity color.
		if(int.TryParse(identifier, out iIdentifier))
		{
			PlayerClassIdentifier classId = (PlayerClassIdentifier)iIdentifier;
			var clonedCell = Instantiate(classCellPrefab, classCellParent);
			clonedCell.data = new ClassGridViewData(true)
			{
				classIdentifier = classId, 
				isAvailable = true, 
				isUnlocked = false, 
				backgroundColor = MetaGame.CharacterCards.GetCurrentRarityColor(classId),
			};
			clonedCell.Refresh();
			classCells.Add(clonedCell);
		}
	}

	public void InsertGearCell(string identifier, string value)
	{
		int iIdentifier;
		// Gear identifiers are parsed the same way; a non-numeric string adds no cell.
		if(int.TryParse(identifier, out iIdentifier))
		{
			GearIdentifier gearId = (GearIdentifier)iIdentifier;
			var clonedCell = Instantiate(gearCellPrefab, gearCellParent);
			clonedCell.ApplyData(gearId, true);
			gearCells.Add(clonedCell);
		}
	}
}
