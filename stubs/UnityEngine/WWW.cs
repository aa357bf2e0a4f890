// Stand-in for UnityEngine (Unity is the host and is not rebuilt): WWW, the old web request. The transfer goes through
// .NET's HttpClient in the background (see Networking/WebTransfer); yielding it waits until it is done, on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebTransfer transfer;

		public WWW(string url) : this(url, null, null) { }

		/// <summary>A POST of <paramref name="postData"/> when it is given, else a GET; with the given headers.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			transfer = new WebTransfer(url, postData != null ? "POST" : "GET", postData, headers);
		}

		public string url { get; }
		public bool isDone => transfer.isDone;
		public override bool keepWaiting => !isDone;

		/// <summary>The failure ("404 Not Found" for an HTTP error); null while running or on success.</summary>
		public string error =>
			!isDone ? null
			: transfer.networkError ?? (transfer.responseCode >= 400 ? $"{transfer.responseCode} {transfer.statusText}" : null);

		public byte[] bytes => isDone && transfer.data != null ? transfer.data : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);

		/// <summary>
		/// A texture the size the downloaded PNG or JPEG image says (its pixels are not decoded); 8x8 for data that is
		/// no such image, as Unity gives.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				(int width, int height) = ImageSize(bytes);
				return new Texture2D(width, height) { name = string.Empty };
			}
		}

		static (int, int) ImageSize(byte[] b)
		{
			// PNG: signature, then the IHDR chunk with big-endian width and height at offsets 16 and 20.
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return (BigEndian(b, 16, 4), BigEndian(b, 20, 4));
			// JPEG: walk the segments to a start-of-frame marker, which holds height then width.
			if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length && b[i] == 0xFF)
				{
					byte marker = b[i + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return (BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
					i += 2 + BigEndian(b, i + 2, 2);
				}
			}
			return (8, 8);
		}

		static int BigEndian(byte[] b, int offset, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++) v = (v << 8) | b[offset + i];
			return v;
		}

		public void Dispose() => transfer.Dispose();
	}
}
