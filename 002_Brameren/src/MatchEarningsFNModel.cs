/*
 * Builds the end-of-match result data from the local player's match statistics and server
 * settings. CalculateMatchRewards fills one ResultViewData in three passes. The gold pass adds a
 * placement payout plus any positive bounty, holdup and swindle gold. The XP pass sums per-stat
 * scores taken from settings, clamps the sum at zero and scales it by a product of multipliers.
 * The fame pass adds rows only when a fame ante is set; each pass appends display rows and sets
 * its own total.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchEarningsFNModel : BaseFoxgloveNetworkModel
{
    public MatchEarningsFNModel(Brameren.Dataset userData) : base(userData)
    {

    }

	/// <summary>
	/// Positions are 1-based, and allEndPositions goes through to the ante model's payout lookup
	/// together with the player's own position.
	/// </summary>
	public ResultViewData CalculateMatchRewards(GameModeData gameMode, int[] allEndPositions,
		int playerEndPosition, MultiplayerCollectionData playerData)
	{
		ResultViewData results = new ResultViewData();

		SetGoldRewards(ref results, gameMode.goldMatchAnte, allEndPositions, playerEndPosition, playerData);
		SetXPRewards(ref results, gameMode, allEndPositions, playerEndPosition, playerData);
		SetFameRewards(ref results, gameMode.fameMatchAnte, allEndPositions, playerEndPosition);
		return results;
	}

	// Gold rewards
	private List<ResultViewDataRow> SetGoldRewards(ref ResultViewData results, MatchAnteIdentifier anteIdentifier,
		int[] allEndPositions, int playerEndPosition, MultiplayerCollectionData playerData)
	{
		List<ResultViewDataRow> goldRows = new List<ResultViewDataRow>();

		// PAYOUT
		int placeReward = DataManager.MatchAnteModel.GetMatchRewardForPosition(anteIdentifier, allEndPositions,
			playerEndPosition);
		// The payout row is added even when the reward is zero, while the later gold sources are
		// added only when they are positive.
		results.totalGold += placeReward;
		results.goldRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "PAYOUT", placeReward));

		// BOUNTY
		int bountyReward = playerData.MatchResolveData.wantedBountyEarned;
		if (bountyReward > 0)
		{
			results.totalGold += bountyReward;
			results.goldRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "BOUNTY", bountyReward));
		}

		// HOLDUPS  any
		int holdupGoldReward = playerData.MatchResolveData.GetHoldupGold();
		if (holdupGoldReward > 0)
		{
			results.totalGold += holdupGoldReward;
			results.goldRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "HOLDUP", holdupGoldReward));
		}

		// SWINDLES
		int swindleGoldReward = playerData.MatchResolveData.GetSwindleGold();
		if (swindleGoldReward > 0)
		{
			results.totalGold += swindleGoldReward;
			results.goldRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "SWINDLE", swindleGoldReward));
		}

		return goldRows;
	}

	private void SetXPRewards(ref ResultViewData results, GameModeData gameMode,
		int[] allEndPositions, int playerEndPosition, MultiplayerCollectionData playerData)
	{
		// Work out the final score using the server data.
		int killCount = playerData.MatchResolveData.kills;
		int revengeCount = playerData.MatchResolveData.revenge;
		int distinctionsCount = playerData.MatchResolveData.distinctions;
		int deathCount = playerData.MatchResolveData.deaths;

		// Each score source adds a row only when it is non-zero, but all five are summed whether
		// they are shown or not.
		int scorePlacement = CalculateXPPlace(playerEndPosition);
		if (scorePlacement != 0)
		{
			string posStr = string.Format("{0} PLACE", GetEndPositionString(playerEndPosition));
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, posStr, scorePlacement));
		}

		int scoreFromKills = CalculateXPKills(killCount);
		if (scoreFromKills != 0)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "KILLS", scoreFromKills));
		}

		int scoreFromRevenges = CalculateXPRevenge(revengeCount);
		if (scoreFromRevenges != 0)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "REVENGE", scoreFromRevenges));
		}

		int scoreFromDistinctions = CalculateXPDistinctions(distinctionsCount);
		if (scoreFromDistinctions != 0)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "DISTINCTIONS",
				scoreFromDistinctions));
		}

		// Deaths use their own settings multiplier, so a negative setting turns this into a
		// penalty that can pull the sum below zero.
		int scoreFromDeaths = CalculateXPDeaths(deathCount);
		if (scoreFromDeaths != 0)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, "DEATHS", scoreFromDeaths));
		}

		int scoreBeforeRank = scorePlacement + scoreFromKills + scoreFromRevenges +
							  scoreFromDistinctions + scoreFromDeaths;

		// The sum is clamped before the multipliers are applied, and totalXP is clamped again
		// further down.
		if (scoreBeforeRank < 0)
		{
			scoreBeforeRank = 0;
		}

		// The rank factor depends on the match's town tier and the profile's current level. It is
		// one factor of the product below, so a factor of 0 skips its row and makes total XP 0.
		float scoreRankBonus =
			DataManager.UserLevelModel.GetRankFactor(gameMode.townTierId,
				SingleSceneSingleton<PlayerProfile>.Instance.Level.value);
		if (scoreRankBonus != 0)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Multipliers, "RANK FACTOR", scoreRankBonus));
		}

		// This factor is fixed at 1, so its row is never added and it leaves the product
		// unchanged; the match-stakes and VIP factors behave the same way.
		float gearMultiplier = 1f;
		if (gearMultiplier != 1f)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Multipliers, "GEAR BONUS", gearMultiplier));
		}

		float gameModeMultiplier = 1f;
		if (gameModeMultiplier != 1f)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Multipliers, "MATCH STAKES", gameModeMultiplier));
		}

		// The kill streak recorded for the match selects the wanted multiplier, and a value of 1
		// shows no row.
		float wantedMultiplier = MetaGame.Wanted.GetWantedMultiplierForStreak(playerData.MatchResolveData.killStreak);
		if (wantedMultiplier != 1)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Multipliers, "WANTED STREAK", wantedMultiplier));
		}

		float vipBonusMultiplier = 1f;
		if (vipBonusMultiplier != 1)
		{
			results.xpRows.Add(new ResultViewDataRow(ResultsCategoryType.Multipliers, "VIP", vipBonusMultiplier));
		}

		float multiplierTotal =
			scoreRankBonus * gearMultiplier * gameModeMultiplier * wantedMultiplier * vipBonusMultiplier;

		// Example: a base of 120, a rank factor of 1.5, a wanted factor of 2 and the fixed factors
		// at 1 give 120 * 3 = 360 XP, and RoundToInt then rounds the float result.
		float totalXP = scoreBeforeRank * multiplierTotal;

		if (totalXP <= 0)
		{
			totalXP = 0;
		}

		results.totalXP = Mathf.RoundToInt(totalXP);
	}

	/// <summary>
	/// Reads a comma-separated list of scores indexed by finishing place. Example: the setting
	/// "100,50,20,0" with position 2 gives index 1 and a score of 50. A missing setting or an
	/// out-of-range place scores 0.
	/// </summary>
	private int CalculateXPPlace(int endPosition)
	{
		endPosition--;
		string resultStr;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FinalScoreForPlace, out resultStr)) return 0;
		int[] places = DataManager.SettingsModel.CommaSeparatedToInt(resultStr);
		if (endPosition < 0 || endPosition >= places.Length)
		{
			Debug.Log($"INVALID END POSITION: {endPosition}, PLACES LENGTH = {places.Length}");
			return 0;
		}
		return places[endPosition];
	}

	private int CalculateXPKills(int killCount)
	{
		float multiplier;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FinalScorePerKill, out multiplier)) return 0;
		float pointsPerKill;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FinalScoreKillRequired, out pointsPerKill)) return 0;

		// With at least one kill, the score is kills times the per-kill setting, so 3 kills at
		// 10.5 give 31.5, floored to 31. With no kills, the FinalScoreKillRequired setting value
		// is used as it is.
		float killAmount = killCount > 0 ? killCount * multiplier : pointsPerKill;

		return Mathf.FloorToInt(killAmount);
	}

	/// <summary>
	/// Revenges, distinctions and deaths follow the same rule: the count times a settings
	/// multiplier, floored, or 0 when the setting is missing.
	/// </summary>
	private int CalculateXPRevenge(int revengeCount)
	{
		float multiplier;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FinalScorePerRevenge, out multiplier)) return 0;
		float revengeAmount = revengeCount * multiplier;

		return Mathf.FloorToInt(revengeAmount);
	}

	private int CalculateXPDistinctions(int distinctionsCount)
	{
		float multiplier;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FinalScorePerDistinction, out multiplier)) return 0;
		float distinctionsAmount = distinctionsCount * multiplier;
		return Mathf.FloorToInt(distinctionsAmount);
	}

	private int CalculateXPDeaths(int deathCount)
	{
		float multiplier;
		if(!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.FinalScorePerDeath, out multiplier)) return 0;
		float deathAmount = deathCount * multiplier;

		// FloorToInt rounds toward negative infinity, so a death score of -2.5 becomes -3.
		return Mathf.FloorToInt(deathAmount);
	}

	// Fame rewards: add percentage using anteIdentifier and placement and multipy it with anteIdentifier
	private void SetFameRewards(ref ResultViewData results, MatchAnteIdentifier fameAnteIdentifier, int[] allEndPositions, int playerEndPosition)
	{
		// Without a fame ante, no fame rows are added and totalFame keeps its default.
		if (fameAnteIdentifier == MatchAnteIdentifier.None)
		{
			return;
		}

		int fameReward = DataManager.MatchAnteModel.GetMatchRewardForPosition(fameAnteIdentifier, allEndPositions,
			playerEndPosition);
		int ante = DataManager.MatchAnteModel.GetMatchAnte(fameAnteIdentifier);


		string posStr = $"{GetEndPositionString(playerEndPosition)} PLACE";
		// The place row shows the payout divided by the ante and the multiplier row shows the
		// ante, so the two multiply back to the reward. Example: a reward of 300 at an ante of 100
		// shows 3 and 100, and totalFame is 300.
		results.fameRows.Add(new ResultViewDataRow(ResultsCategoryType.Earnings, posStr, (float)fameReward / ante));
		results.fameRows.Add(new ResultViewDataRow(ResultsCategoryType.Multipliers, "EVENT MULTIPLIER", ante));
		results.totalFame = Mathf.RoundToInt(fameReward);
	}

	/// <summary>
	/// Only places 1 to 4 have labels. Any other value gives an empty string, which leaves the row
	/// label as just " PLACE".
	/// </summary>
	public static string GetEndPositionString(int endPosition)
	{
		switch (endPosition)
		{
			case 1: return "1ST";
			case 2: return "2ND";
			case 3: return "3RD";
			case 4: return "4TH";

		}

		return string.Empty;
	}
}
