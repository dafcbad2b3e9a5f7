using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the chosen 3D model from an asset bundle, with a progress bar and two-finger zoom.
/// </summary>
public class CVR3DLook : MonoSingletonScene<CVR3DLook>
{
	public WWW m_WWW;
	public Transform m_3DItem;
	public Camera m_Camera;
	public GameObject m_WaitingBar;
	public UITexture m_Circle;
	public UILabel m_ProgressLabel;
	public UILabel m_Title;

	bool m_bLoaded;
	public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

	public GameObject m_Obj;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(Init3DItem());

		UIPanel panel = m_WaitingBar.GetComponentInParent<UIPanel>();
		// Moves the waiting bar by half the difference between the panel and screen heights.
		m_WaitingBar.transform.localPosition = new Vector2(0, (panel.height - Screen.height) / 2);
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_Circle.transform.Rotate(Vector3.back, Time.deltaTime * 100);
		if (m_WWW != null) {
			// Progress from 0 to 1, shown as a whole percentage, e.g. 0.456 becomes "45 %".
			m_ProgressLabel.text = ((int)(m_WWW.progress * 100)).ToString() + " %";
		}

		if (m_bLoaded) {
			m_WaitingBar.gameObject.SetActive(false);
		}

		#region Zoom Processing
		// A positive diff means the fingers moved closer, which widens the view, so the model
		// looks smaller.
		if (Input.touchCount == 2) {
			// Store both touches.
			Touch touchZero = Input.GetTouch (0);
			Touch touchOne = Input.GetTouch (1);
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			if (m_Camera.orthographic) {
				// ... change the orthographic size based on the change in distance between the touches.
				m_Camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				
				// Make sure the orthographic size never drops below zero.
				m_Camera.orthographicSize = Mathf.Max(m_Camera.orthographicSize, 0.1f);
			}
			else {
				// Otherwise change the field of view based on the change in distance between the touches.
				m_Camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
				
				// Clamp the field of view to make sure it's between 20 and 100.
				m_Camera.fieldOfView = Mathf.Clamp (m_Camera.fieldOfView, 20f, 100f);
			}
		}
		#endregion
	}

	IEnumerator Init3DItem()
	{
		VR_AR.VR_INFO vrInfo = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID];
		VR_AR.VR3D_INFO vr3DInfo = vrInfo.vr3DItems[MonoSingleton<JsonDataRead>.Instance.cur3DID];
		m_Title.text = vr3DInfo.sName;
        // Cache version 1, so a bundle at the same path is reused from the cache rather than
        // fetched again.
        m_WWW = WWW.LoadFromCacheOrDownload(MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.sAssetBundlePath, 1);
		yield return m_WWW;
		
		if (m_WWW.assetBundle != null) {
			GameObject fbx = m_WWW.assetBundle.mainAsset as GameObject;
			yield return fbx;
			
			m_Obj = Instantiate(fbx);
			yield return m_Obj;

			m_Obj.transform.SetParent(m_3DItem);
			m_Obj.transform.localPosition = new Vector3(0, 0, 0);
			m_Obj.transform.localScale = Vector3.one * 2;
		}

		// Set even when no bundle loaded: the page then stays without a model.
		m_bLoaded = true;
	}

	public void GoVR3DScene()
	{
		if (m_WWW != null && m_WWW.isDone && m_WWW.assetBundle != null) {
			// Unload(false) frees the bundle but keeps any objects already instantiated from it.
			m_WWW.assetBundle.Unload(false);
		}
		MonoSingleton<CSceneManager>.Instance.GoPrevScene();
	}
}
