/*
 * Downloads a file to a path with a ".download" suffix, then on success renames it to the target
 * path and relaunches the current Android activity. Download first sends a HEAD request and keeps
 * the reported Content-Length in downloadSize for a size check on completion. The WebClient event
 * handlers only store their DownloadInfo in diProgress or diComplete; Update, on Unity's main
 * thread, takes each one, clears the field and invokes the callbacks, so only the latest progress
 * report between two frames is delivered.
 */
namespace Brameren {
	using System;
	using System.IO;
	using System.Net;
	using System.ComponentModel;

	using UnityEngine;

	public class DownloadHelper : MonoBehaviour {
	
		public delegate void OnDownloadCompleteCallback(bool success);
		public delegate void OnDownloadProgressCallback(int bytes, int total, int percentage);
	
		public class DownloadInfo {
			public string url;
			public string path;
			public string temp;

			public bool done;
			public bool success;
			public string error;
			public bool cancelled;

			public int received;
			public int total;
			public int percentage;
			public OnDownloadProgressCallback cbProgress;
			public OnDownloadCompleteCallback cbDone;
		}

		private DownloadInfo diProgress;
		private DownloadInfo diComplete;
		/// <summary>
		/// Zero disables the size check in OnDownloadComplete; it is assigned only when
		/// Content-Length parses as an int.
		/// </summary>
		private int downloadSize;

		public void Download(string url, string path, OnDownloadProgressCallback cbProgress, OnDownloadCompleteCallback cbDone) {
		
			var info = new DownloadInfo();
			info.url = url;
			info.path = path;
			info.temp = path + ".download";
			info.cbProgress = cbProgress;
			info.cbDone = cbDone;

			Debug.Log("trying to determine the download size...");
			try {
				// try to determine the filesize so we know if the download completes successfully
				var req = WebRequest.Create(url);
				req.Method = "HEAD";
				req.Timeout = 15000; // 15 seconds
				using (var resp = req.GetResponse()) {
					int size;
					if (int.TryParse(resp.Headers.Get("Content-Length"), out size)) {
						downloadSize = size;
						Debug.Log(String.Format("reported download size is {0}", downloadSize));
					} else {
						Debug.LogWarning("cannot determine the download size");
					}
				}
			} catch (Exception e) {
				// A failed HEAD request ends the download before any file is touched, and the
				// error still goes through Update, so cbDone(false) runs on the main thread.
				Debug.LogWarning("exception occured when determining the download size");
				info.error = e.Message;
				diComplete = info;
				return;
			}
		
			Debug.Log(string.Format("downloading {0} to {1}", url, info.temp));

			// The old target and any leftover temp file are removed first; File.Move later throws
			// if the destination already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			if (File.Exists(path)) { File.Delete(path); }
			if (File.Exists(info.temp)) { File.Delete(info.temp); }

			var wc = new WebClient();
			wc.DownloadFileCompleted += OnDownloadComplete;
			wc.DownloadProgressChanged += OnUpdateDownloadProgress;

			var uri = new Uri(url);
			wc.DownloadFileAsync(uri, info.temp, info);
		}

		private void OnUpdateDownloadProgress(object sender, DownloadProgressChangedEventArgs e) {
			var info = (DownloadInfo)e.UserState;
			info.received = (int)e.BytesReceived;
			info.total = (int)e.TotalBytesToReceive;
			info.percentage = e.ProgressPercentage;
			diProgress = info;
		}

		private void OnDownloadComplete(object sender, AsyncCompletedEventArgs e) {
			var info = (DownloadInfo)e.UserState;
			info.done = true;
			info.success = !e.Cancelled && e.Error == null;
			info.cancelled = e.Cancelled;
			info.error = (e.Error == null) ? null : e.Error.ToString();

			// Example: a HEAD reply of 1000 bytes and a 998-byte temp file marks the download
			// failed with the message incomplete download! 998 != 1000.
			if (info.success && downloadSize > 0) { // sanity check
				var size = new FileInfo(info.temp).Length;
				if (size != downloadSize) {
					info.error = string.Format("incomplete download! {0} != {1}", size, downloadSize);
					info.success = false;
				}
			}
			diComplete = info;
		}

		private void Update() {
			if (diProgress != null) {
				var info = diProgress;
				diProgress = null;
				if (info.cbProgress != null) {
					info.cbProgress(info.received, info.total, info.percentage);
				}
			}
			if (diComplete != null) {
				var info = diComplete;
				diComplete = null;

				if (info.cancelled) {
					Debug.Log("file download cancelled");
				} else if (info.error != null) {
					Debug.LogWarning(info.error);
				} else {
					Debug.Log("file downloaded; renaming...");
					File.Move(info.temp, info.path);
					Debug.Log("file renamed");
					// DeviceHelper.IsObbDownloaded treats any stored value other than this one as
					// not downloaded, so the two strings must stay identical.
					UnityEngine.PlayerPrefs.SetString("obbdownloadedbuild", "29290");
					Debug.Log("starting intent to notify Unity about the OBB's presence");
					// Builds a launcher MAIN intent for the activity's own class with NEW_TASK and
					// RESET_TASK_IF_NEEDED set, and starts it from the current activity.
					var name = DeviceHelper.activity.Call<AndroidJavaObject>("getClass").Call<string>("getName");
					using (AndroidJavaClass javaClass = new AndroidJavaClass("java.lang.Class")) {
						var intent = new AndroidJavaObject("android.content.Intent", 
						                               DeviceHelper.activity,
						                               javaClass.CallStatic<AndroidJavaClass>("forName", name));
						intent.Call<AndroidJavaObject>("setFlags", 
						                               0x10000000 | /* FLAG_ACTIVITY_NEW_TASK */
						                               0x00200000   /* FLAG_ACTIVITY_RESET_TASK_IF_NEEDED */
						                              );
						intent.Call<AndroidJavaObject>("setAction", "android.intent.action.MAIN");
						intent.Call<AndroidJavaObject>("addCategory", "android.intent.category.LAUNCHER");
						DeviceHelper.activity.Call("startActivity", intent);
					}
				}
				Debug.Log("invoking download callback");
				// Runs for every completion, including the HEAD failure, where success keeps its
				// default of false.
				if (info.cbDone != null) {
					info.cbDone(info.success);
				}
			}
		}
	}

}
