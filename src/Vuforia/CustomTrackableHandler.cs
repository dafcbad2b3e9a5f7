/*
 * Reacts to tracking changes of the TrackableBehaviour on the same object, which Start registers
 * with. A found target records the cloud metadata and trackable name and starts the downLoader
 * coroutine; a lost target sends the downLoader one of two messages, chosen by the metadata
 * recorded at the last found event.
 */
using UnityEngine;

namespace Vuforia {
	public class CustomTrackableHandler : MonoBehaviour, ITrackableEventHandler {
		private TrackableBehaviour mTrackableBehaviour;

		public GameObject mCloudRecognition;

		//-------add plane after scaning imageTarget here
		public GameObject mPlane;

		[HideInInspector]
		public bool isTrackingFound;
	
		[HideInInspector]
		public string m_targetType = string.Empty;
	
		[HideInInspector]
		public string m_targetName = string.Empty;



		// Use this for initialization
		void Start () {
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
	
			if (mTrackableBehaviour) {
				mTrackableBehaviour.RegisterTrackableEventHandler (this);
			}

			//平面隐藏
			mPlane.SetActive (false);
		}

		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus) {
			// Only these three statuses count as found; any other status, such as not found, takes
			// the lost path.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.TRACKED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
				OnTrackingFound ();
			} else {
				OnTrackingLost ();
			}
		}


	
		private void OnTrackingFound() {
			isTrackingFound = true;
			m_targetType = mCloudRecognition.GetComponent<CustomCloudRecoEventHandler>().m_targetMeta;
			m_targetName = mTrackableBehaviour.TrackableName;
		
			// A downLoader must be on this object here, unlike the lost path, which checks for it.
			downLoader mDownLoader = GetComponent<downLoader>();
			StartCoroutine(mDownLoader.startDownLoader());
		
			Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " found");
		}

		private void OnTrackingLost() {
			isTrackingFound = false;
	
			downLoader mDownLoader = GetComponent<downLoader>();

			if (m_targetType == "AssetBundle") {
				if (mDownLoader != null && mDownLoader.isActiveAndEnabled)
					mDownLoader.SendMessage("MoveModelToCamera");
			}
			else
			{
				if (mDownLoader != null && mDownLoader.isActiveAndEnabled)
					mDownLoader.SendMessage("RefreshDownLoader");
			}
	
			Debug.Log ("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		}
	}
}
