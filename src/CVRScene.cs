/*
 * Shows a panorama by filling the six faces of m_Cubemap from downloaded images, and lets the user
 * look around by dragging or, in the stereo mode, with the gyroscope. Start picks one of two paths
 * from the shared JsonDataRead selection: a single 3D item through Load3DVRImage, or a strip of
 * thumbnails built by InitItems, where ResetImages highlights one and starts LoadVRImage. Both
 * loaders set m_bLoaded false and keep each request in the shared www field so Update can turn its
 * progress into a percentage, then set m_bLoaded true after Apply. In stereo mode Update eases
 * both cameras toward the gyro attitude, lets UpdateCameras switch the layout with device
 * orientation, and changes the picture when the gaze rests on a collider for over a second. The
 * Yanjing and explore buttons do nothing until m_bLoaded is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VR_AR;

public class CVRScene : MonoSingletonScene<CVRScene> {

	Gyroscope gyro;
	/// <summary>
	/// Set in Awake to (0,0,1,0), a half turn about z, and multiplied onto the gyro attitude in
	/// Update.
	/// </summary>
	Quaternion quatMult;
	/// <summary>
	/// Camera group rotation captured in Start; OnClickYanjing restores it when entering stereo
	/// mode so the gyro drive starts from the same base.
	/// </summary>
	Quaternion quatCam;

	public CVRImage VRImagePrefab;
	public GameObject cameraGroup;
	public Camera cameraLeft;
	public Camera cameraRight;
	public UISprite orientMark;
	public UISprite m_TopBar;
	public UISprite m_BottomBar;
	public UIScrollView m_ScrollView;

	public UILabel m_ImageLabel;
	public UISprite m_ImageView;
	public GameObject m_ImageExplore;
	public GameObject exploreSelect;
	public GameObject exploreUnselect;

	public GameObject m_Yanjing;
	public GameObject yanjingSelect;
	public GameObject yanjingUnselect;

	public GameObject m_WaitingBar;
	public UITexture m_Circle;
	public UILabel m_ProgressLabel;
	public UISprite m_BG;
	public UISprite m_3DLook;
	public GameObject m_Cursor;
	public GameObject m_NextSymbol;
	public UILabel m_Title;
	public GameObject m_SmallCircle;

	public GameObject m_LoadingBar;
	public UILabel m_EscapeLabel;

	public GameObject m_LeftCircle;
	public GameObject m_RightCircle;

	public Cubemap m_Cubemap;

	Vector3 m_LabelPos;

	CVRImage[] m_VRImage;

	bool m_bVRState;
	bool m_bLoaded = false;
	WWW www;
	float progress;
	/// <summary>
	/// Time.time when the gaze first hit a collider, or 0 while nothing is being looked at.
	/// </summary>
	float m_TimeHit;
	/// <summary>
	/// Index of the picture shown; Update wraps it into 0..ITEM_COUNT-1.
	/// </summary>
	int m_CurID;
	/// <summary>
	/// Number of images of the current VR entry; Start sets it to 1 on the 3D path, which turns off
	/// the Next/Before gaze navigation because that needs more than one.
	/// </summary>
	int ITEM_COUNT = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID].vrImages.Length;
	bool m_bHas3D = false;
	/// <summary>
	/// False until the first LoadVRImage finishes; afterwards ResetImages ignores calls while a
	/// load runs, and the fade lasts 1 s instead of 0.01 s.
	/// </summary>
	bool m_bStart = false;
	/// <summary>
	/// The layout UpdateCameras applied last, so each orientation's layout is applied once per
	/// change rather than every frame.
	/// </summary>
	bool m_bPortrait;

	/// <summary>
	/// Index 0 holds the background sound set in Start and index 1 the per-picture sound set by
	/// LoadVRImage, so the object needs at least two AudioSources.
	/// </summary>
	AudioSource[] m_AudioSrc;

	int downloadPercent;
	int nStepIndex = 0;
	/// <summary>
	/// Base percentage for each of the six face downloads, about 100/6 apart; nStepIndex picks the
	/// entry.
	/// </summary>
	int[] downloadStep = new int[]{0,17,33,50,67,83};

	void Awake() {

		gyro = Input.gyro;
		gyro.enabled = true;
		
		quatMult = new Quaternion (0, 0, 1, 0);

		// for loading bar
		m_WaitingBar.gameObject.SetActive (false);
		m_LoadingBar.SetActive(false);
		
		// Equals (width/height) squared, e.g. 1920x1080 gives about 3.16, used as the loading
		// bar's horizontal stretch.
		float a = (Screen.width * Screen.width) / (float)Screen.height / Screen.height;
		m_LoadingBar.transform.localScale = new Vector3 (a, 1, 1);
		m_LeftCircle.transform.localScale = new Vector2 (0.5f, 0.5f);
		m_RightCircle.transform.localScale = new Vector2 (0.5f, 0.5f);
		UIPanel panel = GetComponent<UIPanel> ();
		// Moves the waiting bar by half the difference between panel and screen height, e.g. panel
		// 1280 and screen 1920 give y = -320.
		m_WaitingBar.transform.localPosition = new Vector2 (0, (panel.height - Screen.height) / 2);
		// The two progress circles sit a quarter screen height below and above centre, one in each
		// half used by the split cameras.
		m_LeftCircle.transform.localPosition = new Vector2 (0, -Screen.height/4);
		m_RightCircle.transform.localPosition = new Vector2 (0, Screen.height/4);
		m_LeftCircle.SetActive (false);
		m_RightCircle.SetActive (false);

		m_AudioSrc = GetComponents<AudioSource> ();
	}

	void Start() {
		// Background sound is requested only for a non-empty path; the clip is taken at once and
		// Update starts it when isReadyToPlay.
		if (MonoSingleton<JsonDataRead>.Instance.vrData [MonoSingleton<JsonDataRead>.Instance.curVRID].sBGSoundFilePath != string.Empty) {
			WWW www = new WWW( MonoSingleton<JsonDataRead>.Instance.DataPath + MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID].sBGSoundFilePath);
			m_AudioSrc[0].clip = www.audioClip;
		}

		m_bPortrait = true;

		m_bStart = false;
		m_TimeHit = 0;
		m_bVRState = false;
		orientMark.gameObject.SetActive (false);
		m_NextSymbol.SetActive(false);
		m_Cursor.SetActive (false);
		
		cameraRight.enabled = false;
		cameraLeft.rect = new Rect (0, 0, 1, 1);
		cameraLeft.transform.rotation = Quaternion.identity;

		// Must run after the camera reset above, since OnClickYanjing later puts this rotation
		// back.
		quatCam = cameraGroup.transform.rotation;

		if (MonoSingleton<JsonDataRead>.Instance.b3DVR) {

			ITEM_COUNT = 1;

			StartCoroutine (Load3DVRImage ());
			m_Title.text = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID].vr3DItems[MonoSingleton<JsonDataRead>.Instance.cur3DID].sName;
			
			m_3DLook.gameObject.SetActive(false);

			m_ImageExplore.gameObject.SetActive(false);
			m_ImageView.gameObject.SetActive(false);
			m_ImageLabel.gameObject.SetActive(false);
			m_bHas3D = false;

		} 
		else {

			InitItems();
			
			m_Title.text = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID].sTitle;
		}
	}

	void Update () {

		// Each source is restarted whenever it is idle and its clip is ready, so both sounds loop.
		if (m_AudioSrc [0] != null && !m_AudioSrc [0].isPlaying && m_AudioSrc[0].clip != null && m_AudioSrc[0].clip.isReadyToPlay) {
			m_AudioSrc [0].Play ();
		}

		if (m_AudioSrc [1] != null && !m_AudioSrc [1].isPlaying && m_AudioSrc [1].clip != null && m_AudioSrc [1].clip.isReadyToPlay) {
			m_AudioSrc [1].Play ();
		}

		if( m_bVRState ) {
		
			Quaternion rawQuaternion = new Quaternion(gyro.attitude.x, gyro.attitude.y, gyro.attitude.z, gyro.attitude.w);
			Quaternion adjustedQuaternion = rawQuaternion * quatMult;	
			
			// Slerp with t = deltaTime*10 moves each camera about a sixth of the way per frame at
			// 60 fps; a frame over 0.1 s snaps straight to the target.
			cameraLeft.transform.localRotation = Quaternion.Slerp( cameraLeft.transform.localRotation, adjustedQuaternion, Time.deltaTime*10.0f );
			cameraRight.transform.localRotation = Quaternion.Slerp( cameraRight.transform.localRotation, adjustedQuaternion, Time.deltaTime*10.0f );
			
			UpdateMarks();
			
			float angle = cameraLeft.transform.eulerAngles.x;
			
			SpriteRenderer[] arrowBtns = m_NextSymbol.GetComponentsInChildren<SpriteRenderer>();

			foreach( SpriteRenderer btn in arrowBtns ) {
				
				// Alpha is 1 at 45° pitch and falls to 0 at 15° and 75°, e.g. 30° gives 1 - 15/30
				// = 0.5; outside that band it goes negative.
				float alpha = 1 - Mathf.Abs(angle - 45) / 30;
				btn.color = new Color(1, 1, 1, alpha);
			}
			
			RaycastHit hit;
			float a = 1 - Mathf.Abs(angle - 45) / 30;
			// Gaze selection works only while alpha exceeds 0.1, i.e. pitch between 18° and 72°,
			// and casts from the world origin along the left camera's forward.
			if( a > 0.1f && ITEM_COUNT > 1 && Physics.Raycast( Vector3.zero, cameraLeft.transform.forward, out hit ) ) {
				
				// The first hit starts the timer; after more than 1 s the collider's name decides.
				// Another name leaves m_CurID as is but still reloads that picture.
				if( m_TimeHit == 0 ) {
					m_TimeHit = Time.time;
				} 
				else if( Time.time - m_TimeHit > 1 ) {
					m_TimeHit = 0;
				
					if( hit.collider.name == "Next" ) {
						
						m_CurID ++;
						Debug.Log("-----------------------Next---------------");
					}
					else if( hit.collider.name == "Before" ) {
						
						m_CurID --;
						Debug.Log("------------------------Before-------------");
						
					} 

					// Wraps the index, e.g. with 3 images Next from 2 gives 3 and becomes 0,
					// Before from 0 gives -1 and becomes 2.
					if( m_CurID == ITEM_COUNT ) {
						m_CurID = 0;
					}
					if( m_CurID < 0 ) {
						m_CurID = ITEM_COUNT-1;
					}
					
					ResetImages( m_CurID );
					
					m_NextSymbol.SetActive( false );
					// Hides the arrows and mirrors their position; NextVR mirrors it again once
					// the new picture has faded in.
					m_NextSymbol.transform.localPosition *= -1;
				}
			}
			else if( m_TimeHit != 0 ) {
				m_TimeHit = 0;
			}
			
			
			// Started every frame in stereo mode; UpdateCameras returns early unless the device
			// orientation differs from m_bPortrait.
			StartCoroutine( UpdateCameras () );
		}

		m_Circle.transform.Rotate (Vector3.back, Time.deltaTime * 100);
		m_SmallCircle.transform.Rotate (-cameraLeft.transform.forward, Time.deltaTime * 100);

		// Each face gets a sixth of the bar: step 2 at progress 0.5 gives (int)(8.33 + 33) = 41.
		// nStepIndex advances on every frame the current request reports 1, and past 5 the display
		// is held at 100.
		if (www != null) {
			if (nStepIndex > 5) {
				nStepIndex = 5;
				downloadPercent = 100;
			} else {
				downloadPercent = (int)(www.progress / 6 * 100 + downloadStep [nStepIndex]);
			}
			if (www.progress == 1) {
				nStepIndex++;
			}
			m_ProgressLabel.text = downloadPercent.ToString () + " %";
			m_LeftCircle.GetComponent<ProgressBar.ProgressRadialBehaviour>().SetFillerSize(downloadPercent/100.0f);
			m_RightCircle.GetComponent<ProgressBar.ProgressRadialBehaviour>().SetFillerSize(downloadPercent/100.0f);
		}

		if (m_bLoaded) {
			m_WaitingBar.gameObject.SetActive(false);
			m_LoadingBar.SetActive(false);
			m_LeftCircle.SetActive(false);
			m_RightCircle.SetActive(false);
		}

		// After a drag ends, a strip pulled right past its start (x > 0) is snapped back.
		if (!m_ScrollView.isDragging) {
			if( m_ScrollView.transform.localPosition.x > 0 ) {
				m_ScrollView.ResetPosition();
			}
		}
	}

	void UpdateMarks()
	{
		// When the yaw gap exceeds 180°, the target is moved by 360° so SmoothDamp turns the short
		// way, e.g. camera 350° and arrows 10° give target -10°.
		float deltaY = cameraLeft.transform.eulerAngles.y - m_NextSymbol.transform.eulerAngles.y;
		Vector3 target = new Vector3(0, cameraLeft.transform.eulerAngles.y, 0);
		
		if( deltaY > 180 )
		{
			target -= new Vector3(0, 360, 0);
		}
		else if( deltaY < -180 )
		{
			target += new Vector3(0, 360, 0);
		}
		
		// A new zero velocity on every call means SmoothDamp keeps no momentum between frames.
		Vector3 temp = new Vector3();
		
		m_NextSymbol.transform.eulerAngles = Vector3.SmoothDamp( m_NextSymbol.transform.eulerAngles, target, ref temp, 0.3f);
	}

	void InitItems() {
		
		m_VRImage = new CVRImage[ITEM_COUNT];
		for (int i = 0; i < ITEM_COUNT; i++) {
		
			m_VRImage [i] = Instantiate (VRImagePrefab);

			m_VRImage[i].transform.SetParent(m_ScrollView.transform);

			// Thumbnails are 190 apart from x = -215: index 0 at -215, 1 at -25, 2 at 165.
			m_VRImage [i].transform.localPosition = new Vector2 (-215 + i * 190, -5);
			m_VRImage [i].transform.localScale = Vector2.one;

			m_VRImage[i].m_nID = i;
			
			StartCoroutine( m_VRImage[i].SetTexture() );

		}

		// A POI's sub-picture applies only when the POI page opened this panorama (the back key
		// leaves the POI page without clearing it).
		ArrayList scenes = MonoSingleton<CSceneManager>.Instance.m_SceneList;
		// subContentId must parse as an int that is a valid image index, since LoadVRImage indexes
		// vrImages with it.
		if( MonoSingleton<JsonDataRead>.Instance.poiData.subContentId != null && MonoSingleton<JsonDataRead>.Instance.poiData.subContentId != string.Empty && (string)scenes[scenes.Count - 1] == "POIScene" ) {
			ResetImages( int.Parse( MonoSingleton<JsonDataRead>.Instance.poiData.subContentId ) );
		} else {
			ResetImages( 0 );
		}
	
		m_ImageView.gameObject.SetActive (false);

		// Read by UpdateCameras to decide whether the 3D button returns in portrait.
		m_bHas3D = true;
		if( MonoSingleton<JsonDataRead>.Instance.vrData [MonoSingleton<JsonDataRead>.Instance.curVRID].vr3DItems.Length == 0 ) {
			m_3DLook.gameObject.SetActive (false);
			m_bHas3D = false;
		}

		// Shows image 0's name at first; LoadVRImage replaces it with the loaded picture's name.
		m_ImageLabel.text = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID].vrImages[0].imageName;
	}

	IEnumerator UpdateCameras() {

		// Nothing here waits; yield break only leaves early. While loading, landscape shows the
		// two circles and portrait the waiting bar.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			if (!m_bLoaded) {
				m_WaitingBar.SetActive (false);
				m_LeftCircle.SetActive (true);
				m_RightCircle.SetActive (true);
			}

			if( !m_bPortrait ) {
				yield break;
			}
			m_bPortrait = false;

			m_TopBar.gameObject.SetActive(false);
			m_BottomBar.gameObject.SetActive(false);
			m_ImageLabel.gameObject.SetActive(false);
			m_Title.gameObject.SetActive(false);
			m_EscapeLabel.gameObject.SetActive(false);
			m_ImageExplore.gameObject.SetActive(false);
			m_Yanjing.gameObject.SetActive(false);

			m_3DLook.gameObject.SetActive(false);

			exploreUnselect.SetActive(true);
			exploreSelect.SetActive(false);
			yanjingUnselect.SetActive(true);
			yanjingSelect.SetActive(false);
			
			// Undoes the 200-unit label lift made by ImageExplore before the view is hidden, so
			// the label goes back to its base place.
			if (m_ImageView.gameObject.activeSelf) {
				m_ImageLabel.transform.localPosition -= new Vector3(0, 200, 0);
			}
			m_ImageView.gameObject.SetActive(false);
		
			cameraRight.enabled = true;
			// Left camera draws the bottom half and right camera the top half.
			cameraLeft.rect = new Rect (0f, 0f, 1f, 0.5f);
			cameraRight.rect = new Rect (0f, 0.5f, 1f, 0.5f);
			
			orientMark.gameObject.SetActive(false);

			// The arrows appear only with more than one picture and once loading is done.
			if( ITEM_COUNT > 1 && m_bLoaded ) {
				m_NextSymbol.SetActive (true);
			}
			m_Cursor.SetActive (true);
		} else if (Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown) {
		
			if (!m_bLoaded) {
				m_WaitingBar.SetActive (true);
				m_LoadingBar.SetActive (false);
				m_LeftCircle.SetActive (false);
				m_RightCircle.SetActive (false);
			}
					
			// Arrows are hidden on every portrait pass, before the m_bPortrait guard.
			m_NextSymbol.SetActive (false);
			if( m_bPortrait ) {
				yield break;
			}
			m_bPortrait = true;
		
			Screen.orientation = ScreenOrientation.Portrait;
		
			m_TopBar.gameObject.SetActive(true);
			m_BottomBar.gameObject.SetActive(true);
			m_ImageLabel.gameObject.SetActive(true);
			orientMark.gameObject.SetActive(true);
			m_Title.gameObject.SetActive(true);
			m_EscapeLabel.gameObject.SetActive(true);
			m_ImageExplore.gameObject.SetActive(true);
			m_Yanjing.gameObject.SetActive(true);
		
			// The 3D button comes back only when the entry has 3D items.
			m_3DLook.gameObject.SetActive (m_bHas3D);
			
			cameraRight.enabled = false;
			cameraLeft.rect = new Rect (0f, 0f, 1f, 1f);
			
			m_Cursor.SetActive (false);
		}
	}

	public void GoBeforeScene() {
		MonoSingleton<CSceneManager>.Instance.GoPrevScene ();
	}

	void OnDrag(Vector2 delta) {
		// 0.2 degrees per dragged pixel: yaw goes to the group, pitch to the left camera only,
		// e.g. 100 px to the right turns the group -20° about y.
		cameraGroup.transform.Rotate (0, -delta.x * 0.2f, 0);
		cameraLeft.transform.Rotate (delta.y * 0.2f, 0, 0);

	}

	public void OnClickYanjing() {
		if (!m_bLoaded) {
			return;
		}
		// Leaving stereo forces portrait and returns to one full-screen camera with its rotation
		// cleared; entering restores the Start rotation and lets Update drive the cameras from the
		// gyro.
		if( m_bVRState ) {
			Screen.orientation = ScreenOrientation.Portrait;
			m_bVRState = false;
			orientMark.gameObject.SetActive(false);
			cameraRight.enabled = false;
			cameraLeft.rect = new Rect (0, 0, 1, 1);
			cameraLeft.transform.rotation = Quaternion.identity;

			yanjingSelect.SetActive(true);
			yanjingUnselect.SetActive(false);
		}
		else {
			cameraGroup.transform.rotation = quatCam;
			cameraLeft.transform.rotation = Quaternion.identity;
			m_bVRState = true;
			
			yanjingSelect.SetActive(false);
			yanjingUnselect.SetActive(true);

			orientMark.gameObject.SetActive(true);
		}
	}

	public void ImageExplore() {
		if (!m_bLoaded) {
			return;
		}
		// While the view is open the label sits 200 units higher; each toggle adds or removes that
		// shift.
		m_ImageView.gameObject.SetActive( !m_ImageView.gameObject.activeSelf );
		if (m_ImageView.gameObject.activeSelf) {
			m_ImageLabel.transform.localPosition += new Vector3(0, 200, 0);

			exploreSelect.SetActive(true);
			exploreUnselect.SetActive(false);
		} else {
			m_ImageLabel.transform.localPosition -= new Vector3(0, 200, 0);
			exploreSelect.SetActive(false);
			exploreUnselect.SetActive(true);
		}
	}

	public void ResetImages( int nID ) {

		// After the first load, calls during a running load are dropped, so only one LoadVRImage
		// runs at a time; before it they pass through.
		if( m_bStart && !m_bLoaded ) {
			return;
		}
		
		for (int i = 0; i < ITEM_COUNT; i++) {
			m_VRImage [i].m_BackImage.gameObject.SetActive (false);
			m_VRImage [i].m_Image.transform.localScale = Vector2.one;
		
			// The chosen thumbnail shows its back image and is scaled to 0.95; all others are
			// reset first.
			if( i == nID ) {
				m_VRImage [i].m_BackImage.gameObject.SetActive (true);
				m_VRImage [i].m_Image.transform.localScale = new Vector2(0.95f, 0.95f);
			}
		}


		m_CurID = nID;
		StartCoroutine(LoadVRImage ( nID ) );
	}
	
	public void GoVR3DMenu() {
	
		MonoSingleton<CSceneManager>.Instance.LoadScene("VRScene", "VR3DMenu");
	}

	/// <summary>
	/// Fills the six cubemap faces one after another; each face texture must match the cubemap's
	/// face size for SetPixels. A face that fails to download keeps its last picture.
	/// </summary>
	public IEnumerator LoadVRImage( int nID ) {

		// Faces are read in order front +Z, back -Z, left +X, right -X, down +Y, up -Y.
		VR_INFO vrInfo = MonoSingleton<JsonDataRead>.Instance.vrData [MonoSingleton<JsonDataRead>.Instance.curVRID];

		m_bLoaded = false;
		nStepIndex = 0;

			// In stereo mode UpdateCameras shows the two progress circles instead of the waiting
			// bar, because m_bLoaded is now false.
			if( !m_bVRState ) {
				m_WaitingBar.gameObject.SetActive( true );
			}
			else {
				StartCoroutine ( UpdateCameras() );
			}

		// Stored in the shared field so Update can show this request's progress.
		www = CachedTextureDownloader.GetCachedWWW( MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[nID].frontImagePath );

		
		yield return www;

		
		Texture2D texture = www.texture;
		Color[] cubemapColors = texture.GetPixels();
		// The texture is read before the error check; on error the face is not written.
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.PositiveZ);

		www = CachedTextureDownloader.GetCachedWWW( MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[nID].backImagePath );
	
		yield return www;

		
		texture = www.texture;
		cubemapColors = texture.GetPixels();
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.NegativeZ);

		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[nID].leftImagePath );

		yield return www;

		
		texture = www.texture;
		cubemapColors = texture.GetPixels();
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.PositiveX);
		
		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[nID].rightImagePath );
		
		yield return www;

		
		texture = www.texture;
		cubemapColors = texture.GetPixels();
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.NegativeX);

		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[nID].downImagePath );

		yield return www;

	
		texture = www.texture;
		cubemapColors = texture.GetPixels ();
		if (www.error == null) m_Cubemap.SetPixels (cubemapColors, CubemapFace.PositiveY);

		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[nID].upImagePath );

		yield return www;

	
		texture = www.texture;
		cubemapColors = texture.GetPixels ();
		if (www.error == null) m_Cubemap.SetPixels (cubemapColors, CubemapFace.NegativeY);

		// All six faces are uploaded together, so the panorama changes only after the last face.
		m_Cubemap.Apply();



		// FadeOut runs when the fade-out ends, then fades back in over 1.5 s and calls NextVR.
		if ( m_bStart ) {
			CameraFade.Instance.FadeOut(1, FadeOut);
		}
		else {
			CameraFade.Instance.FadeOut(0.01f, FadeOut);
		}
		// Lets the buttons and ResetImages respond again; m_bStart makes later loads drop
		// overlapping ResetImages calls.
		m_bLoaded = true;
		m_bStart = true;

		m_ImageLabel.text = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID].vrImages[nID].imageName;

		// Clears the previous picture's sound so Update does not replay it; a new clip is set only
		// for a non-empty path and played when ready.
		m_AudioSrc [1].clip = null;
		if (vrInfo.vrImages[nID].soundPath != string.Empty) {
			WWW soundWww = new WWW (MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[nID].soundPath);
			m_AudioSrc [1].clip = soundWww.audioClip;
		}
	}

	/// <summary>
	/// Faces are read in order front +Z, back -Z, right +X, left -X, up +Y, down -Y. Unlike
	/// LoadVRImage it hides m_BG itself and starts no fade.
	/// </summary>
	public IEnumerator Load3DVRImage() {
		
		VR3D_INFO vr3DInfo = MonoSingleton<JsonDataRead>.Instance.vrData [MonoSingleton<JsonDataRead>.Instance.curVRID].vr3DItems[MonoSingleton<JsonDataRead>.Instance.cur3DID];
		
		m_bLoaded = false;
		nStepIndex = 0;
		m_WaitingBar.gameObject.SetActive (true);
		
		// The first face uses a plain WWW request; the other five go through
		// CachedTextureDownloader.
		www = new WWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.frontImagePath );
		
		yield return www;
		
		
		
		Texture2D texture = www.texture;
		Color[] cubemapColors = texture.GetPixels();
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.PositiveZ);

		
		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.backImagePath );
		
		yield return www;

		
		texture = www.texture;
		cubemapColors = texture.GetPixels();
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.NegativeZ);

		
		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.rightImagePath );

		yield return www;

		
		texture = www.texture;
		cubemapColors = texture.GetPixels();
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.PositiveX);

	
		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.leftImagePath );
		
		yield return www;

		
		texture = www.texture;
		cubemapColors = texture.GetPixels();
		if (www.error == null) m_Cubemap.SetPixels(cubemapColors, CubemapFace.NegativeX);

		
		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.upImagePath );
		
		yield return www;
		

		texture = www.texture;
		cubemapColors = texture.GetPixels ();
		if (www.error == null) m_Cubemap.SetPixels (cubemapColors, CubemapFace.PositiveY);

		
		www = CachedTextureDownloader.GetCachedWWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.downImagePath );
		
		yield return www;

		
		texture = www.texture;
		cubemapColors = texture.GetPixels ();
		if (www.error == null) m_Cubemap.SetPixels (cubemapColors, CubemapFace.NegativeY);
		
		m_Cubemap.Apply();
		
		m_bLoaded = true;
		m_BG.gameObject.SetActive (false);
	}

	void FadeOut() {

		// Callback for the fade-out; it also hides m_BG, which covers the scene until the first
		// picture is ready.
		CameraFade.Instance.FadeIn(1.5f, NextVR);
		m_BG.gameObject.SetActive (false);
	}

	void NextVR() {
		// In stereo mode shows the arrows and mirrors their position, as Update does on a picture
		// change, so the two flips cancel out.
		if (m_bVRState) {
			m_NextSymbol.SetActive (true);
			m_NextSymbol.transform.localPosition *= -1;
		}
	}
}
