/*
 * Shows one image of the current event. The SetTexture coroutine downloads it through the cached
 * downloader, fits the widgets to its aspect ratio and makes the event scene re-lay out its items.
 * Update spins the circle and hides the waiting bar once loaded.
 */
using System.Collections;
using UnityEngine;
using VR_AR;
using VI;

public class CEventDataItem : MonoBehaviour
{
    public GameObject m_WaitingBar;
    public UITexture m_Circle;
    public UITexture m_Texture;
    public UITexture m_BackTex;
    public int m_nID;
    private bool m_bLoaded;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        m_Circle.transform.RotateAround(Vector3.back, Time.deltaTime * 2);
        if (m_bLoaded == true)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }

    public IEnumerator SetTexture()
    {
        EVENT_INFO eventInfo = MonoSingleton<JsonDataRead>.Instance.eventData[MonoSingleton<JsonDataRead>.Instance.curEventID];
        UILabel itemLabel = GetComponentInChildren<UILabel>();
        WWW www = CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.DataPath + eventInfo.eventImages[m_nID].sImageFilePath);
        
        yield return www;

        // For example, a 600x900 image in a 300-wide texture gives 900*300/600 = 450, the back
        // texture 460 and the label at y = -470.
        m_Texture.height = www.texture.height * m_Texture.width / www.texture.width;
        m_BackTex.height = m_Texture.height + 10;
        itemLabel.transform.localPosition = new Vector2(0, -m_Texture.height - 20);
       
        m_Texture.mainTexture = www.texture;
        MonoSingletonScene<CEventScene>.Instance.ResetItems();

        m_bLoaded = true;
    }
}
