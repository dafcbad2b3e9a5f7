/*
 * Startup screen that resets shared scene and asset lists, asks JsonDataRead for version info, and
 * then either shows an upgrade dialog or starts the five data loads. Update spins the waiting
 * sprite, turns the progress of JsonDataRead.mainWWW into a percentage, and loads SplashScene once
 * the finished, VR and AR flags are all set.
 */
using UnityEngine;
using System.Collections;

public class CWaitScene : MonoBehaviour {
	public UISprite m_WaitingBar;
	public UILabel m_ProgressLabel;
	public GameObject downloadPanel;
	public Transform downloadPos;
	public GameObject downloadBtn;
	public GameObject cancelBtn;
	public GameObject maskLayer;
	public UILabel dialogTitle;
	public UIProgressBar progressBar;

	int downloadPercent;
	int nStepIndex = 0;

	int[] downloadStep = new int[]{0,17,33,50,67,83};
	
	void Start () {
		// lock sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Screen.orientation = ScreenOrientation.Portrait;

		// Starts a fresh scene history and asset lists each time this screen runs.
		MonoSingleton<CSceneManager>.Instance.m_SceneList = new ArrayList ();
		MonoSingleton<JsonDataRead>.Instance.textureArray = new ArrayList ();
		MonoSingleton<JsonDataRead>.Instance.fbxArray =  new ArrayList ();

		//get version info
		StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadVersion (() => {
			//show version upgrade warning dialog
			if (VersionManager.Instance.hasNewVersion) {
				downloadPanel.SetActive (true);
				maskLayer.SetActive(true);
				dialogTitle.text = VersionManager.Instance.tipText;

				// A forced upgrade hides Cancel and moves Download into its place, so the data
				// loads cannot be started from the dialog.
				if (VersionManager.Instance.forceUpgrade) {
					cancelBtn.SetActive (false);
					downloadBtn.transform.localPosition = downloadPos.transform.localPosition;
				}
			} else {		//no new version, download data and sw.
				maskLayer.SetActive(false);
				StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadVRData ());
				StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadARData ());
				StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadEventData ());
				StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadSplashData ());
				StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadPayData ());
				nStepIndex = 0;
				downloadPercent = 0;
			}

		}));
	}
	
	void Update () {

		m_WaitingBar.transform.Rotate (Vector3.back, 2.0f);
		if (MonoSingleton<JsonDataRead>.Instance.mainWWW != null) {
			if (nStepIndex > 5) {
				nStepIndex = 5;
				downloadPercent = 100;
			}
			else {
				// Six steps of a sixth each: step 2 at progress 0.5 gives floor(8.33) + 33.33,
				// cast to 41.
				downloadPercent = (int)( Mathf.Floor(MonoSingleton<JsonDataRead>.Instance.mainWWW.progress / 6 * 100) + nStepIndex / 6.0f * 100);
			}
				

			if (MonoSingleton<JsonDataRead>.Instance.mainWWW.progress == 1) {
				nStepIndex++;
			}
			m_ProgressLabel.text = downloadPercent.ToString() + " %";
			progressBar.value = downloadPercent/100.0f;
		}

		// The flags are cleared after the scene change is requested so it is requested only once.
		if (MonoSingleton<JsonDataRead>.Instance.bLoadFinished && MonoSingleton<JsonDataRead>.Instance.bLoadVRData && MonoSingleton<JsonDataRead>.Instance.bLoadARData) {
			MonoSingleton<CSceneManager>.Instance.LoadScene ("WaitScene", "SplashScene");
			MonoSingleton<JsonDataRead>.Instance.bLoadFinished = false;
			MonoSingleton<JsonDataRead>.Instance.bLoadVRData = false;
			MonoSingleton<JsonDataRead>.Instance.bLoadARData = false;
		}
	}

	void FixedUpdate() {
	}

	public void OnBtnDownload() {
		Application.OpenURL (VersionManager.Instance.versionURL);
	}

	/// <summary>
	/// Dismisses the dialog and starts the same five loads as the no-upgrade branch in Start.
	/// </summary>
	public void OnBtnCancel() {
		downloadPanel.SetActive (false);
		maskLayer.SetActive (false);
		StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadVRData ());
		StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadARData ());
		StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadEventData ());
		StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadSplashData ());
		StartCoroutine (MonoSingleton<JsonDataRead>.Instance.LoadPayData ());
		nStepIndex = 0;
		downloadPercent = 0;
	}
}
