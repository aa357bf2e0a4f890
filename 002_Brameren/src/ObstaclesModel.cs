/*
 * Answers per-obstacle questions from the parsed obstacle rows. Most getters look up one record
 * through the base model and return one of its fields. GetSpawnDetails bundles the spawn fields
 * into one SpawnDetails, and GetObstacleSelectionList scans every row for those marked available.
 */
using System.Collections.Generic;

/// <summary>
/// Wraps the obstacle sheet. It mirrors HelperModel and adds vision blocking; lookups throw on an
/// unknown identifier.
/// </summary>
public class ObstaclesModel : DataSheetModel<ObstaclesRecord, ObstaclesRecordRaw, ObstaclesIdentifier>
{
	public override ObstaclesRecord CreateDataSheetRecordInstance(ObstaclesRecordRaw recordRaw)
	{
		return new ObstaclesRecord(recordRaw);
	}

	public override DataSheetType GetDataSheetType()
	{
		return DataSheetType.Obstacles;
	}

	protected override int IdentifierToInt(ObstaclesIdentifier identifier)
	{
		// The base model's integer key is the enum's underlying value, narrowed to short and then
		// widened to int.
		return (short)identifier;
	}

	public ActionResultsIdentifier GetActionResultsIdentifier(ObstaclesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).relationShipIdentifier;
	}

	/// <summary>
	/// Translates the lowercased key "obstacle_<name>_name".
	/// </summary>
	public string GetIngameName(ObstaclesIdentifier identifier)
	{
		// The whole formatted string is lowercased with the current culture, so an identifier Rock
		// gives the key obstacle_rock_name.
		string translationString = string.Format("obstacle_{0}_name", identifier.ToString()).ToLower();
		return TSLocalization.GetTranslation(translationString, false, true);
	}

	public int GetSpawnWeight(ObstaclesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).spawnWeight;
	}

	public SpawnDetails GetSpawnDetails(ObstaclesIdentifier identifier)
	{
		ObstaclesRecord entry = GetDataSheetRecord(identifier);
		// Arguments follow the constructor's order: relationship, weight, min and max spawn timer,
		// min and max lifetime, then max alive.
		return new SpawnDetails(entry.relationShipIdentifier, entry.spawnWeight, entry.minSpawnTimer, entry.maxSpawnTimer,
			entry.minLifetime, entry.maxLifetime, entry.maxAlive);
	}

	public MapAreaType GetSpawnLocation(ObstaclesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).spawnLocation;
	}

	public ObjectShape GetObjectShape(ObstaclesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).shape;
	}

	public int GetObjectSize(ObstaclesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).size;
	}

	public bool IsVisionBlocking(ObstaclesIdentifier identifier)
	{
		return GetDataSheetRecord(identifier).visionBlocking;
	}

	public List<ObstaclesIdentifier> GetObstacleSelectionList()
	{
		List<ObstaclesIdentifier> obstacleIds = new List<ObstaclesIdentifier>();
		// The list follows the enumeration order of dataSheetRecords.Values, and an empty sheet
		// gives an empty list.
		foreach (ObstaclesRecord record in dataSheetRecords.Values)
		{
			if (record.available)
			{
				obstacleIds.Add(record.identifier);
			}
		}
		return obstacleIds;
	}
}
