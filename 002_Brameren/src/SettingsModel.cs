using System;
using System.Text.RegularExpressions;
using IdentifierExtensions;
using ParseExtensions;
using StringExt;
using UnityEngine;

/// <summary>
/// Typed view over the Settings sheet, where every value is stored as a string and parsed on each
/// read.
/// </summary>
public class SettingsModel : DataSheetModel<SettingsRecord, SettingsRecordRaw, SettingsIdentifier>
{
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

	/// <summary>
	/// Entries are split on commas and trimmed, so "A, B ,C" yields "A", "B" and "C".
	/// </summary>
	public string TryGetRandomBotName()
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(SettingsIdentifier.BotFirstNames);
		string[] array = dataSheetRecord.settingsValue.Trim(new char[]
		{
			' '
		}).Split(new char[]
		{
			','
		});
		// UnityEngine.Random.Range with int bounds excludes the upper bound, so every name in the
		// list can be picked.
		int num = global::UnityEngine.Random.Range(0, array.Length);
		return array[num].Trim(new char[]
		{
			' '
		});
	}

	/// <summary>
	/// The parsed int is cast without a range check, so 300 comes back as 44 while the method still
	/// returns true.
	/// </summary>
	public bool TryGetValue(SettingsIdentifier identifier, out byte value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		int num;
		bool result = dataSheetRecord.settingsValue.TryParseInt(out num);
		value = (byte)num;
		return result;
	}

	/// <summary>
	/// Same unchecked narrowing as the byte overload: 70000 becomes 4464.
	/// </summary>
	public bool TryGetValue(SettingsIdentifier identifier, out short value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		int num;
		bool result = dataSheetRecord.settingsValue.TryParseInt(out num);
		value = (short)num;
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

	/// <summary>
	/// Always reports success; the value is whatever the record holds, including null.
	/// </summary>
	public bool TryGetValue(SettingsIdentifier identifier, out string value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		value = dataSheetRecord.settingsValue;
		return true;
	}

	/// <summary>
	/// Accepts HTML colour forms such as "#RRGGBB" or named colours, via Unity's parser.
	/// </summary>
	public bool TryGetValue(SettingsIdentifier identifier, out Color value)
	{
		SettingsRecord dataSheetRecord = this.GetDataSheetRecord(identifier);
		return ColorUtility.TryParseHtmlString(dataSheetRecord.settingsValue, out value);
	}

	/// <summary>
	/// Returns null for empty input or if any entry fails to parse, so callers cannot tell the two
	/// apart; spaces are removed and empty entries skipped, so "1, ,2" gives [1,2].
	/// </summary>
	public int[] CommaSeparatedToInt(string rawArray)
	{
		if (string.IsNullOrEmpty(rawArray))
		{
			return null;
		}
		rawArray = rawArray.Replace(" ", string.Empty);
		string[] array = rawArray.Split(new char[]
		{
			','
		}, StringSplitOptions.RemoveEmptyEntries);
		int[] array2 = new int[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			int num;
			if (!array[i].TryParseInt(out num))
			{
				return null;
			}
			array2[i] = num;
		}
		return array2;
	}

	/// <summary>
	/// Parses with US culture so "1.5" reads the same whatever the device locale.
	/// </summary>
	public float[] CommaSeperatedToFloat(string rawArray)
	{
		if (string.IsNullOrEmpty(rawArray))
		{
			return null;
		}
		rawArray = rawArray.Replace(" ", string.Empty);
		string[] array = rawArray.Split(new char[]
		{
			','
		}, StringSplitOptions.RemoveEmptyEntries);
		float[] array2 = new float[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			float num;
			if (!array[i].TryParseFloatUSCulture(out num))
			{
				return null;
			}
			array2[i] = num;
		}
		return array2;
	}

	/// <summary>
	/// Only the first number of the comma list is used; a missing or unparsable value yields 0.
	/// </summary>
	public int GetKillsToBecomeWanted()
	{
		string text;
		if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.PlayerGetsWantedAfterXKills, out text))
		{
			return 0;
		}
		int[] array = DataManager.SettingsModel.CommaSeparatedToInt(text);
		if (array == null || array.Length == 0)
		{
			return 0;
		}
		return array[0];
	}

	/// <summary>
	/// Rounds up so a partial bottle still costs a whole one: 250 gold at 100 per bottle costs 3.
	/// </summary>
	public long GetStarsToBuyGoldAmount(long goldAmount)
	{
		float num;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.HoneyBottlePackGoldPrice, out num);
		return Mathf.CeilToInt((float)goldAmount / num);
	}

	/// <summary>
	/// Thresholds are checked highest first, so a rank meeting level 3 never falls to level 2; an
	/// unreadable threshold becomes -1, which every rank of 0 or more meets.
	/// </summary>
	public StrongboxRewardsIdentifier[] GetStoreStrongboxRewardsForRank(int userRank)
	{
		int num;
		if (!this.TryGetValue(SettingsIdentifier.StoreStrongboxRewardLevel1, out num))
		{
			num = -1;
		}
		int num2;
		if (!this.TryGetValue(SettingsIdentifier.StoreStrongboxRewardLevel2, out num2))
		{
			num2 = -1;
		}
		int num3;
		if (!this.TryGetValue(SettingsIdentifier.StoreStrongboxRewardLevel3, out num3))
		{
			num3 = -1;
		}
		string text;
		if (userRank >= num3)
		{
			if (!this.TryGetValue(SettingsIdentifier.RewardStrongboxesLevel3, out text))
			{
				text = null;
			}
		}
		else if (userRank >= num2)
		{
			if (!this.TryGetValue(SettingsIdentifier.RewardStrongboxesLevel2, out text))
			{
				text = null;
			}
		}
		else if (!this.TryGetValue(SettingsIdentifier.RewardStrongboxesLevel1, out text))
		{
			text = null;
		}
		if (string.IsNullOrEmpty(text))
		{
			return new StrongboxRewardsIdentifier[0];
		}
		// Each name is joined with the player's town tier as "name-tier"; an entry that does not
		// parse stays at the enum's default value, so the result keeps one slot per comma entry.
		string[] array = text.Replace(" ", string.Empty).Split(new char[]
		{
			','
		});
		if (array == null)
		{
			return new StrongboxRewardsIdentifier[0];
		}
		StrongboxRewardsIdentifier[] array2 = new StrongboxRewardsIdentifier[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			string text2 = array[i];
			TownTiersIdentifier highestTownTierForLevel = DataManager.UserLevelModel.GetHighestTownTierForLevel(userRank);
			string identifier = highestTownTierForLevel.GetIdentifier();
			StrongboxRewardsIdentifier strongboxRewardsIdentifier;
			string identifier2 = string.Format("{0}-{1}", text2, identifier);
			if (identifier2.TryParseIdentifierEnum(out strongboxRewardsIdentifier))
			{
				array2[i] = strongboxRewardsIdentifier;
			}
		}
		return array2;
	}

	/// <summary>
	/// Length limits default to 0 and 25 when the settings cannot be read; spaces, backslash, pipe,
	/// slash and quotes are rejected, as are emoji.
	/// </summary>
	public bool ValidateUserNameOffline(string nickName)
	{
		int num;
		if (!this.TryGetValue(SettingsIdentifier.NICK_LENGTH_MINIMUM, out num))
		{
			num = 0;
		}
		int num2;
		if (!this.TryGetValue(SettingsIdentifier.NICK_LENGTH_MAXIMUM, out num2))
		{
			num2 = 25;
		}
		if (nickName.Length < num)
		{
			return false;
		}
		if (nickName.Length > num2)
		{
			return false;
		}
		if (Regex.IsMatch(nickName, "[\\ \\\\|/\"']"))
		{
			return false;
		}
		if (nickName.ContainsEmoji())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns [address, title, body]; the address slot stays null if the setting is missing, and
	/// the body gets a diagnostic block with ids, device details and the last board save appended.
	/// </summary>
	public string[] GetHelpEmailStrings()
	{
		string[] array = new string[3];
		string value;
		if (this.TryGetValue(SettingsIdentifier.EMAIL_HELP_ADDRESS, out value))
		{
			array[0] = value;
		}
		array[1] = TSLocalization.GetTranslation("email_help_title", true, true);
		array[2] = TSLocalization.GetTranslation("email_help_body", true, true);
		string text = "============================\n";
		text += "Device Id: <deviceid>\n";
		text += "User id: <userid>\n";
		text += "Facebook Id: <facebookid>\n";
		text += "Game Version: <gameversion>\n";
		text += "Platform: <deviceplatform>\n";
		text += "Device Model: <devicemodel>\n";
		text += "OS Version: <osversion>\n";
		text += "Session ID: <sessionid>\n";
		text += "History: <history>\n";
		if (!string.IsNullOrEmpty(text))
		{
			string text2 = text;
			text2 = text2.Replace("<userid>", global::Brameren.Dataset.userUniqueId);
			text2 = text2.Replace("<facebookid>", TSFacebookUtil.GetFacebookUserId());
			text2 = text2.Replace("<gameversion>", "1.1.29290");
			text2 = text2.Replace("<deviceid>", global::Brameren.DeviceHelper.GetDeviceId());
			text2 = text2.Replace("<deviceplatform>", global::UnityEngine.Application.platform.ToString());
			text2 = text2.Replace("<devicemodel>", global::Brameren.DeviceHelper.GetDeviceName());
			text2 = text2.Replace("<osversion>", global::UnityEngine.SystemInfo.operatingSystem);
			text2 = text2.Replace("<sessionid>", SingleSceneSingleton<MetaGame>.Instance.GetMessengerSessonId());
			string lastPlayedGameDataString = SettingsModel.GetLastPlayedGameDataString();
			text2 = text2.Replace("<history>", lastPlayedGameDataString);
			text = text2;
			string[] array2;
			string[] array3 = array2 = array;
			int num = 2;
			array2[num] += "\n" + text;
		}
		global::UnityEngine.Debug.Log(array[2]);
		return array;
	}

	/// <summary>
	/// Enabled only when the setting parses to exactly 1; missing or other values mean off.
	/// </summary>
	public bool FriendsAndPrivateMatchEnabled
	{
		get
		{
			int num;
			return this.TryGetValue(SettingsIdentifier.FriendsAndPrivateMatchEnabled, out num) && num == 1;
		}
	}

	public bool ShouldForceUpgrade
	{
		get
		{
			int num;
			return this.TryGetValue(SettingsIdentifier.ForceUpgrade, out num) && num == 1;
		}
	}

	private static byte[] LastPlayedGameData { get; set; }

	/// <summary>
	/// Any failure, or no board present, leaves an empty array rather than stale data from an
	/// earlier game.
	/// </summary>
	public static void CacheCurrentGameData()
	{
		try
		{
			if (!SingleSceneSingleton<BoardManager>.Exists)
			{
				SettingsModel.LastPlayedGameData = new byte[0];
				return;
			}
			GameSaveData boardSaveData = SingleSceneSingleton<BoardManager>.Instance.GetBoardSaveData();
			byte[] array = ByteArrayWriter.ConvertToByteArray_Safe(boardSaveData);
			SettingsModel.LastPlayedGameData = array;
		}
		catch
		{
			SettingsModel.LastPlayedGameData = new byte[0];
		}
	}

	/// <summary>
	/// Writes bytes as decimal numbers separated by commas, e.g. {3,0,255} gives "3,0,255"; null or
	/// empty data gives an empty string.
	/// </summary>
	public static string GetLastPlayedGameDataString()
	{
		string text = string.Empty;
		if (SettingsModel.LastPlayedGameData != null)
		{
			for (int i = 0; i < SettingsModel.LastPlayedGameData.Length; i++)
			{
				if (i < SettingsModel.LastPlayedGameData.Length - 1)
				{
					text = text + SettingsModel.LastPlayedGameData[i] + ",";
				}
				else
				{
					text += SettingsModel.LastPlayedGameData[i];
				}
			}
		}
		return text;
	}
}
