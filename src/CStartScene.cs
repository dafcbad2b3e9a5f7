/*
 * Runs the portrait start screen: a three-slot carousel of museum cards that advances on its own
 * every few seconds, a row of position dots, a vertical list of VR items, and buttons that pass
 * scene changes to CSceneManager. Awake sets orientation and resolution and reads counts from
 * JsonDataRead. Start waits a frame, builds both lists and, when coming back from the POI scene,
 * opens the map. SelectItem moves the off-screen card to the far side and moves the red dot.
 * Update drives the auto-advance, the double-Escape quit prompt and snapping of the vertical list.
 */
using System.Collections;
using System.IO.Compression;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CStartScene : MonoSingletonScene<CStartScene>
{
	public CMuseum itemPrefab;
	public CVerticalItem verticalItemPrefab;

	public UISprite redPointPrefab;
	public UISprite whitePointPrefab;

	public UIScrollView m_ScrollView;
	public UIScrollView m_VerticalView;
	public UISprite m_PointPanel;
	public UILabel m_MuseumLabel;
	public UITexture m_MsgBox;

	public UIRoot uiRoot;
	public GameObject tip;

	public GameObject menuPanel;

	/// <summary>
	/// Three reused cards. After creation the array index no longer tells left, center or right;
	/// GetLeftItemID and GetRightItemID work that out from x positions.
	/// </summary>
	CMuseum[] m_Museum;
	UISprite m_RedPoint;
	/// <summary>
	/// One white dot for every museum but the current one, which the single red dot marks.
	/// </summary>
	UISprite[] m_WhitePoint;
	float m_NextTime;
	int m_nCurMuseumID;
	[HideInInspector]
	public int MUSEUM_COUNT;
	/// <summary>
	/// Read from JsonDataRead when the component is constructed, before Awake, so vrHighItems must
	/// already be loaded by then.
	/// </summary>
	int VERTICAL_ITEM_COUNT = MonoSingleton<JsonDataRead>.Instance.vrHighItems.Length;
	int TIME_INTERVAL = 4;
	int ITEM_WIDTH = 640;

	float m_YPos;
	/// <summary>
	/// Time of the last Escape press; zero means there has been none yet.
	/// </summary>
	float m_Time;
	
	void Awake()
    {
        Screen.orientation = ScreenOrientation.Portrait;
		// Stored before SetResolution, which changes Screen.height.
		MonoSingleton<JsonDataRead>.Instance.SCREEN_HEIGHT = Screen.height;
		// Keeps the aspect ratio at a width of 640. For example, 1080x1920 gives 1920*640/1080 =
		// 1137 in integer math, so the resolution becomes 640x1137.
		Screen.SetResolution(ITEM_WIDTH, Screen.height * ITEM_WIDTH / Screen.width, false);

		MonoSingleton<CSceneManager>.Instance.m_SceneList.Clear();

        MUSEUM_COUNT = MonoSingleton<JsonDataRead>.Instance.startItems.Length;

		m_Time = 0;
		m_MsgBox.alpha = 0;
    }

	IEnumerator Start()
	{
		m_NextTime = Time.time + TIME_INTERVAL;
		m_nCurMuseumID = 0;

		// Waits until the end of the frame so the panel's final clip region can be read.
		yield return new WaitForEndOfFrame();

		m_YPos = m_ScrollView.GetComponent<UIPanel>().finalClipRegion.y;
		InitTopItems();
		InitBottomItems();

		m_MuseumLabel.text = MonoSingleton<JsonDataRead>.Instance.startItems[0].sTitle;

		// Lets at least one more frame pass before opening the map; clearing the flag means the
		// map opens only once per return.
		yield return new WaitForSeconds(0.00001f);
		if (MonoSingleton<CSceneManager>.Instance.isPOIBack) {
            OpenMap();
            MonoSingleton<CSceneManager>.Instance.isPOIBack = false;
        }
    }

	void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// A second press within 0.5 s of the first quits. Otherwise the press only shows the
			// message box at once.
			if (m_Time == 0 || m_Time + 0.5f < Time.time) {
				m_Time = Time.time;
				TweenAlpha.Begin(m_MsgBox.gameObject, 0, 1f);
			}
			else {
				Application.Quit();
			}
        }

		// The box fades out once more than 1 s has passed since the last press.
		if (m_Time + 1f < Time.time && m_MsgBox.alpha == 1) {
			TweenAlpha.Begin(m_MsgBox.gameObject, 1, 0);
		}

		if (m_Museum == null) {
			return;
		}
		// Advances only when card 0's texture has loaded; with a single museum, slots 1 and 2 are
		// never created, so SelectItem must not run.
		if (m_Museum[0].m_bLoaded && Time.time > m_NextTime) {
			if (MUSEUM_COUNT > 1) {
				SelectItem(false);
			}
		}
		// Keeps pushing the deadline forward while loading, so the 4 s count starts after the
		// load.
		if (!m_Museum[0].m_bLoaded) {
			m_NextTime = Time.time + TIME_INTERVAL;
		}

		if (!m_VerticalView.isDragging) {
			if (m_VerticalView.transform.localPosition.y < -30) {
				m_VerticalView.ResetPosition();
			}
		}
	}

	void InitTopItems()
	{
		// Every museum but one gets a white dot; the last index gets the red dot instead.
		m_WhitePoint = new UISprite[MUSEUM_COUNT - 1];
		m_Museum = new CMuseum[3];
		for (int i = 0; i < 3; i++) {
			if (MUSEUM_COUNT == 1 && i != 0) {
				continue;
			}
			m_Museum[i] = Instantiate(itemPrefab);
			m_Museum[i].transform.SetParent(m_ScrollView.transform);
			// Cards go at x -640, 0 and 640. Slot 0 on the left shows the last museum, slot 1
			// shows museum 0 in the center and slot 2 shows museum 1.
			m_Museum[i].transform.localPosition = new Vector2(ITEM_WIDTH * (i-1), m_YPos);
			if (MUSEUM_COUNT == 1) {
				m_Museum[i].transform.localPosition = new Vector2(0, m_YPos);
			}
			m_Museum[i].transform.localScale = Vector2.one;
			if (i == 0) {
				m_Museum[i].m_nID = MUSEUM_COUNT - 1;
			}
			else {
				m_Museum[i].m_nID = i-1;
			}
			StartCoroutine(m_Museum[i].SetTexture());
		}
		// Dots sit 25 apart from x 250 leftward. With 4 museums the red dot (index 3) lands at
		// 175, the leftmost spot, which SelectItem's formula gives for current ID 0.
		for (int i = 0; i < MUSEUM_COUNT; i++) {
			if (i == MUSEUM_COUNT - 1) {
				m_RedPoint = Instantiate(redPointPrefab);
				m_RedPoint.transform.SetParent(m_PointPanel.transform);
				m_RedPoint.transform.localPosition = new Vector2(250 - i * 25, 0);
				m_RedPoint.transform.localScale = Vector2.one;
			}
			else {
				m_WhitePoint[i] = Instantiate(whitePointPrefab);
				m_WhitePoint[i].transform.SetParent(m_PointPanel.transform);
				m_WhitePoint[i].transform.localPosition = new Vector2(250 - i * 25, 0);
				m_WhitePoint[i].transform.localScale = Vector2.one;
			}
		}
	}

	void InitBottomItems()
	{
		float yPos = m_VerticalView.GetComponent<UIPanel>().height / 2;
		for (int i = 0; i < VERTICAL_ITEM_COUNT; i++) {
			CVerticalItem item = Instantiate(verticalItemPrefab);
			item.transform.SetParent(m_VerticalView.transform);
			item.transform.localPosition = new Vector2(0, yPos - i * 180);
			item.transform.localScale = Vector2.one;
			item.m_nID = i;
			StartCoroutine(item.SetTexture());
		}
		m_VerticalView.ResetPosition();
	}

	public void GoVRMenuScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "VRMenu");
	}

	public void GoARMenuScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "ARMenu");
	}

	public void SelectItem(bool bRight)
	{
		// Both ends are found before any card moves, so each holds its pre-move slot.
		int nRightID = GetRightItemID();
		int nLeftID = GetLeftItemID();

		if (bRight) {
			if (m_nCurMuseumID == 0) {
				m_nCurMuseumID = MUSEUM_COUNT;
			}
			m_nCurMuseumID--;
			m_ScrollView.GetComponent<UICenterOnChild>().CenterOn(m_Museum[nLeftID].transform);
			// The right card jumps three widths left. For example, with cards at -640/0/640 the
			// right one goes to -1280 and becomes the new left card, showing the museum before the
			// new current one.
			m_Museum[nRightID].transform.localPosition = new Vector2(m_Museum[nRightID].transform.localPosition.x - ITEM_WIDTH * 3, m_YPos);
			m_Museum[nRightID].m_nID = (m_nCurMuseumID + MUSEUM_COUNT - 1) % MUSEUM_COUNT;
			StartCoroutine(m_Museum[nRightID].SetTexture());
		}
		else {
			m_nCurMuseumID++;
			if (m_nCurMuseumID == MUSEUM_COUNT) {
				m_nCurMuseumID = 0;
			}
			m_ScrollView.GetComponent<UICenterOnChild>().CenterOn(m_Museum[nRightID].transform);
			// For example, with 4 museums, going from 0 to 1 centers the card at 640 and moves the
			// card at -640 to 1280 with ID 2.
			m_Museum[nLeftID].transform.localPosition = new Vector2(m_Museum[nLeftID].transform.localPosition.x + ITEM_WIDTH * 3, m_YPos);
			m_Museum[nLeftID].m_nID = (m_nCurMuseumID + 1) % MUSEUM_COUNT;
			StartCoroutine(m_Museum[nLeftID].SetTexture());
		}

		// 275-(n-i)*25 puts index i at slot i counted from the left. Indexes before the current
		// one use white dot i, and those after it use white dot i-1, because the red dot takes the
		// current slot.
		for (int i = 0; i < MUSEUM_COUNT; i++) {
			if (i < m_nCurMuseumID) {
				m_WhitePoint[i].transform.localPosition = new Vector2(275 - (MUSEUM_COUNT - i) * 25, 0);
			}
			else if (i == m_nCurMuseumID) {
				m_RedPoint.transform.localPosition = new Vector2(275 - (MUSEUM_COUNT - i) * 25, 0);
			}
			else {
				m_WhitePoint[i-1].transform.localPosition = new Vector2(275 - (MUSEUM_COUNT - i) * 25, 0);
			}
		}
		m_NextTime = Time.time + TIME_INTERVAL;

		m_MuseumLabel.text = MonoSingleton<JsonDataRead>.Instance.startItems[m_nCurMuseumID].sTitle;
	}

	/// <summary>
	/// Returns the index of the card with the smallest x; GetRightItemID does the same with the
	/// largest.
	/// </summary>
	int GetLeftItemID()
    {
        float fLeftPos = m_Museum[0].transform.localPosition.x;
        int nLeftID = 0;
        for (int i = 1; i< 3; i++) {
            if (m_Museum[i].transform.localPosition.x < fLeftPos) {
                nLeftID = i;
                fLeftPos = m_Museum[i].transform.localPosition.x;
            }
        }
        return nLeftID;
    }

	int GetRightItemID()
    {
        float fRightPos = m_Museum[0].transform.localPosition.x;
        int nRightID = 0;
        for (int i = 1; i < 3; i++) {
            if (m_Museum[i].transform.localPosition.x > fRightPos) {
                nRightID = i;
                fRightPos = m_Museum[i].transform.localPosition.x;
            }
        }
        return nRightID;
    }

	public void OpenMap()
	{
		// Only Android does anything. A Java helper reports whether Bluetooth is on; if it is off,
		// one tip is added, unless a Tip(Clone) already exists.
		if (Application.platform == RuntimePlatform.Android) {
			var jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var obj = jo.GetStatic<AndroidJavaObject>("currentActivity");

			var jc = new AndroidJavaClass("com.lorlaren.priroro.UMessgeIntface");
			var result = jc.CallStatic<bool>("isBlueToothOpen");
			if (result) {
				jc.CallStatic("MapView", obj, string.Empty);
			}
			else if (!GameObject.Find("Tip(Clone)")) {
				NGUITools.AddChild(uiRoot.gameObject, tip);
			}
		}
		else {

		}
	}

	public void OnMenuBtnClick()
	{
		menuPanel.SetActive(!menuPanel.active);
	}

	public void Go3DModelScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "ModelShowMenu");
	}

	public void GoQRScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "QRScene");
	}

	public void GoAIScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "AIScene");
	}

	/// <summary>
	/// Stores the id on CSceneManager, then loads POIScene straight away instead of going through
	/// CSceneManager.LoadScene.
	/// </summary>
	public void GoPOIScene(string _poiId)
	{
        Debug.Log("================================goto POIScene");
        MonoSingleton<CSceneManager>.Instance.poiId = _poiId;
		Application.LoadLevel("POIScene");
	}

	public void GoRouteScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "RouteScene");
	}

	public void GoDownLoadScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "DataDownLoadScene");
	}
	public void OnClickFeedback()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "FeedbackScene");
	}
}
