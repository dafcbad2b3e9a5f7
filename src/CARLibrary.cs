using UnityEngine;
using System.Collections;


public class CARLibrary : MonoSingletonScene<CARLibrary> {
	public CARItem itemPrefab;
	public UIScrollView m_ScrollView;

	/// <summary>
	/// Field initializers run when the component is constructed, so this count is taken before
	/// Awake or Start.
	/// </summary>
	private int ITEM_COUNT = JsonDataRead.Instance.arData.Length;
	private CARItem[] m_Items;

	[HideInInspector]
	public int DOWNLOAD_COUNT;

	[HideInInspector]
	public int curDownloadCount;

	void Awake ()
	{
		curDownloadCount = 0;
		DOWNLOAD_COUNT = 3;
	}
	
	// Use this for initialization
	IEnumerator Start () {
		Screen.orientation = ScreenOrientation.Portrait;
		yield return new WaitForEndOfFrame();

		InitItems();
	}
	
	// Update is called once per frame
	void Update () {
		if (!m_ScrollView.isDragging) {
			if (m_ScrollView.transform.localPosition.y < -40)
				m_ScrollView.ResetPosition();
		}

		// Start yields a frame before InitItems, so m_Items is still unset in the first Update
		// calls; curDownloadCount is 0 then, so this block is skipped.
		if (curDownloadCount > 0 && curDownloadCount < ITEM_COUNT) {
			bool isDownload = true;
			// Checks only the latest batch, e.g. curDownloadCount 6 with DOWNLOAD_COUNT 3 checks
			// items 3 to 5.
			for (int i = curDownloadCount - DOWNLOAD_COUNT; i < curDownloadCount; i++) {
				if (m_Items[i].m_Texture.mainTexture == null)
				{
					isDownload = false;
					break;
				}
			}
			if (isDownload)
				DownloadImages();
		}
	}

	void InitItems ()
	{
		m_Items = new CARItem[ITEM_COUNT];

		for (int i = 0; i < ITEM_COUNT; i++) {
			m_Items[i] = Instantiate(itemPrefab);
			m_Items[i].transform.SetParent(m_ScrollView.transform);

			// Columns sit at x -200, 0 and 200, and rows are 180 apart, starting 90 below the top
			// of the clip region; e.g. item 4 goes to column 1 (x 0), row 1.
			float posX = i % 3 * 200 - 200; 
			UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
			float posY = panel.height / 2 + panel.finalClipRegion.y - 90 - i / 3 * 180;
			m_Items[i].transform.localPosition = new Vector2(posX, posY);
			m_Items[i].transform.localScale = Vector2.one;
			m_Items[i].m_nID = i;
			if (i < DOWNLOAD_COUNT) 
				StartCoroutine(m_Items[i].SetTexture());
		}

		if (ITEM_COUNT < DOWNLOAD_COUNT)
			curDownloadCount = ITEM_COUNT;
		else
			curDownloadCount = DOWNLOAD_COUNT;
	}

	public void DownloadImages()
	{
		// Clamps the last batch, e.g. 7 items with 6 started gives endIndex 7, one download.
		int endIndex = curDownloadCount + DOWNLOAD_COUNT;
		if (endIndex > ITEM_COUNT)
			endIndex = ITEM_COUNT;
		
		for (int i = curDownloadCount; i < endIndex; i++)
		{
			StartCoroutine(m_Items[i].SetTexture());
		}

		curDownloadCount = endIndex;
	}

	public void GoARMenu ()
	{
		CSceneManager.Instance.GoPrevScene();
	}

	public void GoSite ()
	{
		string URL = JsonDataRead.Instance.arUrl;
		if (!URL.StartsWith("http://") && !URL.StartsWith("https://"))
			URL = "http://" + URL;
		
		Application.OpenURL(URL);
	}

}
