/*
 * Opens a native web view with an 85-unit top margin, pointed at the URL from a
 * "NetworkManager(Clone)" object's WebSite component, with a fixed address used when that is
 * empty. On macOS, iOS and Android it first fetches the page text, or reads a local file when the
 * URL has no scheme, and logs it before loading the URL. On the non-Android platforms among these
 * it also injects a script defining window.Unity.call. Messages from page scripts are logged by
 * the Init callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SampleWebView : MonoBehaviour {

	// 默认路径
	public string Url;
	public string SameDomainUrl;
	public GUIText status;
	
	WebViewObject webViewObject;

    // Use this for initialization
    IEnumerator Start () 
    {
		webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
		webViewObject.Init(
			(msg) => {
				Debug.Log(string.Format("CallFromJS[{0}]", msg)); 
			},
			false
			);

		GameObject netManager = GameObject.Find ("NetworkManager(Clone)");
		if (netManager) {
						Url = netManager.GetComponent<WebSite> ().curWebSiteUrl;//获取配置中传入的url
				}

        // 若上面没有获取到则使用默认，一般情况下不会。
        if (string.IsNullOrEmpty(Url))
        {
            Url = "http://www.portal.example/";
        }

		int top_margin = 85;
		webViewObject.SetMargins(0, top_margin, 0, 0);
		webViewObject.SetVisibility(true);

        Debug.Log("url:::::::::::::: "+Url);

		switch (Application.platform) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				string src = Url;
				string result = string.Empty;

				if (src.Contains("://")) {
							WWW www = new WWW (src);
							yield return www;
							result = www.text;
						} else {
							result = System.IO.File.ReadAllText (src);
						}

                        Debug.Log("result:::::::::::::::::: " + result);

                webViewObject.LoadURL(Url);

				if (Application.platform != RuntimePlatform.Android)
				{
					// The injected call delivers a message by briefly adding an iframe whose src
					// is "unity:" followed by the message.
					webViewObject.EvaluateJS(
						"window.addEventListener('load', function() {" +
						"	window.Unity = {" +
						"		call:function(msg) {" +
						"			var iframe = document.createElement('IFRAME');" +
						"			iframe.setAttribute('src', 'unity:' + msg);" +
						"			document.documentElement.appendChild(iframe);" +
						"			iframe.parentNode.removeChild(iframe);" +
						"			iframe = null;" +
						"		}" +
						"	}}, false);");
				}

				break;
		}
    }
}
