// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Social, the active social platform. Off a device no
// platform service is there: the local user is never signed in.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();

		public static ILocalUser localUser => Active.localUser;
	}
}
