/*
 * Turns one raw obstacle row into typed fields. ParseDataRaw runs the base parsing first. It then
 * parses the text columns into enums, splits the timer and lifetime columns into min and max
 * bounds with ParseRange, and copies the numeric and bool columns as they are. The raw class only
 * holds the column values for that step.
 */
using System;
using IdentifierExtensions;
using ParseExtensions;

/// <summary>
/// Typed form of one obstacle row; it parses like HelperRecord, plus whether the obstacle blocks
/// vision.
/// </summary>
public class ObstaclesRecord : DataSheetRecord<ObstaclesRecordRaw, ObstaclesIdentifier>
{
	public ActionResultsIdentifier relationShipIdentifier;
	public int size;
	public ObjectShape shape;
	public int spawnWeight;
	public int minSpawnTimer;
	public int maxSpawnTimer;
	public int minLifetime;
	public int maxLifetime;
	public int maxAlive;
	public MapAreaType spawnLocation;
	public bool visionBlocking;
	public bool available;

	public ObstaclesRecord(ObstaclesRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(ObstaclesRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);

		relationShipIdentifier = recordRaw.relationshipidentifier.ParseIdentifierEnum<ActionResultsIdentifier>();
		size = recordRaw.size;
		shape = recordRaw.shape.ParseIdentifierEnum<ObjectShape>();
		// "min-max", or one value for both bounds, as in HelperRecord.
		ParseRange(recordRaw.spawntimerrange, out minSpawnTimer, out maxSpawnTimer);
		ParseRange(recordRaw.lifetimerange, out minLifetime, out maxLifetime);
		spawnWeight = recordRaw.spawnweight;
		maxAlive = recordRaw.maxalive;
		spawnLocation = recordRaw.spawnlocation.ParseIdentifierEnum<MapAreaType>();
		visionBlocking = recordRaw.visionblocking;
		available = recordRaw.available;
	}

	private static void ParseRange(string raw, out int min, out int max)
	{
		// A value such as "3-7" splits into "3" and "7", giving min 3 and max 7.
		string[] range = raw.Split('-');
		range[0].TryParseInt(out min);
		// Length is checked before range[1] is read, so a single value such as "5" does not throw.
		// Then max falls back to min, giving 5 and 5. A second part that does not parse, as in
		// "4-x", also gives max 4.
		if (range.Length < 2 || !range[1].TryParseInt(out max))
		{
			max = min;
		}
	}
}

/// <summary>
/// Lowercase field names match the sheet's column headers.
/// </summary>
[Serializable]
public class ObstaclesRecordRaw : DataSheetRecordRaw
{
	public string relationshipidentifier;
	public int size;
	public string shape;
	public int spawnweight;
	public string spawntimerrange;
	public string lifetimerange;
	public int maxalive;
	public string spawnlocation;
	public bool visionblocking;
	public bool available;
}
