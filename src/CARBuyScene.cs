/*
 * Builds a scrolling list with one item per image in the current AR service's JSON entry, and
 * offers links back and to the service's website. arID is read from the JSON data singleton when
 * the object is created; Awake uses it for the item count and title, and Start waits until the end
 * of the first frame before laying the items out. ResetItems re-stacks the items using each
 * texture's actual height.
 */
using UnityEngine;
using System.Collections;
using VR_AR;

public class CARBuyScene :MonoSingletonScene<CARBuyScene> 
{
    #region 数据定义

    public CARBuyItem ARBuyItemPrefab;
    public UIScrollView m_ScrollView;
    public UILabel m_Title;
    public GameObject m_Blank;
    public GameObject m_BlankTop;
    public CARBuyItem[] m_Items;
    private int ITEM_COUNT;

	int arID = MonoSingleton<JsonDataRead>.Instance.curARID;	// 当前AR服务id

    #endregion

    void Awake()
    {
        ITEM_COUNT = MonoSingleton<JsonDataRead>.Instance.arData[arID].arImages.Length;
        m_Title.text = MonoSingleton<JsonDataRead>.Instance.arData[arID].sName;
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        InitItems();
    }

    void Update()
    {
        if (!m_ScrollView.isDragging)
        {
            if (m_ScrollView.transform.localPosition.y < 0)
            {
                m_ScrollView.ResetPosition();
            }
        }
    }

    private void InitItems()
    {
        UIPanel uip = m_ScrollView.GetComponent<UIPanel>();
        // The first item starts 40 units below the top edge of the panel's clip region, and the
        // top blank sits 40 above it.
        float height = uip.height / 2 + uip.finalClipRegion.y - 40;
        m_BlankTop.transform.localPosition = new Vector2(0, height + 40);
        m_Items = new CARBuyItem[ITEM_COUNT];

        for (int i = 0; i < ITEM_COUNT; i++)
        {
            m_Items[i] = Instantiate(ARBuyItemPrefab);
            m_Items[i].transform.SetParent(m_ScrollView.transform);
            m_Items[i].transform.localPosition = new Vector2(0, height);
            m_Items[i].transform.localScale = Vector2.one;
            UILabel label = m_Items[i].GetComponentInChildren<UILabel>();
			label.text = MonoSingleton<JsonDataRead>.Instance.arData[arID].arImages[i].sDescription;
            m_Items[i].m_nID = i;
            // Before textures load, each item is assumed 420 tall plus its label and a 50 gap; a
            // 60-high label moves the next item down by 530.
            height -= (label.localSize.y + 50 + 420);
            StartCoroutine(m_Items[i].SetTexture());
        }
    }

    public void ResetItems()
    { 
        float height = m_Items[0].transform.localPosition.y;
        m_BlankTop.transform.localPosition = new Vector2(0, height + 40);

        for (int i = 0; i < ITEM_COUNT; i++)
        {
            // Stops at the first destroyed or missing item.
            if (m_Items[i] == null) break;
            m_Items[i].transform.localPosition = new Vector2(0, height);
            UILabel label = m_Items[i].GetComponentInChildren<UILabel>();
            height -= (label.localSize.y + m_Items[i].m_Texture.height + 50);
        }
        m_Blank.transform.localPosition = new Vector2(0, height + 50);
        m_ScrollView.Press(false);
    }

    public void GoARLibrary()
    {
        MonoSingleton<CSceneManager>.Instance.GoPrevScene();
    }

    public void GoSite()
    {
		string url = MonoSingleton<JsonDataRead>.Instance.arData[arID].sUrl;
        if (!url.StartsWith("http://") && !url.StartsWith("https://"))
        {
            url = "http://" + url;
        }
        Application.OpenURL(url);
    }
}
