// Stand-in for UnityEngine.Networking (Unity is the host and is not rebuilt): UnityWebRequest and its download
// handlers. The transfer goes through .NET's HttpClient (see WebTransfer); it is done on a later frame.
using System;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_Data;

		public byte[] data => m_Data;
		public string text => m_Data == null ? null : System.Text.Encoding.UTF8.GetString(m_Data);

		internal virtual void Received(UnityWebRequest request, byte[] bytes) => m_Data = bytes;
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	/// <summary>
	/// Opens the downloaded bundle (one that holds nothing, see AssetBundle) and caches it under its URL and version;
	/// a bundle already cached under them is not downloaded again.
	/// </summary>
	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		internal readonly Hash128 hash;
		AssetBundle bundle;

		internal DownloadHandlerAssetBundle(Hash128 hash) { this.hash = hash; }

		public AssetBundle assetBundle => bundle;

		internal override void Received(UnityWebRequest request, byte[] bytes)
		{
			string path = Uri.TryCreate(request.url, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : request.url;
			bundle = AssetBundle.Empty(System.IO.Path.GetFileName(path));
			Caching.MarkCached(request.url, hash);
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }

		public override bool isDone => webRequest.isDone;
	}

	public class UnityWebRequest : IDisposable
	{
		WebTransfer transfer;
		bool handled;

		UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
		}

		public string url { get; }
		public string method { get; }
		public DownloadHandler downloadHandler { get; }

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer());

		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => GetAssetBundle(uri, new Hash128(0, 0, 0, version), crc);

		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) =>
			new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(hash));

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (transfer == null)
			{
				bool cached = downloadHandler is DownloadHandlerAssetBundle ab && Caching.IsVersionCached(url, ab.hash);
				transfer = cached ? new WebTransfer() : new WebTransfer(url, method, null, null);
			}
			return new UnityWebRequestAsyncOperation { webRequest = this };
		}

		/// <summary>True once the answer is in (from the frame after the request was sent).</summary>
		public bool isDone
		{
			get
			{
				if (transfer == null || !transfer.isDone) return false;
				if (!handled)
				{
					handled = true;
					if (transfer.networkError == null && transfer.responseCode < 400) downloadHandler.Received(this, transfer.data ?? new byte[0]);
				}
				return true;
			}
		}

		public bool isNetworkError => isDone && transfer.networkError != null;
		bool isHttpError => isDone && transfer.networkError == null && transfer.responseCode >= 400;

		/// <summary>What went wrong: the network failure or "HTTP/1.1 code reason"; null while running or on success.</summary>
		public string error => isNetworkError ? transfer.networkError : isHttpError ? $"HTTP/1.1 {transfer.responseCode} {transfer.statusText}" : null;

		public ulong downloadedBytes => isDone && transfer.data != null ? (ulong)transfer.data.Length : 0;

		public void Dispose() => transfer?.Dispose();
	}
}
