// Stand-in for UnityEngine.SocialPlatforms (Unity is the host and is not rebuilt): the social platform interfaces and
// the local platform, whose user never gets signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}

	/// <summary>The platform used when no other is active.</summary>
	public class Local : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();

		public ILocalUser localUser => user;

		class LocalUser : ILocalUser
		{
			public string userName => string.Empty;
			public string id => string.Empty;
			public bool authenticated => false;

			/// <summary>There is no service to sign in to: calls back false at once.</summary>
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		}
	}
}
