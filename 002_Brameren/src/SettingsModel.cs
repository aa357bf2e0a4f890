/*
 * Reads typed values out of the settings data sheet, where each entry is stored as one string, and
 * derives game rules from them. The TryGetValue overloads fetch a record and parse its text; the
 * comma-list helpers and the higher-level methods build on them, mostly falling back to a default
 * when a setting cannot be read. A static snapshot of the last board is kept separately:
 * CacheCurrentGameData must run before GetLastPlayedGameDataString returns anything, and
 * GetHelpEmailStrings embeds that string in a support email body.
 */
using System;
using System.Text.RegularExpressions;
using IdentifierExtensions;
using ParseExtensions;
using StringExt;
using UnityEngine;

public class SettingsModel : DataSheetModel<SettingsRecord, SettingsRecordRaw, SettingsIdentifier>
{
	/// <summary>
	/// Matches one space, backslash, pipe, forward slash, double quote or single quote; any of
	/// these anywhere in a nickname rejects it.
	/// </summary>
	public const string NICK_INVALID_CHAR_REGEX = "[\\ \\\\|/\"']";

	public SettingsModel()
	{
	}

	public override SettingsRecord CreateDataSheetRecordInstance(SettingsRecordRaw recordRaw)
	{
		return new SettingsRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.Settings;
	}

	protected override int IdentifierToInt(SettingsIdentifier identifier)
	{
		return (short)identifier;
	}

