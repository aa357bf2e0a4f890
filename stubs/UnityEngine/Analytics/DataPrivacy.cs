// Stand-in for UnityEngine.Analytics (Unity is the host and is not rebuilt): DataPrivacy. No analytics service is
// reachable from here: the opt-out status stays the local one (not opted out) and the privacy URL cannot be fetched.
using System;

namespace UnityEngine.Analytics
{
	public static class DataPrivacy
	{
		public static void FetchOptOutStatus(Action<bool> optOutAction = null) => optOutAction?.Invoke(false);

		public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null) =>
			failure?.Invoke("No analytics service is reachable");
	}
}
