/*
 * An entry in the VR menu list for vrHighItems[m_nID]. SetTexture first runs Init, which sets the
 * title and decides whether the lock overlay stays visible. It then loads the image, rescales the
 * widget height to the image's aspect ratio, fits the BoxCollider to the new height and fires
 * loadFinishCall. The lock overlay's active state decides what a click does: buy through CVRMenu
 * or open the info scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using VR_AR;

public class CVRItem : MonoBehaviour
{
    public int m_nID;

    public UILabel m_ItemLabel;

    public UITexture m_WaitingBar;
    public UITexture m_Texture;

    public UITexture m_LockTexture;
    /// <summary>
    /// Set in Init; OnClick reads it on the locked path, so Init must have run first, which
    /// SetTexture ensures.
    /// </summary>
    VR_INFO vrInfo;

    private bool m_bLoaded;
    private WWW www = null;

    /// <summary>
    /// Optional; it is invoked once, after the texture, height and collider have all been updated.
    /// </summary>
    public Action loadFinishCall;
    // Use this for initialization
    void Start()
    {
        m_bLoaded = false;
    }

    // Update is called once per frame
    void Update()
    {
        m_WaitingBar.transform.RotateAround(Vector3.back, Time.deltaTime * 2);

        // Hides the bar as soon as any texture is present; the activeSelf check avoids calling
        // SetActive every frame.
        if(m_Texture.mainTexture != null && m_WaitingBar.gameObject.activeSelf == true)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }


    void OnClick()
    {
        // The lock overlay acts as the purchase flag, since Init hides it for free or already paid
        // items.
        if(m_LockTexture.gameObject.activeSelf == true)
        {
            MonoSingletonScene<CVRMenu>.Instance.m_nBuyItemID = m_nID;
            // The list index is stored before payment starts, while PayVRItem receives the entry's
            // own nID, name and price.
            MonoSingletonScene<CVRMenu>.Instance.PayVRItem(vrInfo.nID, vrInfo.itemName, vrInfo.itemPrice);
        }
        else
        {
            // The same m_nID is written to both curVRID and curHighVRID before the info scene
            // loads.
            MonoSingleton<JsonDataRead>.Instance.curVRID = m_nID;
            MonoSingleton<JsonDataRead>.Instance.b3DVR = false;

            MonoSingleton<JsonDataRead>.Instance.curHighVRID = m_nID;

            MonoSingleton<CSceneManager>.Instance.LoadScene("VRMenu", "InfoScene");
        }
    }


    public void Init()
    {
    UnityEngine.Debug.Log("item ID: " + m_nID.ToString());

        vrInfo = MonoSingleton<JsonDataRead>.Instance.vrHighItems[m_nID];

        m_ItemLabel.text = vrInfo.sTitle;

        // A price of 0 means the entry is free, so it starts unlocked.
        if (vrInfo.itemPrice == 0)
        {
            m_LockTexture.gameObject.SetActive(false);

        }

        // Purchases are matched against vrInfo.nID rather than the list index; any match unlocks
        // the entry.
        foreach (var item in MonoSingleton<JsonDataRead>.Instance.paidVRIDs)
        {
            if(item == vrInfo.nID)
            {
                m_LockTexture.gameObject.SetActive(false);
                break;
            }
        }

    }

    public IEnumerator SetTexture()
    {
        Init();

        www = CachedTextureDownloader.GetCachedWWW(
            MonoSingleton<JsonDataRead>.Instance.DataPath + vrInfo.sImageFilePath);

        yield return www;

        m_Texture.mainTexture = www.texture;

        // texture의 height를 조정해 주어야 한다.
        float ratio = (float)m_Texture.mainTexture.width / m_Texture.width;
        // Keeps the widget width and scales height by the image's aspect ratio; a 1024x512 image
        // in a 512-wide widget gives ratio 2 and height 256, truncated by the cast.
        int height = (int)(m_Texture.mainTexture.height / ratio);
        m_Texture.height = height;

        UnityEngine.Debug.Log("设置后高度:" + m_Texture.height);

        GetComponent<BoxCollider>().size = new Vector3(GetComponent<BoxCollider>().size.x, m_Texture.height, 1);
        // Must follow the size update because it reads the new size. The negative y makes the
        // collider hang below the widget origin; size (512, 256) gives center (256, -128, 1).
        GetComponent<BoxCollider>().center = new Vector3(GetComponent<BoxCollider>().size.x / 2, -(GetComponent<BoxCollider>().size.y / 2), 1);
        m_bLoaded = true;

        if (loadFinishCall != null)
        {
            loadFinishCall();
        }
    }
}
