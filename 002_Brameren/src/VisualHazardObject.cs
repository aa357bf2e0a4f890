/*
 * Board-object visual for hazards that matches a data object by the base checks plus the hazard
 * identifier.
 */
using UnityEngine;

public class VisualHazardObject : VisualBoardObject<HazardObject>
{
	public HazardIdentifier hazardIdentifier;

	public override MapSpawnObjectType boardObjectType
	{
		get { return MapSpawnObjectType.Hazard; }
	}

	public override bool Matches(HazardObject other)
	{
		if (!base.Matches(other))
		{
			return false;
		}

		if (hazardIdentifier != other.hazardIdentifier)
		{
			return false;
		}

		return true;
	}

	public override bool Matches<T>(T enumType)
	{
		// True only when the value is a HazardIdentifier equal to this one; any other type gives
		// false.
		if (!(enumType is HazardIdentifier)) { return false; }
		return enumType.Equals(hazardIdentifier);
	}
}
