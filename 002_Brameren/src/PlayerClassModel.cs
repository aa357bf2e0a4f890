using System.Collections.Generic;
using IdentifierExtensions;

/// <summary>
/// Wraps the player class sheet. The stats of a class at a rarity join its row here with its
/// class upgrade row; names are localization keys built from the identifier.
/// </summary>
public class PlayerClassModel : DataSheetModel<PlayerClassRecord, PlayerClassRecordRaw, PlayerClassIdentifier>
{
	public override PlayerClassRecord CreateDataSheetRecordInstance(PlayerClassRecordRaw recordRaw)
	{
		return new PlayerClassRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.PlayerClass;
	}

	protected override int IdentifierToInt(PlayerClassIdentifier identifier)
	{
		return (short)identifier;
	}

	/// <summary>
	/// The classes players can have, in sheet order.
	/// </summary>
	public List<PlayerClassIdentifier> GetClassList()
	{
		List<PlayerClassIdentifier> classes = new List<PlayerClassIdentifier>();
		foreach (PlayerClassRecord record in dataSheetRecords.Values)
		{
			if (record.available)
			{
				classes.Add(record.identifier);
			}
		}
		return classes;
	}

	/// <summary>
	/// False for a class with no row.
	/// </summary>
	public bool IsClassAvailable(PlayerClassIdentifier identifier)
	{
		PlayerClassRecord record = GetDataSheetRecord(identifier);
		return record != null && record.available;
	}

	public bool IsClassUnlockedInGrandPrize(PlayerClassIdentifier identifier)
	{
		PlayerClassRecord record = GetDataSheetRecord(identifier);
		return record != null && record.grandPrize;
	}

	/// <summary>
	/// No null check: an unknown class throws.
	/// </summary>
	public ActionResultsIdentifier GetActionResultsIdentifier(PlayerClassIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).relationShipIdentifier;
	}

	/// <summary>
	/// The stats a piece plays with. A class or rarity without an upgrade row gets 0 for the
	/// upgrade stats, as ClassUpgradeModel's getters give.
	/// </summary>
	public PlayerStats GetPlayerStats(PlayerClassIdentifier identifier, CardRarityIdentifier rarity)
	{
		PlayerStats stats = CreateStats(identifier);
		ClassUpgradeRecord upgrade = DataManager.ClassUpgradeModel.GetRecord(identifier, rarity);
		if (upgrade != null)
		{
			stats.movementPoints = upgrade.move;
			stats.ammo = upgrade.ammo;
			stats.minRange = upgrade.minRange;
			stats.maxRange = upgrade.maxRange;
			stats.target = upgrade.target;
		}
		return stats;
	}

	/// <summary>
	/// The stats shown to players: the same, with the shown target and range.
	/// </summary>
	public PlayerStats GetVisualPlayerStats(PlayerClassIdentifier identifier, CardRarityIdentifier rarity)
	{
		PlayerStats stats = GetPlayerStats(identifier, rarity);
		ClassUpgradeRecord upgrade = DataManager.ClassUpgradeModel.GetRecord(identifier, rarity);
		if (upgrade != null)
		{
			stats.target = upgrade.targetVisual;
			stats.maxRange = upgrade.maxRangeVisual;
		}
		return stats;
	}

	public string GetClassName(PlayerClassIdentifier identifier)
	{
		return GetKey("class_{0}_name", identifier);
	}

	public string GetClassTypeName(PlayerClassIdentifier identifier)
	{
		return GetKey("class_{0}_type", identifier);
	}

	public string GetWeaponName(PlayerClassIdentifier identifier)
	{
		return GetKey("class_{0}_weaponname", identifier);
	}

	public string GetJailBreakDescription(PlayerClassIdentifier identifier)
	{
		return GetKey("class_{0}_breakout", identifier);
	}

	public string GetTooltipTitle(PlayerClassIdentifier identifier)
	{
		return GetClassName(identifier);
	}

	public string GetTooltipDescription(PlayerClassIdentifier identifier)
	{
		return GetKey("class_{0}_description", identifier);
	}

	private PlayerStats CreateStats(PlayerClassIdentifier identifier)
	{
		PlayerClassRecord record = GetDataSheetRecord(identifier);
		PlayerStats stats = new PlayerStats();
		if (record != null)
		{
			stats.targetingType = record.targetingType;
			stats.shootPriority = record.shootPriority;
			stats.targetableHeight = record.targetableHeight;
			stats.noiseRadius = record.noiseRadius;
		}
		return stats;
	}

	/// <summary>
	/// Keys use the lower-case identifier, as ClassDetailsSubView builds them, e.g. "class_bandit_name".
	/// </summary>
	private static string GetKey(string format, PlayerClassIdentifier identifier)
	{
		return string.Format(format, identifier.GetIdentifier().ToLowerInvariant());
	}
}
