/*
 * Answers player level questions from the user level sheet: after loading, the records are copied
 * and sorted by identifier, and every query walks that sorted list. Progress uses cumulative XP
 * thresholds, and town tier lookups read each record's unlock array. Rank-up rewards and unlock
 * levels combine these with the town tier and poker hand models. GetRankFactor turns the gap
 * between the player's rank and a tier's unlock level into a multiplier read from a
 * comma-separated setting.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class UserLevelModel : DataSheetModel<UserLevelRecord, UserLevelRecordRaw, UserLevelIdentifier>
{
	/// <summary>
	/// Empty until LoadRawData runs, so every query before that finds nothing.
	/// </summary>
	private List<UserLevelRecord> sortedDataSheetRecords = new List<UserLevelRecord>();

	public override void LoadRawData()
	{
		base.LoadRawData();

		sortedDataSheetRecords = dataSheetRecords.Values.ToListSafe();
		sortedDataSheetRecords.Sort((UserLevelRecord a, UserLevelRecord b) =>
		{
			return ((int) a.identifier).CompareTo((int) b.identifier);
		});
	}

	#region DataSheets

	public override UserLevelRecord CreateDataSheetRecordInstance(UserLevelRecordRaw recordRaw)
	{
		return new UserLevelRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.UserLevel;
	}

	protected override int IdentifierToInt(UserLevelIdentifier identifier)
	{
		return (int) identifier;
	}
	#endregion

	/// <summary>
	/// Example: thresholds 100, 250, 500 and xp 175 stop at index 1, and (175 - 100) / (250 - 100)
	/// gives 0.5; xp of 500 or more returns 1.
	/// </summary>
	public float GetProgressForNextLevel(int xp)
	{
		int i = 0;
		for (; i < sortedDataSheetRecords.Count; i++)
		{
			if (xp < sortedDataSheetRecords[i].totalXPRequired)
				break;
		}

		// if we're at the maximum level, then the user's progress to the next level should be maxed out
		if (i == sortedDataSheetRecords.Count)
			return 1;

		int totalXPRequiredForPreviousLevel = i > 0 ? sortedDataSheetRecords[i - 1].totalXPRequired : 0;
		int totalXPRequiredForCurrentLevel = sortedDataSheetRecords[i].totalXPRequired;
		int xpNeededForRange = totalXPRequiredForCurrentLevel - totalXPRequiredForPreviousLevel;
		int xpTowardsNextLevel = xp - totalXPRequiredForPreviousLevel;
		return (float) xpTowardsNextLevel / xpNeededForRange;
	}

	/// <summary>
	/// Returns the record's position in the sorted list plus one, not its identifier, so the first
	/// record gives 1; a tier no record lists gives int.MaxValue.
	/// </summary>
	public int GetLevelToUnlockTownTierId(TownTiersIdentifier townTierIdentifier)
	{
		for (int playerLevel = 0; playerLevel < sortedDataSheetRecords.Count; playerLevel++)
		{
			UserLevelRecord userLevelRecord = sortedDataSheetRecords[playerLevel];
			for (int i = 0; i < userLevelRecord.townTierUnlocks.Length; i++)
			{
				if (userLevelRecord.townTierUnlocks[i] == townTierIdentifier)
					return playerLevel + 1;
			}
		}

		return int.MaxValue;
	}

	public TownTiersIdentifier[] GetTownTiersUnlockedOnLevel(int level)
	{
		for (int i = 0; i < sortedDataSheetRecords.Count; i++)
		{
			if ((int)sortedDataSheetRecords[i].identifier == level)
			{
				return sortedDataSheetRecords[i].townTierUnlocks;
			}
		}
		return new TownTiersIdentifier[] { };
	}

    /// <summary>
    /// Collects unlocks from every record whose identifier is at or below the level, in ascending
    /// order, keeping any tier listed by more than one record.
    /// </summary>
    public TownTiersIdentifier[] GetAllTownTiersUnlockedForLevel(int level)
	{
		List<TownTiersIdentifier> unlockedTiers = new List<TownTiersIdentifier>();
		for (int i = 0; i < sortedDataSheetRecords.Count; i++)
		{
			if ((int)sortedDataSheetRecords[i].identifier <= level)
			{
                UserLevelRecord record = sortedDataSheetRecords[i];
                if(record.townTierUnlocks.Length > 0)
                {
                    unlockedTiers.AddRange(record.townTierUnlocks);
                }
			}
		}
		return unlockedTiers.ToArray();
	}

	/// <summary>
	/// Walks from the highest record down; once the record matching userRank is reached, the first
	/// record with unlocks gives its last tier. Example: tiers at levels 2 and 5 with rank 4 return
	/// level 2's last tier. An unmatched rank gives CopperCreek.
	/// </summary>
	public TownTiersIdentifier GetHighestTownTierForLevel(int userRank)
	{
		bool startSearch = false;
		for (int i = sortedDataSheetRecords.Count - 1; i >= 0; i--)
		{
			UserLevelRecord record = sortedDataSheetRecords[i];
			if ((int)record.identifier == userRank)
			{
				startSearch = true;
			}
			if (startSearch && record.townTierUnlocks.Length > 0)
			{
				return record.townTierUnlocks[record.townTierUnlocks.Length - 1];
			}
		}
		return TownTiersIdentifier.CopperCreek;
	}

	/// <summary>
	/// Returns null when no record matches fromLevel; otherwise each tier unlocked there adds a
	/// tier reward plus its class, gear and poker hand unlocks.
	/// </summary>
	public CompleteRewardData GetRewardForRankUp(int fromLevel)
	{
		TownTiersIdentifier[] rewards = null;
		for (int playerLevel = 0; playerLevel < sortedDataSheetRecords.Count; playerLevel++)
		{
			if ((int)sortedDataSheetRecords[playerLevel].identifier == fromLevel)
			{
				rewards = sortedDataSheetRecords[playerLevel].townTierUnlocks;
				break;
			}
		}

		if (rewards == null)
			return null;

		var complete = new CompleteRewardData(RewardViewType.RankUp);
		foreach (var data in rewards)
		{
			complete.rewards.Add(new SingleRewardData(SingleRewardData.RewardCategory.TownTier, ((int)data).ToString(), "1"));

			var classes = DataManager.TownTiersModel.GetClassUnlocks(data);
			foreach(var c in classes)
			{
				complete.rewards.Add(new SingleRewardData(SingleRewardData.RewardCategory.PlayerClass, ((int)c).ToString(), "1"));
			}

			var gears = DataManager.TownTiersModel.GetGearUnlocks(data);
			foreach(var g in gears)
			{
				complete.rewards.Add(new SingleRewardData(SingleRewardData.RewardCategory.Gear, ((int)g).ToString(), "1"));
			}

			var pokers = DataManager.PokerHandsModel.GetClassUnlocks(fromLevel);
			foreach(var p in pokers)
			{
				complete.rewards.Add(new SingleRewardData(SingleRewardData.RewardCategory.PokerHand, ((int)p).ToString(), "1"));
			}
		}

		//Could add these values directly to rewards array, but there is no elegant way of telling if this reward is unlocked via rankup.
		//Adding this metadata here in the extra data instead.
		complete.extraData = new int[] { fromLevel, fromLevel + 1 };

		return complete;
	}

	public float GetRankFactor(TownTiersIdentifier townTierId, int userRank)
	{
		// The starting tier, and a player below a tier's unlock level, both get a factor of 1.
		if (townTierId == TownTiersIdentifier.CopperCreek)
		{
			return 1f;
		}
		var townTierUnlockLevel = GetLevelToUnlockTownTierId(townTierId);
		// Example: with the setting 0.5,0.75,1 a gap of 1 gives 0.75 and a gap of 5 gives the last
		// value, 1; a missing setting leaves 1.
		var userRankUnlockDif = userRank - townTierUnlockLevel;
		if(userRankUnlockDif < 0)
		{
			return 1f;
		}
		var ramp = 1f;
		string rampComaList;
		if(DataManager.SettingsModel.TryGetValue(SettingsIdentifier.KeysTownTierRampUp, out rampComaList))
		{
			var floats = DataManager.SettingsModel.CommaSeperatedToFloat(rampComaList);
			if(userRankUnlockDif < floats.Length)
			{
				ramp = floats[userRankUnlockDif];
			}
			else
			{
				ramp = floats[floats.Length - 1];
			}
		}
		return ramp;
	}

	/// <summary>
	/// Returns the identifier of the first sorted record listing the gear's tier; gear on
	/// CopperCreek, or a tier no record lists, gives 0.
	/// </summary>
	public int GetLevelToUnlockGear(GearIdentifier gearIdentifier)
	{
		var tierId = DataManager.TownTiersModel.GetTownTierByGearUnlock(gearIdentifier);
		if(tierId == TownTiersIdentifier.CopperCreek)
		{
			return 0;
		}
		foreach(var userLevelData in sortedDataSheetRecords)
		{
			if(userLevelData.townTierUnlocks == null)
			{
				continue;
			}
			foreach(var townTier in userLevelData.townTierUnlocks)
			{
				if(townTier == tierId)
				{
					return (int)userLevelData.identifier;
				}
			}
		}
		return 0;
	}
	/// <summary>
	/// Same lookup as GetLevelToUnlockGear, starting from the tier that unlocks the class.
	/// </summary>
	public int GetLevelToUnlockClass(PlayerClassIdentifier classIdentifier)
	{
		var tierId = DataManager.TownTiersModel.GetTownTierByClassUnlock(classIdentifier);
		if(tierId == TownTiersIdentifier.CopperCreek)
		{
			return 0;
		}
		foreach (var userLevelData in sortedDataSheetRecords)
		{
			if (userLevelData.townTierUnlocks == null)
			{
				continue;
			}
			foreach (var townTier in userLevelData.townTierUnlocks)
			{
				if (townTier == tierId)
				{
					return (int)userLevelData.identifier;
				}
			}
		}
		return 0;
	}
}
