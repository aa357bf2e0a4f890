/*
 * Keeps the player's privacy choices, an opt-out flag plus accepted app-terms and Facebook-terms
 * versions, as strings in Keychain and pushes them to the server through the UserData dataset.
 * Each setter returns early when nothing would change, otherwise writes Keychain and calls
 * SyncWithServer. When the server's profile section is modified and disagrees with the local
 * values, the local values are sent again.
 */
using UnityEngine;

namespace Brameren {
	public class GDPRHelper : MonoBehaviour {

		public Dataset UserData;

		private static readonly string GDPR_OPT_OUT_KEY = "GDPR.optOut";
		private static readonly string GDPR_FACEBOOK_VERSION_KEY = "GDPR.FBVersion";
		private static readonly string GDPR_TERMS_VERSION_KEY = "GDPR.termsVersion";

		#region instance
		/// <summary>
		/// Set in Awake and cleared in OnDestroy; static members reach the dataset only through it,
		/// so with no live instance nothing is synced.
		/// </summary>
		private static GDPRHelper instance;

		private void Awake() {
			instance = this;
			UserData.Subscribe(OnUserProfileChanged);
		}

		protected void OnDestroy() {
			instance = null;
			UserData.Unsubscribe(OnUserProfileChanged);
		}

		#endregion

		#region opt out
		public static bool OptedOut {
			get {
				var optedOut = Keychain.Get(GDPR_OPT_OUT_KEY, "0") == "1";
				return optedOut;
			}
		}

		public static void OptOut(bool optOut) {
			if (optOut == OptedOut) { return; }
			Debug.Logf("Opt out changed to {0}", optOut);
			Keychain.Set(GDPR_OPT_OUT_KEY, optOut ? "1" : "0");
			SyncWithServer();
		}
		#endregion

		#region facebook terms

		public static int FacebookAcceptedVersion {
			get {
				// Keychain holds the number as text; int.Parse throws if the stored value is not
				// an integer.
				return int.Parse(Keychain.Get(GDPR_FACEBOOK_VERSION_KEY, "0"));
			}
		}

		public static bool FacebookTermsAccepted {
			get {
				// Until SetLatestFacebookTermsVersion supplies a positive version, the terms count
				// as not accepted regardless of the stored version.
				if (LatestFacebookTermsVersion <= 0) { return false; }
				return FacebookAcceptedVersion >= LatestFacebookTermsVersion;
			}
		}

		public static void SetFacebookTermsAccepted() {
			if (FacebookTermsAccepted) { return; }
			Debug.Logf("Accepted facebook terms version changed from {0} to {1}", FacebookAcceptedVersion, LatestFacebookTermsVersion);
			Keychain.Set(GDPR_FACEBOOK_VERSION_KEY, LatestFacebookTermsVersion.ToString());
			SyncWithServer();
		}

		public static int LatestFacebookTermsVersion {
			// Starts at 0 and is not stored anywhere, so it has to be set after each start before
			// Facebook acceptance can succeed.
			get; private set;
		}

		public static void SetLatestFacebookTermsVersion(int version) {
			Debug.Logf("Setting facebook terms version to {0}; accepted version is {1}", version, FacebookAcceptedVersion);
			GDPRHelper.LatestFacebookTermsVersion = version;
		}

		#endregion

		#region apps terms

		public static int AcceptedTermsVersion {
			get {
				return int.Parse(Keychain.Get(GDPR_TERMS_VERSION_KEY, "0"));
			}
		}

		public static bool TermsAccepted {
			get {
				// Any stored version of 1 or more counts, independent of LatestTermsVersion.
				return AcceptedTermsVersion >= 1;
			}
		}

		public static void SetTermsAccepted() {
			if (TermsAccepted) { return; }
			// Always records version 1, and overwrites LatestTermsVersion with it.
			var latestTermsVersion = 1;
			Debug.Logf("Setting terms version to {0}; accepted version is {1}", latestTermsVersion, AcceptedTermsVersion);
			GDPRHelper.LatestTermsVersion = latestTermsVersion;
			Debug.Logf("Accepted terms version changed from {0} to {1}", AcceptedTermsVersion, LatestTermsVersion);

			Keychain.Set(GDPR_TERMS_VERSION_KEY, LatestTermsVersion.ToString());
			SyncWithServer();
		}

		public static int LatestTermsVersion {
			get; private set;
		}

		public static void SetLatestTermsVersion(int version) {
			Debug.Logf("Setting terms version to {0}; accepted version is {1}", version, AcceptedTermsVersion);
			GDPRHelper.LatestTermsVersion = version;
		}
		#endregion

		#region debug
		public static void ResetTerms() {
			Keychain.Set(GDPR_TERMS_VERSION_KEY, "0");
		}

		public static void ResetFacebook() {
			Keychain.Set(GDPR_FACEBOOK_VERSION_KEY, "0");
		}

		public static void ResetOptOut() {
			Keychain.Set(GDPR_OPT_OUT_KEY, "0");
		}

		public static void ResetUser() {
			ResetOptOut();
			ResetTerms();
			ResetFacebook();
		}
		#endregion

		#region server sync

		void OnUserProfileChanged(SectionChange change, DataSection ds) {
			// Only modifications of the profile section are compared; its optOut, termsVersion and
			// fbVersion fields read as 0 when absent.
			if (change != SectionChange.Modified) { return; }
			if (ds.id != "profile") { return; }

			int serverOptOut = 0; ds.Get("optOut", out serverOptOut, 0);
			int termsVer = 0; ds.Get("termsVersion", out termsVer, 0);
			int fbVer = 0; ds.Get("fbVersion", out fbVer, 0);

			// Example: server optOut 0 while the local flag is 1 fails the first test, so the
			// local values are pushed back.
			if ((serverOptOut == 1) == OptedOut &&
			    termsVer == AcceptedTermsVersion &&
			    fbVer == FacebookAcceptedVersion) {
				return;
			}
			SyncWithServer();
		}

		private static void SyncWithServer() {
			if (!instance) { return; }
			// A missing or disconnected messenger or an empty uniqueId skips the sync silently;
			// nothing is queued for later.
			if (!instance.UserData.messenger || !instance.UserData.messenger.connected || string.IsNullOrEmpty(instance.UserData.uniqueId)) { return; }

			instance.UserData.Execute("gdpr", (json) => {
				json.Name("optOut").Value((long)(OptedOut ? 1 : 0));
				json.Name("fbVer").Value((long)FacebookAcceptedVersion);
				json.Name("termsVer").Value((long)AcceptedTermsVersion);
			}, (error, returns, changes) => {
			});
		}

		#endregion
	}
}
