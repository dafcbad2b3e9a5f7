/*
 * Shows one event's images as a vertical list. The event index is read once at construction, Awake
 * reads the item count and the title, and Start waits a frame before InitItems stacks the items
 * and starts their texture loads. ResetItems re-stacks them using each texture's height and moves
 * m_Blank below the last item.
 */
using UnityEngine;
using System.Collections;

public class CEventScene : MonoSingletonScene<CEventScene> {
	public CEventDataItem eventItemPrefab;
	public UIScrollView m_ScrollView;
	public UILabel m_Title;
	public GameObject m_Blank;
	public GameObject m_BlankTop;

	private int eventID = JsonDataRead.Instance.curEventID;
	private int ITEM_COUNT;
	
	public CEventDataItem[] m_Items;

	void Awake ()
	{
		ITEM_COUNT = JsonDataRead.Instance.eventData[eventID].eventImages.Length;
		m_Title.text = JsonDataRead.Instance.eventData[eventID].sTitle;
	}
	
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForEndOfFrame();

		InitItems();
	}
	
	// Update is called once per frame
	void Update () {
		if (!m_ScrollView.isDragging) {
			if (m_ScrollView.transform.localPosition.y < 0)
				m_ScrollView.ResetPosition();
		}
	}

	void InitItems ()
	{
		UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
		// The first item starts 40 below the top edge of the clip region, and m_BlankTop sits on
		// that edge.
		float posY = panel.height / 2 + panel.finalClipRegion.y - 40;
		m_BlankTop.transform.localPosition = new Vector2(0, posY + 40);

		m_Items = new CEventDataItem[ITEM_COUNT];
		for (int i = 0; i < ITEM_COUNT; i++) {
			m_Items[i] = Instantiate(eventItemPrefab);
			m_Items[i].transform.SetParent(m_ScrollView.transform);
			m_Items[i].transform.localPosition = new Vector2(0, posY);
			m_Items[i].transform.localScale = Vector2.one;	
			UILabel label = m_Items[i].GetComponentInChildren<UILabel>();
			label.text = JsonDataRead.Instance.eventData[eventID].eventImages[i].sDescription;
			m_Items[i].m_nID = i;

			// Before any texture is known, each item takes its label height plus a fixed 470, e.g.
			// a 60-tall label moves the next item 530 down.
			posY -=  label.localSize.y + 470;
			StartCoroutine(m_Items[i].SetTexture());
		}
	}

	public void ResetItems()
	{
		UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
		float posY = panel.height / 2 + panel.finalClipRegion.y - 40;
		m_BlankTop.transform.localPosition = new Vector2(0, posY + 40);

		for (int i = 0; i < ITEM_COUNT; i++) {
			// Stops at the first empty slot, so the remaining items keep their positions.
			if (m_Items[i] == null)
				break;

			m_Items[i].transform.localPosition = new Vector2(0, posY);	
			UILabel label = m_Items[i].GetComponentInChildren<UILabel>();
			// Spacing uses the real texture height, e.g. label 60 plus texture 400 plus 50 gives
			// 510.
			posY -=  label.localSize.y + m_Items[i].m_Texture.height + 50;
		}

		// Places m_Blank 50 above the running y, that is, straight after the last item's gap.
		m_Blank.transform.localPosition = new Vector2(0, posY + 50);
	}

	public void GoPrevScene()
	{
		CSceneManager.Instance.GoPrevScene();
	}
}
