/*
 * A list entry for vrHighItems[m_nID] that shows its title, description and image, with a spinning
 * waiting icon until the image appears. A click records the entry as the current high VR item and
 * loads the info scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using VR_AR;

public class CVerticalItem : MonoBehaviour
{
    public UITexture m_Image;

    public UILabel m_ItemTitle;
    public UILabel m_ItemContent;

    public int m_nID;

    public UITexture m_WaitingBar;
    private WWW www = null;
    private bool m_bLoaded;

    void Start()
    {
        m_bLoaded = false;
    }

    void Update()
    {
        if(www != null)
        {
            // The icon spins only once SetTexture has created a download.
            m_WaitingBar.transform.RotateAround(Vector3.back, Time.deltaTime * 2);
        }

        // The bar is hidden as soon as any texture is assigned; the activeSelf check stops
        // repeated SetActive calls.
        if(m_Image.mainTexture != null && m_WaitingBar.gameObject.activeSelf == true)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }


    void OnClick()
    {
        // Stored before the scene load so that the info scene can pick up the chosen entry.
        MonoSingleton<JsonDataRead>.Instance.curHighVRID = m_nID;

        MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "InfoScene");
    }

    public IEnumerator SetTexture()
    {
        // The text is filled in before the download starts, so labels appear while the image is
        // still loading.
        VR_INFO vrInfo = MonoSingleton<JsonDataRead>.Instance.vrHighItems[m_nID];
        m_ItemTitle.text = vrInfo.sTitle;
        m_ItemContent.text = vrInfo.sDescription;

        www = CachedTextureDownloader.GetCachedWWW(
            MonoSingleton<JsonDataRead>.Instance.DataPath + MonoSingleton<JsonDataRead>.Instance.vrHighItems[m_nID].sImageFilePath);

        yield return www;

        m_Image.mainTexture = www.texture;

        m_bLoaded = true;
    }
}
