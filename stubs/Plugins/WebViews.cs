// Stand-in for the web view plug-ins WebViewObject and SmartWebViewer: no page is rendered;
// WebViewObject keeps and prints the address and the visibility, SmartWebViewer prints its closing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int MarginTop { get; private set; }

	// No page runs, so the page's JavaScript never calls cb.
	public void Init(Action<string> cb, bool transparent = false) { }

	public void LoadURL(string url)
	{
		Url = url;
		Host.Log("webview: load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom) => MarginTop = top;

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
		Host.Log("webview: " + (visibility ? "shown " : "hidden ") + Url);
	}

	public void EvaluateJS(string js) { }
}

public class SmartWebViewer : MonoBehaviour
{
	public void CloseWebView() => Host.Log("webview: closed");
}
