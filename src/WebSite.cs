/*
 * Holds the web page URL that WebSiteOpen reads from the network manager object.
 */
using UnityEngine;

public class WebSite : MonoBehaviour {

	public string curWebSiteUrl;
}
