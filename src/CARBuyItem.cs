/*
 * Shows one image of the currently selected AR entry. The SetTexture coroutine downloads it
 * through the cached downloader, fits the widgets to its aspect ratio and has the scene re-lay out
 * its items. Update spins the loading circle and hides the waiting bar once loaded.
 */
using System.Collections;
using UnityEngine;
using VR_AR;
using VI;

public class CARBuyItem : MonoBehaviour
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
        AR_INFO arInfo = MonoSingleton<JsonDataRead>.Instance.arData[MonoSingleton<JsonDataRead>.Instance.curARID];
        UILabel itemLabel = GetComponentInChildren<UILabel>();
        WWW www = CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.DataPath + arInfo.arImages[m_nID].sImageFilePath);
        
        yield return www;

        // Width stays fixed, so a 400x300 image in a 200-wide texture gets height 300*200/400 =
        // 150, using integer arithmetic.
        m_Texture.height = www.texture.height * m_Texture.width / www.texture.width;
        m_BackTex.height = m_Texture.height + 10;
        itemLabel.transform.localPosition = new Vector2(0, -m_Texture.height - 20);
       
        m_Texture.mainTexture = www.texture;
        MonoSingletonScene<CARBuyScene>.Instance.ResetItems();

        m_bLoaded = true;
    }
}
