/// <summary>
/// What a PlayerObject's onUIEvent reports to the HUD; the extra data depends on the type.
/// </summary>
public enum UIEventType
{
	AdjustAmmo,
	AdjustMaxAmmo,
	OutOfAmmo,
	AdjustPosition,
	AdjustScore,
	CharacterDeath,
	GhostSpawn,
	GhostDeath,
	TriggerActive,
	TriggerPassive,
}
