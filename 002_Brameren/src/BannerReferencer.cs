/*
 * A scene singleton that hands out a fixed set of banners assigned in the inspector. Each static
 * getter reads the registered instance, so callers need no reference to the component itself.
 */
using UnityEngine;

public class BannerReferencer : SingleSceneSingleton<BannerReferencer>
{
	[SerializeField]
	private Banner dustStormBanner;

	[SerializeField]
	private Banner playerKilledPlayerBanner;

	[SerializeField]
	private Banner tieBreakerBanner;

	[SerializeField]
	private Banner playerBuckedFromHorseBanner;

	[SerializeField]
	private Banner firstKillBanner;

	[SerializeField]
	private Banner roundBanner;

	[SerializeField]
	private Banner winConditionBanner;

	/// <summary>
	/// Every getter returns the field from the one instance registered in Awake.
	/// </summary>
	public static Banner DustStormBanner
	{
		get
		{
			return SingleSceneSingleton<BannerReferencer>.Instance.dustStormBanner;
		}
	}

	public static Banner PlayerKilledPlayerBanner
	{
		get
		{
			return SingleSceneSingleton<BannerReferencer>.Instance.playerKilledPlayerBanner;
		}
	}

	public static Banner TieBreakerBanner
	{
		get
		{
			return SingleSceneSingleton<BannerReferencer>.Instance.tieBreakerBanner;
		}
	}

	public static Banner PlayerBuckedFromHorseBanner
	{
		get
		{
			return SingleSceneSingleton<BannerReferencer>.Instance.playerBuckedFromHorseBanner;
		}
	}

	public static Banner FirstKillBanner
	{
		get
		{
			return SingleSceneSingleton<BannerReferencer>.Instance.firstKillBanner;
		}
	}

	public static Banner RoundBanner
	{
		get
		{
			return SingleSceneSingleton<BannerReferencer>.Instance.roundBanner;
		}
	}

	public static Banner WinConditionBanner
	{
		get
		{
			return SingleSceneSingleton<BannerReferencer>.Instance.winConditionBanner;
		}
	}

	protected override void Awake()
	{
		// Registers this component as the instance that all the static getters read.
		SetInstance(this);
	}
}
