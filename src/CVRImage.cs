/*
 * One thumbnail in the VR scene's image strip. SetTexture loads vrImages[m_nID] for the current VR
 * entry while Update feeds the download progress to a radial bar, and a click hands this index to
 * CVRScene.ResetImages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using VR_AR;

public class CVRImage : MonoBehaviour
{
    public int m_nID;

    public UITexture m_Image;
    public UITexture m_BackImage;

    public UITexture m_WaitingBar;

    private bool m_bLoaded;

    private WWW www = null;
    void Start()
    {
        m_bLoaded = false;
    }

    void Update()
    {
        if(www != null)
        {
            // Runs every frame once a download exists and keeps setting the bar after loading,
            // though the bar is hidden by then.
            m_WaitingBar.GetComponent<ProgressBar.ProgressRadialBehaviour>().SetFillerSize(www.progress);
        }

        if(m_bLoaded == true)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        // Passes this thumbnail's own index, so the scene knows which image was picked.
        MonoSingletonScene<CVRScene>.Instance.ResetImages(m_nID);
    }


    public IEnumerator SetTexture()
    {
        VR_INFO vrInfo = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID];

        www = CachedTextureDownloader.GetCachedWWW(
            MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vrImages[m_nID].introImageFilePath);

        yield return www;

        m_Image.mainTexture = www.texture;
 
        m_bLoaded = true;
    }
}
