/*
 * Turns one raw player class row into typed fields. ParseDataRaw lets the base record parse first,
 * then turns the relationship, weapon type and priority strings into enums. It copies the height,
 * noise and flag columns unchanged.
 */
using System;
using IdentifierExtensions;

/// <summary>
/// Parsed player class row: how the class shoots, how it is hit, and whether players can have it.
/// </summary>
public class PlayerClassRecord : DataSheetRecord<PlayerClassRecordRaw, PlayerClassIdentifier>
{
	public ActionResultsIdentifier relationShipIdentifier;
	public TargetingType targetingType;
	public Priority shootPriority;
	public short targetableHeight;
	public short noiseRadius;
	public bool available;
	public bool grandPrize;

	public PlayerClassRecord(PlayerClassRecordRaw recordRaw) : base(recordRaw)
	{
	}

	public override void ParseDataRaw(PlayerClassRecordRaw recordRaw)
	{
		base.ParseDataRaw(recordRaw);

		relationShipIdentifier = recordRaw.relationshipidentifier.ParseIdentifierEnum<ActionResultsIdentifier>();
		targetingType = TargetingTypeEnum.FromString(recordRaw.weapontype);
		shootPriority = PriorityEnum.FromString(recordRaw.priority);
		targetableHeight = recordRaw.targetableheight;
		noiseRadius = recordRaw.noiseradius;
		available = recordRaw.available;
		grandPrize = recordRaw.grandprize;
	}
}

/// <summary>
/// Each field is read once in ParseDataRaw: weapontype fills targetingType and priority fills
/// shootPriority, while the other fields keep their names in camel case.
/// </summary>
[Serializable]
public class PlayerClassRecordRaw : DataSheetRecordRaw
{
	public string relationshipidentifier;
	public string weapontype;
	public string priority;
	public short targetableheight;
	public short noiseradius;
	public bool available;
	public bool grandprize;
}
