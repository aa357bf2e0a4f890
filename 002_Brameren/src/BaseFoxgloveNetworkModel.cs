/*
 * Holds a Dataset for subclasses and offers empty virtual hooks they override to react to profile,
 * friends or specific section changes.
 */
using Brameren;

public abstract class BaseFoxgloveNetworkModel
{
	protected readonly Dataset UserData;

	public BaseFoxgloveNetworkModel(Dataset userData)
	{
		UserData = userData;
	}

	public virtual void OnProfileChanged(DataSection ds)
	{
	}

	public virtual void OnFriendsChanged(DataSection ds)
	{
	}

	public virtual void OnSpecificSectionChange(SectionChange change, DataSection ds)
	{

	}
}
