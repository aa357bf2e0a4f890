// Stand-in for UnityEngine.Networking (Unity is the host and is not rebuilt): the transfer behind UnityWebRequest and
// WWW. It hands the request to .NET's HttpClient (or reads the file for a file:// URL or a local path) in the
// background; callers see it done on a frame after the one it started in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	internal sealed class WebTransfer : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly int startFrame = Time.frameCount;
		volatile bool completed;

		public byte[] data;
		public long responseCode;
		public string statusText;
		/// <summary>Set when no response came back (no connection, no such file).</summary>
		public string networkError;

		public bool isDone => completed && Time.frameCount > startFrame;

		/// <summary>Done on the next frame, with no transfer (e.g. an answer from the cache).</summary>
		public WebTransfer() { completed = true; }

		public WebTransfer(string url, string method, byte[] body, IDictionary<string, string> headers)
		{
			Task.Run(() => Run(url, method, body, headers));
		}

		async Task Run(string url, string method, byte[] body, IDictionary<string, string> headers)
		{
			try
			{
				if (IsFile(url, out string path))
				{
					data = await File.ReadAllBytesAsync(path, cancel.Token);
					responseCode = 200;
					return;
				}
				using (var request = new HttpRequestMessage(new HttpMethod(method), url))
				{
					if (body != null) request.Content = new ByteArrayContent(body);
					if (headers != null)
						foreach (var header in headers)
							if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
								request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
					{
						responseCode = (long)response.StatusCode;
						statusText = response.ReasonPhrase;
						data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					}
				}
			}
			catch (Exception e)
			{
				networkError = e is OperationCanceledException ? "Request aborted" : e.GetBaseException().Message;
			}
			finally
			{
				completed = true;
			}
		}

		static bool IsFile(string url, out string path)
		{
			path = null;
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile)
				path = uri.LocalPath;
			else if (!url.Contains("://") && Path.IsPathRooted(url))
				path = url;
			return path != null;
		}

		public void Dispose() => cancel.Cancel();
	}
}
