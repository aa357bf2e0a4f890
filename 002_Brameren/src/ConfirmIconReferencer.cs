/*
 * Holds scene-assigned icon assets for actions and exposes them through static accessors that read
 * the single registered instance. Basic action icons are stored as Sprites and ability icons as
 * Texture2D. The two TryGet methods map an ActionIconType into one of these groups. Each returns
 * false with a null output when the type belongs to the other group or to neither. Every static
 * accessor goes through Instance, so this component must have run Awake in the current scene
 * before any lookup.
 */
using UnityEngine;

public class ConfirmIconReferencer : SingleSceneSingleton<ConfirmIconReferencer>
{
	[SerializeField]
	private Sprite skipIcon;
	[SerializeField]
	private Sprite reloadIcon;
	[SerializeField]
	private Sprite shootIcon;
	[SerializeField]
	private Sprite mineIcon;
	[SerializeField]
	private Sprite moveIcon;
	[SerializeField]
	private Sprite punchIcon;

	[SerializeField]
	private Texture2D sixShooterIcon;
	[SerializeField]
	private Texture2D explosiveShellsIcon;
	[SerializeField]
	private Texture2D slugShotIcon;
	[SerializeField]
	private Texture2D comebackIcon;
	[SerializeField]
	private Texture2D ricochetIcon;
	[SerializeField]
	private Texture2D shortFuseIcon;
	[SerializeField]
	private Texture2D checkTheTrapsIcon;
	[SerializeField]
	private Texture2D triggerHappyIcon;
	[SerializeField]
	private Texture2D smokingGunsIcon;
	[SerializeField]
	private Texture2D energyBurstIcon;
	[SerializeField]
	private Texture2D whittleIcon;
	[SerializeField]
	private Texture2D sabotageIcon;



	/// <summary>
	/// Registers this object as the singleton instance that every static property below reads.
	/// </summary>
	protected override void Awake() { base.SetInstance(this); }

	public static Sprite SkipIcon => Instance.skipIcon;
	public static Sprite ReloadIcon => Instance.reloadIcon;
	public static Sprite ShootIcon => Instance.shootIcon;
	public static Sprite MineIcon => Instance.mineIcon;
	public static Sprite MoveIcon => Instance.moveIcon;
	public static Sprite PunchIcon => Instance.punchIcon;

	public static Texture2D SixShooterIcon => Instance.sixShooterIcon;
	public static Texture2D ExplosiveShellsIcon => Instance.explosiveShellsIcon;
	public static Texture2D SlugShotIcon => Instance.slugShotIcon;
	public static Texture2D ComebackIcon => Instance.comebackIcon;
	public static Texture2D RicochetIcon => Instance.ricochetIcon;
	public static Texture2D ShortFuseIcon => Instance.shortFuseIcon;
	public static Texture2D CheckTheTrapsIcon => Instance.checkTheTrapsIcon;
	public static Texture2D TriggerHappyIcon => Instance.triggerHappyIcon;
	public static Texture2D SmokingGunsIcon => Instance.smokingGunsIcon;
	public static Texture2D EnergyBurstIcon => Instance.energyBurstIcon;
	public static Texture2D WhittleIcon => Instance.whittleIcon;
	public static Texture2D SabotageIcon => Instance.sabotageIcon;


	/// <summary>
	/// Returns true for the basic action types and writes the matching sprite; a true result can
	/// still carry a null sprite if the serialized field was left empty in the scene.
	/// </summary>
	public static bool TryGetSprite(ActionIconType iconType, out Sprite sprite)
	{
		switch (iconType)
		{
			case ActionIconType.Skip:
				sprite = SkipIcon;
				return true;
			case ActionIconType.Mine:
				sprite = MineIcon;
				return true;
			case ActionIconType.Move:
				sprite = MoveIcon;
				return true;
			case ActionIconType.Punch:
				sprite = PunchIcon;
				return true;
			case ActionIconType.Reload:
			// All three Demolitionist reload variants share the plain reload sprite, so they need
			// no separate asset.
			case ActionIconType.DemolitionistReloadFirst:
			case ActionIconType.DemolitionistReloadSecond:
			case ActionIconType.DemolitionistReloadThird:
				sprite = ReloadIcon;
				return true;
			case ActionIconType.Shoot:
				sprite = ShootIcon;
				return true;
		}

		// Any type not handled above ends here, including every ability type that TryGetTexture
		// handles.
		sprite = null;
		return false;
	}

	/// <summary>
	/// Texture counterpart of TryGetSprite for the twelve ability icons; any other type, such as
	/// Skip or Shoot, yields false and a null texture.
	/// </summary>
	public static bool TryGetTexture(ActionIconType iconType, out Texture2D texture)
	{
		switch (iconType)
		{
			case ActionIconType.CheckTheTraps:
				texture = CheckTheTrapsIcon;
				return true;
			case ActionIconType.Comeback:
				texture = ComebackIcon;
				return true;
			case ActionIconType.EnergyBurst:
				texture = EnergyBurstIcon;
				return true;
			case ActionIconType.ExplosiveShells:
				texture = ExplosiveShellsIcon;
				return true;
			case ActionIconType.Ricochet:
				texture = RicochetIcon;
				return true;
			case ActionIconType.ShortFuse:
				texture = ShortFuseIcon;
				return true;
			case ActionIconType.SixShooter:
				texture = SixShooterIcon;
				return true;
			case ActionIconType.SlugShot:
				texture = SlugShotIcon;
				return true;
			case ActionIconType.SmokingGuns:
				texture = SmokingGunsIcon;
				return true;
			case ActionIconType.TriggerHappy:
				texture = TriggerHappyIcon;
				return true;
			case ActionIconType.Whittle:
				texture = WhittleIcon;
				return true;
			case ActionIconType.Sabotage:
				texture = SabotageIcon;
				return true;
		}

		texture = null;
		return false;
	}
}
