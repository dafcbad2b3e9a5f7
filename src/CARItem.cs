/*
 * A clickable menu tile for one AR entry. SetTexture, run as a coroutine, fills the label and
 * downloads the menu image. Update spins the waiting bar until a texture is assigned, then hides
 * it. A click records the entry as current and opens the buy scene.
 */
using System.Collections;
using UnityEngine;
using VR_AR;
using VI;

public class CARItem : MonoBehaviour
{
    public int m_nID;
    public UILabel m_ItemLabel;
    public UITexture m_WaitingBar;
    public UITexture m_Texture;
    private bool m_bLoaded;
    private WWW www;

    // Use this for initialization
    void Start()
    {
        m_bLoaded = false;
    }

    // Update is called once per frame
    void Update()
    {
        m_WaitingBar.transform.RotateAround(Vector3.back, Time.deltaTime * 2);
        if (m_Texture.mainTexture != null && m_WaitingBar.gameObject.activeSelf == true)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        // CARBuyItem reads curARID, so it must be set before the buy scene loads.
        MonoSingleton<JsonDataRead>.Instance.curARID = m_nID;
        MonoSingleton<CSceneManager>.Instance.LoadScene("ARLibrary", "ARBuyScene");
    }

    public IEnumerator SetTexture()
    {        
        m_ItemLabel.text = MonoSingleton<JsonDataRead>.Instance.arData[m_nID].sName;

        www = CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.DataPath + MonoSingleton<JsonDataRead>.Instance.arData[m_nID].sMenuImageFilepath);
        yield return www;
        m_Texture.mainTexture = www.texture;

        m_bLoaded = true;
    }
}
