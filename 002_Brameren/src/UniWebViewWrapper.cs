using UnityEngine;

/// <summary>
/// Keeps the one web view the menus show (news paper, newsletter): Prepare loads a page into a new
/// web view, placed over the reference rect when one is given; Open shows it and Close removes it.
/// </summary>
public static class UniWebViewWrapper
{
	private static UniWebView webView;

	public static bool IsUniWebViewSupported()
	{
		return UniWebView.IsWebViewSupported;
	}

	/// <summary>
	/// Replaces any web view prepared before. False, with nothing prepared, when the url is empty.
	/// </summary>
	public static bool Prepare(string url, RectTransform reference = null)
	{
		Close();
		if (string.IsNullOrEmpty(url))
		{
			return false;
		}

		webView = new GameObject("UniWebView").AddComponent<UniWebView>();
		webView.ReferenceRectTransform = reference;
		webView.Load(url);
		return true;
	}

	public static void Open()
	{
		if (webView != null)
		{
			webView.Show();
		}
	}

	public static void Close()
	{
		if (webView != null)
		{
			webView.Hide();
			Object.Destroy(webView.gameObject);
		}
		webView = null;
	}
}
