/*
 * Receives Vuforia cloud recognition callbacks once Start registers it with the CloudRecoBehaviour
 * on the same object. OnInitialized caches the object tracker that OnStateChanged and
 * OnNewSearchResult use, so those need initialization to have run first. Each search result with
 * metadata stores that string in m_targetMeta, clears enabled trackables and enables the result
 * from the Inspector-assigned template. Init and update errors go to the Unity log.
 */
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class CustomCloudRecoEventHandler : MonoBehaviour, ICloudRecoEventHandler {
	
	/// <summary>
	/// Set in OnInitialized and null before it, so scanning and search-result callbacks arriving
	/// earlier would fail.
	/// </summary>
	private ObjectTracker mObjectTracker;
	
	/// <summary>
	/// Template GameObject captured in Start and passed to every EnableTracking call.
	/// </summary>
	private GameObject mParentOfImageTargetTemplate;

	public ImageTargetBehaviour m_ImageTargetTemplate;

	[HideInInspector]
	public string m_targetMeta;
	
	//CloudRecognition Test
	private GameObject obj;

	static Dictionary<string, int> db;

	static Dictionary<string, int> dd;

	static Dictionary<string, int> df;

	public void OnInitialized() {
		mObjectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		Debug.Log("Cloud Reco initialized");
	}
	
	/// <summary>
	/// Only a missing network connection reloads the about scene; every case, INIT_DEFAULT
	/// included, ends with the generic init-error log.
	/// </summary>
	public void OnInitError(TargetFinder.InitState initError) {
		switch (initError) {
		case TargetFinder.InitState.INIT_DEFAULT:
			break;

		case TargetFinder.InitState.INIT_ERROR_NO_NETWORK_CONNECTION:
			Debug.LogError("Network UnavailablePlease check your internet connection and try again.");
			RestartApplication();
			break;

		case TargetFinder.InitState.INIT_ERROR_SERVICE_NOT_AVAILABLE:
			Debug.LogError("Service UnavailableFailed to initialize app because the service is not available.");
			break;
		}

		Debug.Log("Cloud Reco init error " + initError.ToString());
	}

	/// <summary>
	/// Bad frame quality and any state not listed are ignored without logging.
	/// </summary>
	public void OnUpdateError(TargetFinder.UpdateState updateError) {
		switch (updateError) {
		case TargetFinder.UpdateState.UPDATE_ERROR_AUTHORIZATION_FAILED:
			Debug.LogError("Authorization ErrorThe cloud recognition service access keys are incorrect or have expired.");
			break;

		case TargetFinder.UpdateState.UPDATE_ERROR_PROJECT_SUSPENDED:
			Debug.LogError("Authorization ErrorThe cloud recognition service has been suspended.");
			break;

		case TargetFinder.UpdateState.UPDATE_ERROR_NO_NETWORK_CONNECTION:
			Debug.LogError("Network UnavailablePlease check your internet connection and try again.");
			break;

		case TargetFinder.UpdateState.UPDATE_ERROR_SERVICE_NOT_AVAILABLE:
			Debug.LogError("Service UnavailableThe service is unavailable, please try again later.");
			break;

		case TargetFinder.UpdateState.UPDATE_ERROR_BAD_FRAME_QUALITY:
			break;
		case TargetFinder.UpdateState.UPDATE_ERROR_UPDATE_SDK:
			Debug.LogError("Unsupported VersionThe application is using an unsupported version of Vuforia.");
			break;
		case TargetFinder.UpdateState.UPDATE_ERROR_TIMESTAMP_OUT_OF_RANGE:
			Debug.LogError("Clock Sync ErrorPlease update the date and time and try again.");
			break;
		case TargetFinder.UpdateState.UPDATE_ERROR_REQUEST_TIMEOUT:
			Debug.LogError("Request TimeoutThe network request has timed out, please check your internet connection and try again.");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// When scanning resumes, trackables enabled by earlier results are cleared, so the last found
	/// target stops being tracked.
	/// </summary>
	public void OnStateChanged(bool scanning) {
		if (scanning) {
			mObjectTracker.TargetFinder.ClearTrackables(false);

			switch (m_targetMeta)
			{
			case "AssetBundle": 
				
				break;

			case "Image": 
				
				
				break;

			case "Video": 
				
				
				break;

			default: 
				
				break;

			}
		}
	}

	public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult) {
		m_targetMeta = targetSearchResult.MetaData;

		// A result without metadata returns before the clear, so the currently tracked target
		// stays active.
		if(m_targetMeta == null ) {
			Debug.Log("This target don`t have the Meta data.");
			return;
		}
			
		mObjectTracker.TargetFinder.ClearTrackables(false);

		// Every branch makes the same EnableTracking call, so the metadata value changes only what
		// m_targetMeta holds.
		switch (m_targetMeta)
		{
			case "AssetBundle": 
				ImageTargetBehaviour CloudTarget_AB = mObjectTracker.TargetFinder.EnableTracking(targetSearchResult, mParentOfImageTargetTemplate) as ImageTargetBehaviour;
				break;

			case "Image": 
				ImageTargetBehaviour CloudTarget_IM = mObjectTracker.TargetFinder.EnableTracking(targetSearchResult, mParentOfImageTargetTemplate) as ImageTargetBehaviour;
				break;

			case "Video": 
				ImageTargetBehaviour CloudTarget_Video = mObjectTracker.TargetFinder.EnableTracking(targetSearchResult, mParentOfImageTargetTemplate) as ImageTargetBehaviour;
				break;

			default: 
				ImageTargetBehaviour CloudTarget_Default = mObjectTracker.TargetFinder.EnableTracking(targetSearchResult, mParentOfImageTargetTemplate) as ImageTargetBehaviour;
				break;

		}
	}
	
	//Test in CloudReco Scene 
	private void TestCustomizeImageTarget(ImageTargetBehaviour testImageTarget, string targetName) {
		if (obj != null)
		{
			Destroy(obj);
		}
		// The previous model was destroyed above so only one exists; two names load their own
		// Resources prefab and any other name falls back to Stag/STAG.
		switch (targetName)
		{
		case "xiaoxiong": 
			obj = Instantiate(Resources.Load("Bear/BEAR", typeof(GameObject))) as GameObject;
			break;

		case "xiaozhu": 
			obj = Instantiate(Resources.Load("Pig/PIG", typeof(GameObject))) as GameObject;
			break;

		default: 
			obj = Instantiate(Resources.Load("Stag/STAG", typeof(GameObject))) as GameObject;
			break;

		}
		
		
		
		// Parenting makes the model follow the target; scale 0.2 and zero local position centre it
		// there.
		obj.transform.SetParent(testImageTarget.transform);
		obj.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		obj.transform.localPosition = new Vector3(0f, 0f, 0f);
		
	}


	//register event on start of this monobehaviour
	private void Start() {
		// m_ImageTargetTemplate must be assigned in the Inspector, since it is read here before
		// any result arrives.
		mParentOfImageTargetTemplate = m_ImageTargetTemplate.gameObject;

		// get reference to CloudRecoBehaviour
		CloudRecoBehaviour cloudRecoBehaviour = GetComponent<CloudRecoBehaviour>();

		// register this event handler at the cloud reco behaviour
		if (cloudRecoBehaviour) {
			// Without a CloudRecoBehaviour on this object registration is skipped and none of the
			// callbacks run.
			cloudRecoBehaviour.RegisterEventHandler(this);
		}
	}

	void OnGUI(){
	}

	// Called From OnInitError. load the about scene
	void RestartApplication(){
		Application.LoadLevel("Vuforia-1-About");
	}

}
