// Stand-in for the web view plug-ins WebViewObject and SmartWebViewer: no page is rendered; they
// keep and print the address and the visibility.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int MarginLeft { get; private set; }
	public int MarginTop { get; private set; }
	public int MarginRight { get; private set; }
	public int MarginBottom { get; private set; }

	// No page runs, so the page's JavaScript never calls cb.
	public void Init(Action<string> cb, bool transparent = false) { }

	public void LoadURL(string url)
	{
		Url = url;
		Host.Log("webview: load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		MarginLeft = left; MarginTop = top; MarginRight = right; MarginBottom = bottom;
	}

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
		Host.Log("webview: " + (visibility ? "shown " : "hidden ") + Url);
	}

	public void EvaluateJS(string js) { }
}

public class SmartWebViewer : MonoBehaviour
{
	public bool Visible { get; private set; }

	public void CloseWebView()
	{
		Visible = false;
		Host.Log("webview: closed");
	}
}
