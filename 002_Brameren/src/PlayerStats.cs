using System;

/// <summary>
/// A class's stats at one rarity: the targeting, priority, height and noise come from the player
/// class sheet, the move, ammo, range and target from the class upgrade sheet.
/// </summary>
[Serializable]
public struct PlayerStats
{
	public short movementPoints;
	public short ammo;
	public short minRange;
	public short maxRange;
	public short target;
	public short targetableHeight;
	public short noiseRadius;
	public TargetingType targetingType;
	public Priority shootPriority;
}
