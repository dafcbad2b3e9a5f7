/*
 * Menu button handlers that go back, open a fixed shop URL or load the AR scene, with the Android
 * Escape key also going back.
 */
using UnityEngine;

public class CARMenu : MonoBehaviour {
	public UISprite m_Warning;

	public void GoStartScene()
	{
		CSceneManager.Instance.GoPrevScene();
	}
	
	public void GoLibrary ()
	{
		Application.OpenURL("http://shop.example");
	}

	public void StartAR ()
	{
		Application.LoadLevel("ARScene");
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
			CSceneManager.Instance.GoPrevScene();
		}
	}
}
