/*
 * Keeps a stack of scene names for back navigation and loads scenes behind a camera fade.
 * LoadScene pushes the scene being left, records m_NextScene and fades out; the fade callback then
 * loads the scene asynchronously and fades in again. VRScene is loaded without the fade.
 * GoPrevScene pops the stack. Leaving StartScene starts the data loads and copies any refreshed VR
 * or AR arrays.
 */
using UnityEngine;
using System.Collections;
using VR_AR;

using System.Collections.Generic;


public class CSceneManager : MonoSingleton<CSceneManager>
{
	public const float fadeInDelay = 1.5f;
	public const float fadeOutDelay = 1.0f;
	/// <summary>
	/// A stack of the scenes left; the last entry is where Back returns to.
	/// </summary>
	public System.Collections.ArrayList m_SceneList;

	//判断是否从poiscene回来的
	public bool isPOIBack = false;
	public string poiId;
	public string lastSceneName = string.Empty;
	private string m_NextScene;
	public string selectLanguage = string.Empty;
	
	public void DoFadeIn ()
	{
		CameraFade.Instance.FadeIn(fadeInDelay);
	}
	
	public void DoFadeOut ()
	{
		// FadeOut calls LoadLevel when it finishes, so m_NextScene has to be set before this call.
		CameraFade.Instance.FadeOut(fadeOutDelay, LoadLevel);
	}
	
	void Start() {
	}

	// Update is called once per frame
	void Update () {
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) {
			CSceneManager.Instance.GoPrevScene();
		}
	}

	public void LoadScene(string fromScene, string toScene)
	{
		if (fromScene == "StartScene")
		{
			//1.发送http请求，请求当前登录账号的展厅数据
			StartCoroutine(JsonDataRead.Instance.LoadCurStartItemData());
			//2.加载服务器存放的vr/ar的资源 高精度版本
			StartCoroutine(JsonDataRead.Instance.LoadCurHighVRData());
			//3.加载活动数据
			StartCoroutine(JsonDataRead.Instance.LoadEventData());
		}

		if (fromScene == "StartScene" && toScene == "VRMenu" && JsonDataRead.Instance.bLoadVRData)
		{
			/*********** 将当前更新的数据，赋值给vrData ***********/
			JsonDataRead.Instance.vrData = (VR_AR.VR_INFO[])JsonDataRead.Instance.curVRData.Clone();
			JsonDataRead.Instance.bLoadVRData = false;
		}

		if (fromScene == "StartScene" && toScene == "ARMenu" && JsonDataRead.Instance.bLoadARData)
		{
			JsonDataRead.Instance.arData = (VR_AR.AR_INFO[])JsonDataRead.Instance.curARData.Clone();
			JsonDataRead.Instance.bLoadARData = false;
		}

		m_SceneList.Add(fromScene);
		m_NextScene = toScene;
		if (!toScene.Equals("VRScene")) {
			DoFadeOut();
		} else {
			CameraFade.Instance.DirectGo(LoadLevelDirect);
		}
	}

	public void GoPrevScene()
	{
		if (m_SceneList.Count == 0) {
			return;
		}

		m_NextScene = (string)m_SceneList[m_SceneList.Count -1];
		// WaitScene on top blocks Back, and the entry stays on the stack.
		if (m_NextScene == "WaitScene") {
			return;
		}

		m_SceneList.RemoveAt(m_SceneList.Count - 1);
		DoFadeOut();
	}

	private void LoadLevel()
	{
		StartCoroutine(LoadLevelAsync());
	}
	
	private void LoadLevelDirect()
	{
		StartCoroutine(LoadLevelSync());
	}
	
	/// <summary>
	/// Also loads asynchronously, but without the fade-in that LoadLevelAsync adds.
	/// </summary>
	private IEnumerator LoadLevelSync()
	{
		if (m_NextScene != null) {
			AsyncOperation async = Application.LoadLevelAsync(m_NextScene);
			yield return async;
		}
		
	}
	
	private IEnumerator LoadLevelAsync()
	{
		if (m_NextScene != null) {
			AsyncOperation async = Application.LoadLevelAsync(m_NextScene);
			yield return async;
		}

		DoFadeIn();
	}
}
