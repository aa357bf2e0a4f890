/*
 * Holds the fly-off prefabs and status icon sprites for the scene's singleton instance and exposes
 * them statically. The sprites stay private and are reached only through GetFlyOffSprite. That
 * method maps a FlyOffIconType to its sprite, or returns null for any unhandled type.
 */
using UnityEngine;

public class FlyOffReferencer : SingleSceneSingleton<FlyOffReferencer>
{
	[SerializeField]
	private Sprite bleedIcon;
	[SerializeField]
	private Sprite skullIcon;
	[SerializeField]
	private Sprite poisonIcon;
	[SerializeField]
	private Sprite moveLockedIcon;
	[SerializeField]
	private Sprite sleepIcon;
	[SerializeField]
	private FlyOffIcon iconFlyOff;
	[SerializeField]
	private FlyOffText shortTextFlyOff;
	[SerializeField]
	private FlyOffText longTextFlyOff;
	[SerializeField]
	private FlyOffText goldFlyOff;
	[SerializeField]
	private FlyOffIconSkull skullFlyOff;


	/// <summary>
	/// Registers the instance that all static accessors read, so it must run before any lookup.
	/// </summary>
	protected override void Awake() { base.SetInstance(this); }


	private static Sprite BleedIcon => Instance.bleedIcon;
	private static Sprite SkullIcon => Instance.skullIcon;
	private static Sprite PoisonIcon => Instance.poisonIcon;
	private static Sprite MoveLockedIcon => Instance.moveLockedIcon;
	private static Sprite SleepIcon => Instance.sleepIcon;
	public static FlyOffIcon IconFlyOff => Instance.iconFlyOff;
	public static FlyOffText ShortTextFlyOff => Instance.shortTextFlyOff;
	public static FlyOffText LongTextFlyOff => Instance.longTextFlyOff;
	public static FlyOffText GoldFlyOff => Instance.goldFlyOff;
	public static FlyOffIconSkull SkullFlyOff => Instance.skullFlyOff;

	public static Sprite GetFlyOffSprite(FlyOffIconType flyOffIconType)
	{
		switch (flyOffIconType)
		{
			case FlyOffIconType.Bleed:
				return BleedIcon;
			case FlyOffIconType.MoveLocked:
				return MoveLockedIcon;
			case FlyOffIconType.Poison:
				return PoisonIcon;
			case FlyOffIconType.Skull:
				return SkullIcon;
			case FlyOffIconType.Sleep:
				return SleepIcon;
		}

		return null;
	}
}
