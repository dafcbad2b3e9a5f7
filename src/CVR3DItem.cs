/*
 * A menu entry for one 3D item of the currently selected VR entry. SetTexture fills its label and
 * loads its menu image, and Update drives a radial progress bar from that download until it
 * finishes. A click records which item was chosen and loads the 3D scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using VR_AR;


public class CVR3DItem : MonoBehaviour
{
    public int m_nID;

    public UILabel m_ItemLabel;

    public UITexture m_WaitingBar;
    public UITexture m_Texture;
    private bool m_bLoaded = false;
    private WWW www = null;
    void Start()
    {

    }

    void Update()
    {
        if(www != null)
        {
            m_WaitingBar.GetComponent<ProgressBar.ProgressRadialBehaviour>().SetFillerSize(www.progress);
        }

        if(m_bLoaded == true)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }


    void OnClick()
    {
        // The choice is stored before the scene loads so that the next scene can read it.
        MonoSingleton<JsonDataRead>.Instance.cur3DID = m_nID;
        MonoSingleton<CSceneManager>.Instance.LoadScene("VR3DMenu", "VR3DScene");
    }

    public IEnumerator SetTexture()
    {
        // Depends on curVRID already pointing at the chosen VR entry and on m_nID being a valid
        // index into its vr3DItems.
        VR_INFO vrInfo = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID];

        m_ItemLabel.text = vrInfo.vr3DItems[m_nID].sName;

        www = CachedTextureDownloader.GetCachedWWW(
            MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.vr3DItems[m_nID].sMenuImageFilePath);

        yield return www;

        m_Texture.mainTexture = www.texture;
        m_bLoaded = true;
    }
}
