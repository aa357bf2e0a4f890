using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;


namespace Brameren {
	/// <summary>
	/// Device helper.
	/// </summary>
	public class DeviceHelper : MonoBehaviour {

		public delegate void EmailSendCallback(string error);
		
		public static EmailSendCallback onEmailSend = null;

		#region Android
		#region android-specific fields
		private static AndroidJavaObject currentActivity;
		private static AndroidJavaClass _environment;
		#endregion

		private static string androidId;

		public static bool InstalledFromStore;

		private static AndroidJavaClass environment {
			get {
				if (_environment == null) {
					_environment = new AndroidJavaClass("android.os.Environment");
				}

				return _environment;
			}
		}

		/// <summary>
		/// Resolved once and cached; the first access also runs Init, which reads the store flag.
		/// </summary>
		public static AndroidJavaObject activity {
			get {
				if (currentActivity != null) {
					return currentActivity;
				}

				using (var unityPlayer = new AndroidJavaClass("se.brameren.shared.Gu3Activity")) {
					currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
					Init();					
				}

				return currentActivity;
			}
		}

		public static string GetUserLanguage() {
			var language = "UNKNOWN";

			language = activity.Call<string>("getUserLanguage");

			return language;
		}

		public static string GetUserLanguageCode(bool lowerCase = false) {
			string languageInput = GetUserLanguage();

			return GetUserLanguageCode(languageInput, lowerCase);
		}

		/// <summary>
		/// Keeps the first two characters, so "en_US" gives "en"; input shorter than two characters
		/// throws.
		/// </summary>
		public static string GetUserLanguageCode(string languageInput, bool lowerCase = false) {
			if (lowerCase) {
				return languageInput.ToLower().Substring(0, 2);
			} else {
				return languageInput.Substring(0, 2);
			}
		}

		/// <summary>
		/// Keeps only ASCII letters and digits, so "SM-G960F" becomes "SMG960F".
		/// </summary>
		public static string GetDeviceName() {
			string deviceNameInput = SystemInfo.deviceModel;
			StringBuilder sb = new StringBuilder();

			for (int i = 0, length = deviceNameInput.Length; i < length; i++) {
				if ((deviceNameInput[i] >= 'A' && deviceNameInput[i] <= 'Z')
					|| (deviceNameInput[i] >= 'a' && deviceNameInput[i] <= 'z')
					|| (deviceNameInput[i] >= '0' && deviceNameInput[i] <= '9')) {

					sb.Append(deviceNameInput[i]);
				}
			}

			return sb.ToString();
		}

		private static void Init() {
			InstalledFromStore = activity.Call<bool>("isStoreVersion");
		}

		public static bool IsPlayServicesInstalled() {
			return activity.Call<bool>("isPlayServicesInstalled");
		}

		public static void MakePlayServicesAvailable() {
			activity.Call("makePlayServicesAvailable");
		}

		public static string GetPackageSignatures() {
			return activity.Call<string>("getPackageSignatures");
		}

		public static bool IsDebuggable() {
			return activity.Call<bool>("isDebuggable");
		}

		public static string GetEmulatorInfo() {
			return activity.Call<string>("getEmulatorInfo");
		}

		/// <summary>
		/// Returns a per-device id that should be uniqe through reinstallations.
		/// </summary>
		public static string GetDeviceId() {
			// A stored id wins over the platform id, so the value stays the same once it has been
			// saved.
			var deviceId = Keychain.Get("shared:deviceid", string.Empty);
			if (!string.IsNullOrEmpty(deviceId)) { return deviceId; }

			// A null platform id is stored as is and returned; later calls then query the platform
			// again.
			if (androidId != null) {
				deviceId = androidId;
			} else {
				using (var contentResolver = activity.Call<AndroidJavaObject>("getContentResolver"))
				using (var settingsSecure = new AndroidJavaClass("android.provider.Settings$Secure")) {
					androidId = settingsSecure.CallStatic<string>("getString", contentResolver, "android_id");
					deviceId = androidId;
				}
			}
		
			Keychain.Set("shared:deviceid", deviceId);
			return deviceId;
		}

		/// <summary>
		/// MD5 of the id plus salt as 32 lowercase hex characters. Non-ASCII characters become '?'
		/// before hashing.
		/// </summary>
		public static string GetDeviceHash(string salt = "") {
			var md5 = MD5.Create();
			var byteString = System.Text.Encoding.ASCII.GetBytes(GetDeviceId() + salt);
			var bytesHash = md5.ComputeHash(byteString);
			var sb = new StringBuilder();
			for (int i = 0; i < bytesHash.Length; i++) {
				sb.Append(bytesHash[i].ToString("x2"));
			}

			return sb.ToString();
		}

