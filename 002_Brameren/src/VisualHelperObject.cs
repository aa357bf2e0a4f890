/*
 * Board-object visual for helpers that matches a data object by the base checks plus the helper
 * identifier.
 */
using UnityEngine;

public class VisualHelperObject : VisualBoardObject<HelperObject>
{
	public HelperIdentifier helperIdentifier;

	public override MapSpawnObjectType boardObjectType
	{
		get { return MapSpawnObjectType.Helper; }
	}

	public override bool Matches(HelperObject other)
	{
		if (!base.Matches(other))
		{
			return false;
		}
		if (helperIdentifier != other.helperIdentifier)
		{
			return false;
		}
		return true;
	}

	public override bool Matches<T>(T enumType)
	{
		// True only when the value is a HelperIdentifier equal to this one; any other type gives
		// false.
		if (!(enumType is HelperIdentifier)) { return false; }
		return enumType.Equals(helperIdentifier);
	}
}
