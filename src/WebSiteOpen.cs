/*
 * Polls for a URL on the network manager object's WebSite component and, once one appears, opens
 * it a single time in a web view placed below a top margin.
 */
using UnityEngine;
using System.Collections;

public class WebSiteOpen : MonoBehaviour
{
    public string url;

    private bool isPlaying;
    public WebViewObject webViewObject;

    public GameObject exitBtnOrg;
    public GameObject plane;

    private GameObject exitBtn;

    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
        // Once the page has been opened, polling stops here.
        if (isPlaying)
            return;

        GameObject netObj = GameObject.Find("NetworkManager(Clone)");

        if (!netObj)
            return;

        // The network manager object must carry a WebSite component.
        url = netObj.GetComponent<WebSite>().curWebSiteUrl;

        if (string.IsNullOrEmpty(url))
        {
            return;
        }

        isPlaying = true;
        StartCoroutine("PlayWebSite");
    }

    private IEnumerator PlayWebSite()
    {
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init((msg) =>
        {
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        }, false);

        // Integer math scales 85 by SCREEN_HEIGHT over the real screen height; with 1280 and 1920
        // that gives 56.
        int topMargin = 85 * JsonDataRead.Instance.SCREEN_HEIGHT / Screen.height;
        webViewObject.SetMargins(0, topMargin,0,0);
        webViewObject.LoadURL(url);
        webViewObject.SetVisibility(true);

        yield return null;
    }
}