		public static string GetDeviceAdId() {
			if (!string.IsNullOrEmpty(advertId)) { return advertId; }
			// Reads from the cached activity field directly, so activity must have been accessed
			// once before this call.
			advertId = currentActivity.GetStatic<string>("advertisingId");
			return advertId;
		}
		#endregion

		#region Android unbounded uptime
		public static long uptime {
			get {
				return activity.Call<long>("elapsedRealtime");
			}
		}
		#endregion

		#region safe area
		public static Rect GetDeviceSafeArea() {
			return Screen.safeArea;
		}

		#endregion

		#region email binding

		public static void SendEmail(string to, string subject, string body) {
			// The callback always reports success right away; no result from the mail app is
			// awaited.
			currentActivity.Call("sendEmail", to, subject, body);
			OnSendEmail(null);
		}

		public static bool IsEmailAvailable() {
			return true;
		}

		private static void OnSendEmail(string error) {
			if (onEmailSend != null) {
				onEmailSend(error);
			}
		}

		#endregion

		#region OBB

		private static string advertId;


		/// <summary>
		/// The package name of the OBB
		/// </summary>
		private static string obb_package;

		/// <summary>
		/// The version number of the OBB
		/// </summary>
		private static int obb_version;

		/// <summary>
		/// The OBB path.
		/// </summary>
		private static string obb_path;

		/// <summary>
		/// Determines whether external storage is available, readable and writable.
		/// </summary>
		/// <returns><c>true</c> if is external storage available; otherwise, <c>false</c>.</returns>
		public const string MEDIA_MOUNTED      = "mounted";

		/// <summary>
		/// Determines whether external storage is available and readable bt not writeable.
		/// </summary>
		/// <returns><c>true</c>, if external storage available read only, <c>false</c> otherwise.</returns>
		public const string MEDIA_MOUNTED_RO       = "mounted_ro";

		/// <summary>
		/// Returns the state of the external storage.
		/// </summary>
		/// <returns>state of the external storage.</returns>
		public static string GetExternalStorageState() {
			return environment.CallStatic<string>("getExternalStorageState");
		}

		/// <summary>
		/// Gets the full path to the OBB with version number of the OBB.
		/// </summary>
		/// <returns>The full path to the OBB.</returns>
		public static string GetObbPath() {
			if (!string.IsNullOrEmpty(obb_path)) {
				return obb_path;
			}

			// Package name and version code are fetched together, so obb_package is only set when
			// the version is still zero.
			if (obb_version == 0) {
				obb_package = activity.Call<string>("getPackageName");
				
				var pi = activity.Call<AndroidJavaObject>("getPackageManager")
							.Call<AndroidJavaObject>("getPackageInfo", obb_package, 0);
				
				obb_version = pi.Get<int>("versionCode");
			}
			
			using (var environment = DeviceHelper.environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory")) {
				var env = environment.Call<string>("getPath");

				// Follows the expansion-file naming "main.<versionCode>.<package>.obb" under the
				// external storage root.
				obb_path = string.Format("{0}/Android/obb/{1}/main.{2}.{3}.obb", env, obb_package, obb_version, obb_package);
			}
			
			return obb_path;
		}

		/// <summary>
		/// Determines whether the OBB file is downloaded
		/// </summary>
		/// <returns><c>true</c> if the OBB file is downloaded otherwise, <c>false</c>.</returns>
		public static bool IsObbDownloaded() {
			var pref = PlayerPrefs.GetString("obbdownloadedbuild", string.Empty);
			// A recorded download from another build counts as missing, so a new build triggers a
			// fresh download.
			if (!String.IsNullOrEmpty(pref) && pref != "29290") {
				return false;
			}

			var path = GetObbPath();
			if (string.IsNullOrEmpty(path)) {
				return false;
			}
			
			return File.Exists(path);
		}
		#endregion

		#region hardware identification

		private static AndroidJavaClass detectAndroidJNI;

		public static bool RunningOnAndroid() {
			if (detectAndroidJNI == null) {
				detectAndroidJNI = new AndroidJavaClass("android.os.Build");
			}
			// A zero raw class handle means the Java class could not be found, i.e. no Android
			// runtime.
			return detectAndroidJNI.GetRawClass() != IntPtr.Zero;
		}

