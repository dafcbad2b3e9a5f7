using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour {

	public UITexture m_ControlButton1;
	public UITexture m_ControlButton2;
	public UILabel m_resultLabel;
	public bool m_uiLabelShow = false;
	public bool m_uiBtnShow = true;
	
	/// <summary>
	/// SP refers to whichever instance ran Awake most recently.
	/// </summary>
	public static UIManager SP;

	//Download UI
	private GameObject aa;
	public GameObject bb;

	private void Awake()
	{
		SP = this;
	}

	//回退主菜单
	public void EscapeBtnClicked() {
		Application.LoadLevel("ARMenu");
		
	}
	
	public void CaptureBtnClicked() {
		// The name is "Enjoy" plus a 14-digit timestamp to the second, so two captures in the same
		// second share a name.
		string fileName = "Enjoy" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
		ScreenshotManager.SaveScreenshot(fileName, "ScreenshotApp", "jpeg");
		Debug.Log("CaptureBtn is clicked");
	}

	void Update()
	{
		//hide panels
		m_ControlButton1.gameObject.SetActive (m_uiBtnShow);
		m_ControlButton2.gameObject.SetActive (m_uiBtnShow);


		if(m_uiLabelShow) {
			// The flag is taken here, so one coroutine runs a show; a new show restarts the 2
			// seconds instead of an older one hiding the label early.
			m_uiLabelShow = false;
			StopAllCoroutines ();
			StartCoroutine ("ShowResultLabel");
		}
	}

	IEnumerator ShowResultLabel() {
		m_resultLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		m_resultLabel.gameObject.SetActive(false);
		m_uiLabelShow = false;
	}

	void OnApplicationPause( bool pause )
	{

		if (pause) {
			Debug.Log("App was paused.");
		} else {
			Debug.Log("App was played.");
		}
	}
}
