/*
 * Ownership options with explicit values 0 to 2; Fixed is the default.
 */
namespace Opencoding.NetworkEventSystem
{
	public enum OwnershipOption
	{
		Fixed = 0,
		Takeover = 1,
		Request = 2,
	}
}
