/*
 * Turns a raw strongbox row into typed fields and decides which strongbox's art the row should
 * show.
 */
using IdentifierExtensions;
using UnityEngine;

public class StrongboxRecord : DataSheetRecord<StrongboxRecordRaw, StrongboxIdentifier>
{
	public int countdownTimeInSeconds;

	public int cardsInChest;

	public float dropRate;

	public StrongboxIdentifier visualIdentifier;

	public StrongboxRecord(StrongboxRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(StrongboxRecordRaw recordRaw)
	{
		countdownTimeInSeconds = recordRaw.countdowntime;
		cardsInChest = recordRaw.cardsforchest;
		dropRate = recordRaw.droprate;
		if (!string.IsNullOrEmpty(recordRaw.visualoverride))
		{
			recordRaw.visualoverride.TryParseIdentifierEnum(out visualIdentifier);
		}
		// With no override, or one that does not parse and leaves the enum at 0, the row's own
		// identifier string becomes its visual identifier.
		if (visualIdentifier == 0)
		{
			visualIdentifier = recordRaw.identifier.ParseIdentifierEnum<StrongboxIdentifier>();
		}
		// The base class parses the shared fields only after the strongbox-specific ones are
		// copied.
		base.ParseDataRaw(recordRaw);
	}
}

[System.Serializable]
public class StrongboxRecordRaw : DataSheetRecordRaw
{
	public int countdowntime;

	public int cardsforchest;

	public float droprate;

	public string visualoverride;
}