	public string TryGetRandomBotName()
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(SettingsIdentifier.BotFirstNames);
		// Outer spaces are trimmed before splitting and the chosen name is trimmed again, so "Ann,
		// Bob" can yield "Bob" but never " Bob"; an empty setting gives one empty name.
		string[] botNames = dataSheetRecord.settingsValue.Trim(new char[]
		{
			' '
		}).Split(new char[]
		{
			','
		});
		// UnityEngine.Random.Range with int bounds excludes the upper bound, so every name in the
		// list can be picked.
		int nameIndex = global::UnityEngine.Random.Range(0, botNames.Length);
		return botNames[nameIndex].Trim(new char[]
		{
			' '
		});
	}

	public bool TryGetValue(SettingsIdentifier identifier, out byte value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		int parsedValue;
		bool result = dataSheetRecord.settingsValue.TryParseInt(out parsedValue);
		// The parsed int is narrowed by cast, so in the default unchecked context 300 becomes 44;
		// the return value only reports whether parsing succeeded.
		value = (byte)parsedValue;
		return result;
	}

	public bool TryGetValue(SettingsIdentifier identifier, out short value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		int parsedValue;
		bool result = dataSheetRecord.settingsValue.TryParseInt(out parsedValue);
		// Same narrowing as the byte overload: 70000 becomes 4464.
		value = (short)parsedValue;
		return result;
	}

	public bool TryGetValue(SettingsIdentifier identifier, out int value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		return dataSheetRecord.settingsValue.TryParseInt(out value);
	}

	public bool TryGetValue(SettingsIdentifier identifier, out float value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		return dataSheetRecord.settingsValue.TryParseFloat(out value);
	}

	public bool TryGetValue(SettingsIdentifier identifier, out double value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		return dataSheetRecord.settingsValue.TryParseDouble(out value);
	}

	public bool TryGetValue(SettingsIdentifier identifier, out long value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		return dataSheetRecord.settingsValue.TryParseLong(out value);
	}

	public bool TryGetValue(SettingsIdentifier identifier, out string value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		value = dataSheetRecord.settingsValue;
		// Always reports success with the raw text, so callers must parse it themselves to detect
		// bad values.
		return true;
	}

	public bool TryGetValue(SettingsIdentifier identifier, out Color value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		return ColorUtility.TryParseHtmlString(dataSheetRecord.settingsValue, out value);
	}

	public int[] CommaSeparatedToInt(string rawArray)
	{
		if (string.IsNullOrEmpty(rawArray))
		{
			return null;
		}
		rawArray = rawArray.Replace(" ", string.Empty);
		// Spaces are stripped and empty entries dropped, so " 1, 2,,3" gives [1, 2, 3]; a single
		// unparsable entry such as "1,x" makes the whole result null, as does null or empty input.
		string[] entries = rawArray.Split(new char[]
		{
			','
		}, StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			int parsedValue;
			if (!entries[i].TryParseInt(out parsedValue))
			{
				return null;
			}
			values[i] = parsedValue;
		}
		return values;
	}

	public float[] CommaSeperatedToFloat(string rawArray)
	{
		if (string.IsNullOrEmpty(rawArray))
		{
			return null;
		}
		rawArray = rawArray.Replace(" ", string.Empty);
		string[] entries = rawArray.Split(new char[]
		{
			','
		}, StringSplitOptions.RemoveEmptyEntries);
		float[] values = new float[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			float parsedValue;
			// Same rules as CommaSeparatedToInt, but each entry goes through
			// TryParseFloatUSCulture.
			if (!entries[i].TryParseFloatUSCulture(out parsedValue))
			{
				return null;
			}
			values[i] = parsedValue;
		}
		return values;
	}

	public int GetKillsToBecomeWanted()
	{
		string killsSetting;
		if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PlayerGetsWantedAfterXKills, out killsSetting))
		{
			return 0;
		}
		// Only the first number counts: "2,4,6" returns 2; a missing or unparsable list returns 0.
		int[] killCounts = DataManager.SettingsModel.CommaSeparatedToInt(killsSetting);
		if (killCounts == null || killCounts.Length == 0)
		{
			return 0;
		}
		return killCounts[0];
	}

	public long GetStarsToBuyGoldAmount(long goldAmount)
	{
		float goldPerBottle;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.HoneyBottlePackGoldPrice, out goldPerBottle);
		// Rounds up so a partial unit is charged in full: 250 gold at 100 gold each is 2.5,
		// returned as 3.
		return Mathf.CeilToInt((float)goldAmount / goldPerBottle);
	}

	public StrongboxRewardsIdentifier[] GetStoreStrongboxRewardsForRank(int userRank)
	{
		// A threshold that cannot be read becomes -1, so any non-negative rank passes that tier's
		// check.
		int level1MinRank;
		if (!this.TryGetValue(SettingsIdentifier.StoreStrongboxRewardLevel1, out level1MinRank))
		{
			level1MinRank = -1;
		}
		int level2MinRank;
		if (!this.TryGetValue(SettingsIdentifier.StoreStrongboxRewardLevel2, out level2MinRank))
		{
			level2MinRank = -1;
		}
		int level3MinRank;
		if (!this.TryGetValue(SettingsIdentifier.StoreStrongboxRewardLevel3, out level3MinRank))
		{
			level3MinRank = -1;
		}
		string rewardsSetting;
		// Tiers are tested from the highest down and the first met wins: with thresholds 5, 10 and
		// 20, rank 12 gets level 2 rewards and rank 3 gets level 1.
		if (userRank >= level3MinRank)
		{
			if (!this.TryGetValue(SettingsIdentifier.RewardStrongboxesLevel3, out rewardsSetting))
			{
				rewardsSetting = null;
			}
		}
		else if (userRank >= level2MinRank)
		{
			if (!this.TryGetValue(SettingsIdentifier.RewardStrongboxesLevel2, out rewardsSetting))
			{
				rewardsSetting = null;
			}
		}
		else if (!this.TryGetValue(SettingsIdentifier.RewardStrongboxesLevel1, out rewardsSetting))
		{
			rewardsSetting = null;
		}
		// An unreadable or empty reward list for the chosen tier yields an empty array.
		if (string.IsNullOrEmpty(rewardsSetting))
		{
			return new StrongboxRewardsIdentifier[0];
		}
		string[] rewardNames = rewardsSetting.Replace(" ", string.Empty).Split(new char[]
		{
			','
		});
		if (rewardNames == null)
		{
			return new StrongboxRewardsIdentifier[0];
		}
		StrongboxRewardsIdentifier[] rewards = new StrongboxRewardsIdentifier[rewardNames.Length];
		for (int i = 0; i < rewardNames.Length; i++)
		{
			string rewardName = rewardNames[i];
			// Each reward name gets the highest town tier for the rank appended, so name Foo with
			// tier identifier T2 forms "Foo-T2" before parsing.
			TownTiersIdentifier highestTownTierForLevel = DataManager.UserLevelModel.GetHighestTownTierForLevel(userRank);
			string townTierIdentifier = highestTownTierForLevel.GetIdentifier();
			StrongboxRewardsIdentifier strongboxRewardsIdentifier;
			string rewardIdentifier = string.Format("{0}-{1}", rewardName, townTierIdentifier);
			// An entry that does not parse keeps the enum's default value, so the array still has
			// one slot per listed name.
			if (rewardIdentifier.TryParseIdentifierEnum(out strongboxRewardsIdentifier))
			{
				rewards[i] = strongboxRewardsIdentifier;
			}
		}
		return rewards;
	}

	public bool ValidateUserNameOffline(string nickName)
	{
		int minLength;
		// Bounds fall back to 0 and 25 characters when unreadable; a length equal to either bound
		// is accepted.
		if (!this.TryGetValue(SettingsIdentifier.NICK_LENGTH_MINIMUM, out minLength))
		{
			minLength = 0;
		}
		int maxLength;
		if (!this.TryGetValue(SettingsIdentifier.NICK_LENGTH_MAXIMUM, out maxLength))
		{
			maxLength = 25;
		}
		if (nickName.Length < minLength)
		{
			return false;
		}
		if (nickName.Length > maxLength)
		{
			return false;
		}
		if (Regex.IsMatch(nickName, SettingsModel.NICK_INVALID_CHAR_REGEX))
		{
			return false;
		}
		if (nickName.ContainsEmoji())
		{
			return false;
		}
		return true;
	}

	public string[] GetHelpEmailStrings()
	{
		// Slots are address, localized title and localized body; the address stays null when its
		// setting cannot be read.
		string[] emailStrings = new string[3];
		string helpAddress;
		if (this.TryGetValue(SettingsIdentifier.EMAIL_HELP_ADDRESS, out helpAddress))
		{
			emailStrings[0] = helpAddress;
		}
		emailStrings[1] = TSLocalization.GetTranslation("email_help_title", true, true);
		emailStrings[2] = TSLocalization.GetTranslation("email_help_body", true, true);
		// Each angle-bracket placeholder is replaced below with device, user, session and platform
		// details before the block is appended to the body.
		string diagnostics = "============================\n";
		diagnostics += "Device Id: <deviceid>\n";
		diagnostics += "User id: <userid>\n";
		diagnostics += "Facebook Id: <facebookid>\n";
		diagnostics += "Game Version: <gameversion>\n";
		diagnostics += "Platform: <deviceplatform>\n";
		diagnostics += "Device Model: <devicemodel>\n";
		diagnostics += "OS Version: <osversion>\n";
		diagnostics += "Session ID: <sessionid>\n";
		diagnostics += "History: <history>\n";
		if (!string.IsNullOrEmpty(diagnostics))
		{
			string filledDiagnostics = diagnostics;
			filledDiagnostics = filledDiagnostics.Replace("<userid>", global::Brameren.Dataset.userUniqueId);
			filledDiagnostics = filledDiagnostics.Replace("<facebookid>", TSFacebookUtil.GetFacebookUserId());
			filledDiagnostics = filledDiagnostics.Replace("<gameversion>", "1.1.29290");
			filledDiagnostics = filledDiagnostics.Replace("<deviceid>", global::Brameren.DeviceHelper.GetDeviceId());
			filledDiagnostics = filledDiagnostics.Replace("<deviceplatform>", global::UnityEngine.Application.platform.ToString());
			filledDiagnostics = filledDiagnostics.Replace("<devicemodel>", global::Brameren.DeviceHelper.GetDeviceName());
			filledDiagnostics = filledDiagnostics.Replace("<osversion>", global::UnityEngine.SystemInfo.operatingSystem);
			filledDiagnostics = filledDiagnostics.Replace("<sessionid>", SingleSceneSingleton<MetaGame>.Instance.GetMessengerSessonId());
			// History is the byte list from the last CacheCurrentGameData call, empty if none was
			// made.
			string lastPlayedGameDataString = SettingsModel.GetLastPlayedGameDataString();
			filledDiagnostics = filledDiagnostics.Replace("<history>", lastPlayedGameDataString);
			diagnostics = filledDiagnostics;
			emailStrings[2] += "\n" + diagnostics;
		}
		global::UnityEngine.Debug.Log(emailStrings[2]);
		return emailStrings;
	}

	public bool FriendsAndPrivateMatchEnabled
	{
		get
		{
			int settingValue;
			// True only when the setting parses to exactly 1; missing, unparsable or any other
			// number gives false.
			return this.TryGetValue(SettingsIdentifier.FriendsAndPrivateMatchEnabled, out settingValue) && settingValue == 1;
		}
	}

	public bool ShouldForceUpgrade
	{
		get
		{
			int settingValue;
			return this.TryGetValue(SettingsIdentifier.ForceUpgrade, out settingValue) && settingValue == 1;
		}
	}

	/// <summary>
	/// Null until CacheCurrentGameData first runs, then the serialized board or an empty array.
	/// </summary>
	private static byte[] LastPlayedGameData { get; set; }

	public static void CacheCurrentGameData()
	{
		try
		{
			// With no BoardManager, or if reading or serializing the board throws, an empty array
			// is stored so later reads show no board data.
			if (!SingleSceneSingleton<BoardManager>.Exists)
			{
				SettingsModel.LastPlayedGameData = new byte[0];
				return;
			}
			GameSaveData boardSaveData = SingleSceneSingleton<BoardManager>.Instance.GetBoardSaveData();
			SettingsModel.LastPlayedGameData = ByteArrayWriter.ConvertToByteArray_Safe(boardSaveData);
		}
		catch
		{
			SettingsModel.LastPlayedGameData = new byte[0];
		}
	}

	public static string GetLastPlayedGameDataString()
	{
		string dataString = string.Empty;
		if (SettingsModel.LastPlayedGameData != null)
		{
			// Bytes are written as decimal numbers joined by commas with no trailing comma: {3, 0,
			// 255} becomes "3,0,255".
			for (int i = 0; i < SettingsModel.LastPlayedGameData.Length; i++)
			{
				if (i < SettingsModel.LastPlayedGameData.Length - 1)
				{
					dataString = dataString + SettingsModel.LastPlayedGameData[i] + ",";
				}
				else
				{
					dataString += SettingsModel.LastPlayedGameData[i];
				}
			}
		}
		return dataString;
	}
}
