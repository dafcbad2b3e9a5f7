/*
 * Loads an asset bundle from Unity's cache for the given version, or downloads it, and places its
 * main asset as a child named wwwModel; StopPlay finds that name to destroy it and disposes the
 * request.
 */
using UnityEngine;
using System.Collections;

public class PlayModel : MonoBehaviour
{
	private WWW www;
	private bool m_bFound = false;
	private bool m_bLoading = false;
	public string HostAddress;
	
	public void StartPlay(string wwwPath, string mainAssetName, int bundleVer)
	{
		StartCoroutine (DisplayModel(wwwPath, bundleVer));
	}
	
	public void StopPlay()
	{
		m_bFound = false;
		GameObject obj = GameObject.Find( "wwwModel" );
		if( obj != null ) { Destroy( obj ); }
		
		if( www != null ) { www.Dispose(); }
	}
	
	IEnumerator DisplayModel(string path, int ver)
	{
		while (!Caching.ready) {
			yield return null;
		}
		m_bLoading = true;
		www = WWW.LoadFromCacheOrDownload (path, ver);
		
		yield return www;
		m_bLoading = false;
		
		if (www.error != null)
			throw new System.Exception ("WWW download had an error:" + www.error);

		AssetBundle assetBundle = www.assetBundle;

		GameObject modelFbx = (GameObject)assetBundle.mainAsset;
		GameObject instance = Instantiate(modelFbx);
		instance.name = "wwwModel";

		instance.transform.SetParent(transform);
		instance.transform.localPosition = new Vector3(0, 0, 0);
		instance.transform.localScale = new Vector3(1, 1, 1);
		
		// Unload(false) frees the bundle but keeps the instantiated model and its loaded assets.
		assetBundle.Unload(false);
		assetBundle = null;
	}
}
