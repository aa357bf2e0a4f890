/*
 * Signs the player in to Google Play Games at startup and links that account to the game's user
 * record through UserData. Start pauses UserData syncing and authenticates, then waits until the
 * server auth code and the saved-game list have both arrived or a timeout hits. Once the messenger
 * connects, it resumes syncing and sends the login request. Saved games named savePrefix, a hyphen
 * and a user id act as profile markers: SaveGame writes one, LastUid reads the newest, and
 * ShowSaveGamesUI returns the chosen id for SwitchProfile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;


namespace Brameren {
	public class GooglePlayServicesHelper : MonoBehaviour {
		public Dataset UserData;
		
		/// <summary>
		/// Set at the start of Start, so it stays null until this component's coroutine has begun;
		/// SwitchProfile reads Authenticated through it.
		/// </summary>
		public static GooglePlayServicesHelper Instance {
			get;
			private set;
		}
		
		/// <summary>
		/// True only while Start waits for the sign-in callback; a failed sign-in clears it early,
		/// which also ends that wait.
		/// </summary>
		public bool Authenticating {
			get;
			private set;
		}
		
		public bool Authenticated {
			get {return Social.Active.localUser.authenticated;}
		}
		
		public bool PlayerVerified {
			get;
			private set;
		}
		
		/// <summary>
		/// Returns the part after the hyphen from the newest saved game whose part before it equals
		/// savePrefix; the first match is taken whatever its timestamp. For example, save-a
		/// modified earlier than save-b gives b, and no fetched saves or no match gives an empty
		/// string.
		/// </summary>
		public string LastUid {
			get {
				if (saves == null) return string.Empty;
				string uid = string.Empty;
				var dateTime = new DateTime(2000, 1, 1);
				for (int i = 0; i < saves.Count; i++) {
					var split = saves[i].Filename.Split('-');
					if (split[0] != savePrefix) continue;
					if (string.IsNullOrEmpty(uid) || dateTime < saves[i].LastModifiedTimestamp) {
						uid = split[1];
						dateTime = saves[i].LastModifiedTimestamp;
					}
				}
				return uid;
			}
		}
		
		/// <summary>
		/// Seconds, compared against the Time.time elapsed while waiting for sign-in and saved
		/// games.
		/// </summary>
		private const float TIMEOUT = 45;
		
		/// <summary>
		/// Clears id and token only when the token begins with gpscode:, so other stored
		/// credentials survive into the login flow.
		/// </summary>
		private void cleanCredentials() {
			if (UserData.token.StartsWith("gpscode:")) {
				UserData.uniqueId = string.Empty;
				UserData.token = string.Empty;
			}
		}
		
		public string DialogTitleText = "Switch Profiles";
		
		public string SaveGameDescriptionText = "Player {0}";
		
		private List<ISavedGameMetadata> saves;
		
		private string savePrefix;

		IEnumerator Start() {
			Instance = this;
			string errorForAnalytics = null;


			bool savesFetched = false;
			bool codeFetched = false;
			string serverCode = string.Empty;
			UserData.PauseSyncing();
			cleanCredentials();

			
			var config = new PlayGamesClientConfiguration.Builder()
				.RequestServerAuthCode(false)
				.EnableSavedGames()
				.Build();
			PlayGamesPlatform.InitializeInstance(config);
			savePrefix = "save";
			PlayGamesPlatform.Activate();
			
			var playServicesInstalled = DeviceHelper.IsPlayServicesInstalled();
			var playGamesInstalled = GooglePlayGames.OurUtils.PlatformUtils.Supported;
			Debug.Infof("GPS: Play Services={0}, Play Games={1}", playServicesInstalled, playGamesInstalled);
			if (playServicesInstalled && playGamesInstalled) {
				BPLoadProgressor.SetProgressForId(BPLoadProcessType.GooglePlayServices, 0.1f);

				Debug.Log("GPS: authenticating user...");
				Authenticating = true;
				Social.localUser.Authenticate((success) => {
					if (!success) {
						Authenticating = false;
						Debug.LogWarning("GPS: error authenticating");
						errorForAnalytics = "Error authenticating";
						return;
					}

					Debug.Logf("GPS: login successful, id={0}, userName={1}", Social.localUser.id, Social.localUser.userName);
					serverCode = PlayGamesPlatform.Instance.GetServerAuthCode();
					Debug.Logf("GPS: server auth code received={0}", !string.IsNullOrEmpty(serverCode));
					codeFetched = true;

					var savedGames = PlayGamesPlatform.Instance.SavedGame;
					// savesFetched is set even when the list is null, so a failed fetch still
					// releases the wait loop.
					savedGames.FetchAllSavedGames(DataSource.ReadCacheOrNetwork, (status2, list) => {
						savesFetched = true;
						saves = list;
						Debug.Logf("GPS: listing saved games, status={0}, count={1}, lastUid={2}", status2, list == null ? 0 : list.Count, LastUid);
						if (list == null) return;
						for (int i = 0; i < list.Count; i++) {
							Debug.Logf("GPS: ... Name={0}, Modified={1}", list[i].Filename, list[i].LastModifiedTimestamp);
						}
					});
				});
				
				// Waits frame by frame until sign-in fails, both the code and the saves arrive, or
				// 45 seconds pass; a timeout records its own error text.
				for (var now = Time.time; Authenticating && (!codeFetched || !savesFetched); ) {
					if (Time.time - now > TIMEOUT) {
						Debug.LogWarning("GPS: timeout authenticating");
						errorForAnalytics = "Timeout authenticating";
						break;
					}
					yield return null;
				}
				BPLoadProgressor.SetProgressForId(BPLoadProcessType.GooglePlayServices, 0.5f);

				Authenticating = false;
			} else {
				Debug.Log("GPS: Play Services not available on this device");
				if (!playServicesInstalled) errorForAnalytics = "Play Services not installed";
				else if (!playGamesInstalled) errorForAnalytics = "Play Games not installed";
			}

			Debug.Log("GPS: Await messenger connection");
			// Yields every frame until the messenger reports connected; there is no timeout on
			// this wait.
			while (!UserData.messenger.connected) {yield return false;}
			Debug.Log("GPS: Messenger now connected");
			UserData.ResumeSyncing();

			// A missing server code bails out even if sign-in succeeded. An earlier error message
			// is kept; otherwise No server code takes precedence over Not authenticated.
			if (!Authenticated || string.IsNullOrEmpty(serverCode)) {
				if (errorForAnalytics == null) {
					if (string.IsNullOrEmpty(serverCode)) errorForAnalytics = "No server code";
					else errorForAnalytics = "Not authenticated";
				}
				MetaAnalytics.platformAnalyticsHandler.OnPlatformLoginAttempt("googleplaygames", false, GetLocalUserId(), GetLocalUserName(), errorForAnalytics);
				Debug.Logf("GPS: Bail out; Authenticated={0}, hasServerCode={1}", Authenticated, !string.IsNullOrEmpty(serverCode));
				UserData.Sync(null);
				BPLoadProgressor.SetProgressForId(BPLoadProcessType.GooglePlayServices, 1f);
				yield break;
			}

			// The reply reports the attempt to analytics either way; only on success does it mark
			// the player verified and write a save marker, whose result is ignored.
			UserData.Execute("gu3gpslogin", (json) => {
				json.Name("gpsid").Value(Social.localUser.id);
				json.Name("gpsname").Value(Social.localUser.userName);
				json.Name("code").Value(serverCode);
				json.Name("lastUid").Value(LastUid);

			}, (error, recv, changes) => {
				BPLoadProgressor.SetProgressForId(BPLoadProcessType.GooglePlayServices, 1f);
				MetaAnalytics.platformAnalyticsHandler.OnPlatformLoginAttempt("googleplaygames", error == null, GetLocalUserId(), GetLocalUserName(), error);
				if (error != null) {
					Debug.LogError(error);
					return;
				}
				Debug.Log("GPS: player verified");
				PlayerVerified = true;

				SaveGame((success) => {
				});

			});

		}

		string GetLocalUserId() {
			return Social.localUser == null ? string.Empty : Social.localUser.id;
		}

		string GetLocalUserName() {
			return Social.localUser == null ? string.Empty : Social.localUser.userName;
		}

		private void SaveGame(Action<bool> cb) {
			if (!Authenticated) {
				cb(false);
				return;
			}

			Debug.Log("GPS: saving game...");

			// The filename is savePrefix, a hyphen and uniqueId, the same form that LastUid and
			// ShowSaveGamesUI split apart.
			var unique = savePrefix + "-" + UserData.uniqueId;
			var savedGames = PlayGamesPlatform.Instance.SavedGame;
			savedGames.OpenWithAutomaticConflictResolution(unique, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => {
				Debug.Logf("GPS: save game opened status={0}", status);
				if (status != SavedGameRequestStatus.Success) {
					cb(false);
					return;
				}
				
				var update = new SavedGameMetadataUpdate.Builder()
					.WithUpdatedDescription(string.Format(SaveGameDescriptionText, UserData.uniqueId))
						.Build();
				// some data need to be saved
				var data = new byte[UserData.uniqueId.Length]; // take uniqueId just to get same amount of bytes
				System.Buffer.BlockCopy(UserData.uniqueId.ToCharArray(), 0, data, 0, data.Length);
				savedGames.CommitUpdate(game, update, data, (status2, game2) => {
					Debug.Logf("GPS: save game commited status={0}", status2);
					cb(true);
				});
				
			});
		}
		
		/// <summary>
		/// Sets the new id and token and syncs. When signed in, it then makes this the default
		/// profile on the server, passing the old id and token captured here before they are
		/// replaced, and writes a save marker for the new id.
		/// </summary>
		public void SwitchProfile(string uid, string token, Action<bool> cb) {
			var refUid = UserData.uniqueId;
			var refToken = UserData.token;
			Action fn = () => {
				UserData.SetIdAndToken(uid, token, (err) => {
					if (err != null) {
						cb(false);
						return;
					}
					UserData.Sync((error, recv, changes) => {
						if (error != null) {
							cb(false);
							return;
						}
						if (!Instance.Authenticated) {
							cb(true);
							return;
						}
						
						UserData.Execute("gu3setdefgpsid", (json) => {
							// The old credentials are sent only when there was a previous id.
							if (!string.IsNullOrEmpty(refUid)) {
								json.Name("refUid").Value(refUid);
								json.Name("refToken").Value(refToken);
							}
						}, (error2, recv2, changes2) => {
							// When this call fails, cb reports false.
							if (string.IsNullOrEmpty(error2)) {
								SaveGame(cb);
							} else {
								cb(false);
							}
						});
					});
				});
			};
			
			// A token is fetched from the server only when a uid is given without one; an empty
			// uid or a supplied token goes straight to the switch.
			if (string.IsNullOrEmpty(uid) || !string.IsNullOrEmpty(token)) {
				fn();
				return;
			}

			UserData.Execute("gu3gettoken", (json) => {
				json.Name("userId").Value(uid);
			}, (error, recv, changes) => {
				if (error != null) {
					cb(false);
					return;
				}
				Debug.Log("token acquired successfully");
				// Reassigning the captured token parameter makes fn use the fetched value.
				token = recv["userToken"].value as string;
				fn();
			});
		}
		
		/// <summary>
		/// Calls back with null when not signed in, when the dialog is cancelled or when the file
		/// belongs to another prefix. It passes an empty string when the chosen file has no name,
		/// and otherwise the id part of the filename.
		/// </summary>
		public void ShowSaveGamesUI(Action<string> cb) {
			if (!Authenticated) {
				cb(null);
				return;
			}
			
			uint maxNumberOfSavedGamesToShow = 20;
			var allowAddButton = false;
			var allowDelete = false;
			var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ShowSelectSavedGameUI(DialogTitleText, maxNumberOfSavedGamesToShow, allowAddButton, allowDelete, (status, game)=>{
				Debug.Logf("GPS: saved game with status={0}, name={1}", status, game == null ? string.Empty : game.Filename);
				if (game == null || status != SelectUIStatus.SavedGameSelected) {
					cb(null);
					return;
				}
				if (string.IsNullOrEmpty(game.Filename)) {
					cb(string.Empty);
					return;
				}
				var split = game.Filename.Split('-');
				if (split[0] != savePrefix) {
					Debug.LogWarningf("GPS: cannot switch to a profile from another environment, {0} != {1}", savePrefix, split[0]);
					cb(null);
					return;
				}
				cb(split[1]);
			});
		}
	}
}
