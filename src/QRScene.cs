/*
 * Takes a POI code either from a native Android capture intent or typed in, then moves to the POI
 * scene. A typed code starts LoadPOIData on the JSON data singleton, and Update polls its two
 * flags: once loading has finished, the error flag shows the message, otherwise the POI scene
 * loads. QRCallBack stores its result string as the POI id and loads the POI scene directly,
 * without that check.
 */
using UnityEngine;

public class QRScene : MonoBehaviour {

	public UIInput poiInput;
	public GameObject errorMessage;



	// Use this for initialization
	void Start () {
		// Resetting both flags keeps results from an earlier visit from showing the error or
		// changing scenes.
		MonoSingleton<JsonDataRead>.Instance.bPOICodeError = false;
		MonoSingleton<JsonDataRead>.Instance.bLoadPOIData = false;
		errorMessage.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		if(MonoSingleton<JsonDataRead>.Instance.bLoadPOIData && MonoSingleton<JsonDataRead>.Instance.bPOICodeError)
		{
			errorMessage.SetActive(true);
		}
		else if(MonoSingleton<JsonDataRead>.Instance.bLoadPOIData && !MonoSingleton<JsonDataRead>.Instance.bPOICodeError)
		{
			errorMessage.SetActive(false);
			MonoSingleton<CSceneManager>.Instance.lastSceneName = "QRScene";
			Application.LoadLevel("POIScene");
		}
	}
	

	public void OnQRClick()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass uMessgeIntface = new AndroidJavaClass("com.lorlaren.zhdlhyl.UMessgeIntface");
		uMessgeIntface.CallStatic("IntentCapture",activity);
	}

	public void QRCallBack(string result)
	{
		Debug.Log("================================goto POIScene,QRResult=" + result);
		MonoSingleton<CSceneManager>.Instance.poiId = result;
		MonoSingleton<CSceneManager>.Instance.lastSceneName = "QRScene";
		Application.LoadLevel("POIScene");
	}

	public void OnOKBtnClick()
	{
		MonoSingleton<CSceneManager>.Instance.poiId = poiInput.value;
		StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadPOIData(MonoSingleton<CSceneManager>.Instance.poiId));
	}

	public void OnBackClick()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("QRScene","StartScene");
	}


}
