/*
 * Compile-time build settings: identifiers, keys, endpoints, the version strings and the server
 * address, all held as constants or read-only statics. It also provides helpers that derive a
 * major.minor string and compare dotted version strings numerically.
 */
using System;
using UnityEngine;

public class BuildVersion
{
	public const string gameId = "bp";

	public const string androidPublicKey = "YOUR_ANDROID_PUBLIC_KEY";

	public const string BUNDLE_ID = "se.torrorex.bp";

	public const string IOS_APP_ID = "YOUR_IOS_APP_ID";

	public const string CDN_URL = "";

	public const int TOU_VERSION = 1;

	public const string DDNA_ENVIRONMENT_KEY_DEV = "YOUR_DDNA_ENVIRONMENT_KEY_DEV";

	public const string DDNA_ENVIRONMENT_KEY_LIVE = "YOUR_DDNA_ENVIRONMENT_KEY_LIVE";

	public const string DDNA_ENVIRONMENT_KEY = "1";

	public const string DDNA_COLLECT_URL = "https://collect-YOUR_ACCOUNT.deltadna.net/collect/api";

	public const string DDNA_ENGAGE_URL = "https://engage-YOUR_ACCOUNT.deltadna.net";

	public const string APPSFLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";

	public const string version = "29290";

	public const string gameVersion = "1.1.29290";

	/// <summary>
	/// Read-only static rather than const, so it is read at run time instead of being inlined into
	/// callers.
	/// </summary>
	public static readonly bool useObb = false;

	public const string requestSalt = "REQSALT!";

	public const string stream = "livex";

	public const string environment = "production";

	public const string GameEnv = "live";

	private const string _serverAddress = "bp-livex.example";

	public static readonly string obbUrl = "OBBURL";

	public static string ServerAddress => _serverAddress;

	/// <summary>
	/// With gameVersion "1.1.29290" this yields "1.1".
	/// </summary>
	public static string gameVersionMajorMinor => MajorMinorVersion(gameVersion);

	/// <summary>
	/// Prefixes a key with the game id, e.g. "score" becomes "bp:score".
	/// </summary>
	public static string GetStreamUniqueKey(string key)
	{
		return "bp:" + key;
	}

	/// <summary>
	/// Needs at least one dot; otherwise versionParts[1] throws.
	/// </summary>
	public static string MajorMinorVersion(string version)
	{
		string[] versionParts = version.Split('.');
		return versionParts[0] + "." + versionParts[1];
	}

	/// <summary>
	/// Returns -1, 0 or 1 by comparing dotted parts left to right as integers. By default only the
	/// first two parts count, so "1.2.9" and "1.2.3" compare equal; with majorMinorOnly false, as
	/// many parts as the shorter string has are compared.
	/// </summary>
	public static int CompareVersions(string ver1, string ver2, bool majorMinorOnly = true)
	{
		string[] parts1 = ver1.Split('.');
		string[] parts2 = ver2.Split('.');
		// The count is at least 2, so both strings are expected to have a major and a minor part.
		int partCount = Mathf.Max(Mathf.Min(parts1.Length, parts2.Length), 2);
		if (majorMinorOnly && partCount > 2)
		{
			partCount = 2;
		}
		int number1 = 0;
		int number2 = 0;
		for (int i = 0; i < partCount; i++)
		{
			// TryParse writes 0 on failure, so a non-numeric part compares as 0, e.g. "1.x"
			// against "1.0" gives 0.
			int.TryParse(parts1[i], out number1);
			int.TryParse(parts2[i], out number2);
			// Example: "1.2" against "1.10" gives 2 < 10, so -1, unlike a string comparison.
			if (number1 < number2)
			{
				return -1;
			}
			if (number1 > number2)
			{
				return 1;
			}
		}
		return 0;
	}
}
