// Stand-in for UniWebView, a web view drawn over the game on phones: this platform has no web view, so it
// opens nothing; showing one prints the page it would have shown.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	/// <summary>Web views exist on iOS and Android only.</summary>
	public static bool IsWebViewSupported
	{
		get { return false; }
	}

	/// <summary>The screen area the web view would cover.</summary>
	public RectTransform ReferenceRectTransform;

	public string Url { get; private set; }

	public void Load(string url)
	{
		Url = url;
	}

	public void Show()
	{
		Debug.Log("UniWebView: no web view on this platform; not showing " + Url);
	}

	public void Hide()
	{
	}
}