		#endregion

		#region sound

		/// <summary>
		/// Gets a value indicating whether the device silencer (aka "Ring mode") is on.
		/// </summary>
		public static bool IsSilentOn() {
			return activity.Call<bool>("isSilentOn");
		}

		/// <summary>
		/// Returns the device media volume on a per-device basis, normalized to range 0.0 - 1.0.
		/// <para>This property normalizes the volume level to a volume that is perceived
		/// as equal between devices with different volume ranges.</para>
		/// </summary>
		public static float GetMediaVolume() {
			var level = 1f;
			level = activity.Call<float>("getMediaVolume");
			return level;
		}

		public static bool IsOtherAudioPlaying() {
			return activity.Get<bool>("isOtherAudioPlaying");
		}

		#endregion

		#region vibration
		/// <summary>
		/// Gets a value indicting whether global vibration is on.
		/// Note that this only returns a the global vibration setting,
		/// and you may need to check <see cref="Brameren.Keychain.Get"/>
		/// with the key "<c>shared:vibrate</c>" for game-specific
		/// vibration settings.
		/// </summary>
		public static bool IsVibrateOn() {
			return activity.Call<bool>("isVibrateOn");
		}
	
		public static void Vibrate(int msec) {
			activity.Call("vibrate", msec);
		}
		#endregion

		#region device cache and reinstallation/uninstallation

		private static string journalPath;
		private static MemoryStream journal;

		public delegate void JournalCallback(StreamReader sr);

		/// <summary>
		/// The writer buffers in memory only; nothing reaches disk until CloseJournal is called.
		/// </summary>
		public static StreamWriter OpenJournal() {
			return new StreamWriter(new MemoryStream(256)) { AutoFlush = true };
		}

		/// <summary>
		/// Copies the writer's buffer into the static journal, replacing its contents, then
		/// rewrites the journal file from it. A null writer rewrites the file from the last
		/// journal.
		/// </summary>
		public static void CloseJournal(ref StreamWriter w) {
			try {
				if (journal == null) {
					journal = new MemoryStream(256);
				}
				if (w != null) {
					journal.Seek(0, SeekOrigin.Begin);
					journal.SetLength(0);
					w.Flush();
					w.BaseStream.Seek(0, SeekOrigin.Begin);
					((MemoryStream)w.BaseStream).WriteTo(journal);
				}
				if (string.IsNullOrEmpty(journalPath)) {
					journalPath = Application.temporaryCachePath + "/txjrnl.bin";
				}
				// FileMode.Create truncates any earlier journal, so the file always holds only the
				// latest snapshot.
				var f = new FileStream(journalPath, FileMode.Create, FileAccess.Write, FileShare.Delete);
				f.SetLength(0);
				journal.Flush();
				journal.Seek(0, SeekOrigin.Begin);
				journal.WriteTo(f);
				f.Close();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		public static void CheckJournal(JournalCallback cb) {
			if (string.IsNullOrEmpty(journalPath)) {
				journalPath = Application.temporaryCachePath + "/txjrnl.bin";
			}
			// In-memory data from this session takes priority; the file is only read and then
			// deleted when nothing was journaled since launch.
			if (journal != null) {
				var mem = new MemoryStream(256);
				journal.Flush();
				journal.Seek(0, SeekOrigin.Begin);
				journal.WriteTo(mem);
				mem.Seek(0, SeekOrigin.Begin);
				// The callback gets a copy, so reading it leaves the in-memory journal intact for
				// later checks.
				cb(new StreamReader(mem));
			} else if (File.Exists(journalPath)) {
				using (var f = File.OpenRead(journalPath)) {
					cb(new StreamReader(f));
				}
				File.Delete(journalPath);
			}
		}

		private static bool heapInitialized;

		/// <summary>
		/// Allocate 30MB of data.
		/// </summary>
		public static void InitializeHeap() {
			if (!heapInitialized) {
				heapInitialized = true;
				Debug.Log("Warming up the heap");
				// The buffer is allocated only to grow the managed heap once; it is unreachable
				// right after, so the collection frees it while the heap stays grown.
				var heapData = new Byte[30 * 1024 * 1024];
				System.GC.Collect();
			}
		}

		#endregion


		#region store links

		public static void RequestReview() {
		}

		#endregion
		
	}

}
