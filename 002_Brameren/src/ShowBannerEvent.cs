/// <summary>
/// Queued effects event that, when run, passes its banner type and extra data to any handlers
/// attached to the static onShowBannerEvent delegate. With no handler attached, running it does
/// nothing.
/// </summary>
public class ShowBannerEvent : BaseEffectsEvent
{
	public delegate void BannerEvent(BannerType bannerType, params object[] extraData);

	public BannerType bannerType;

	public object[] extraData;

	public static BannerEvent onShowBannerEvent;

	public ShowBannerEvent(BannerType bannerType, bool queueAnimation, params object[] extraData)
		: base(queueAnimation)
	{
		this.bannerType = bannerType;
		this.extraData = extraData;
	}

	public override void RunAnimation()
	{
		TriggerOnShowBannerEvent(bannerType, extraData);
	}

	private static void TriggerOnShowBannerEvent(BannerType bannerType, object[] extraData)
	{
		if (onShowBannerEvent != null)
		{
			onShowBannerEvent(bannerType, extraData);
		}
	}
}
