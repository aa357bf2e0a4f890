/// <summary>
/// Singleton holding one event-backed flag for reward-ad availability, built by its private
/// constructor.
/// </summary>
public class AdManager
{
	public static readonly AdManager instance = new AdManager();

	public readonly EventVariable<AdManager, bool> rewardAdAvailable;

	static AdManager()
	{
	}

	private AdManager()
	{
		rewardAdAvailable = new EventVariable<AdManager, bool>(this, true, false);
	}
}
