/*
 * A start-screen carousel item loads its picture through CachedTextureDownloader and spins a
 * waiting circle until the picture arrives. On release it turns a horizontal swipe into an item
 * change on CStartScene, and on a click it opens content chosen by the item's type. SetTexture
 * indexes startItems with m_nID, so m_nID must be set before the coroutine starts. The coroutine
 * sets m_bLoaded, and Update reads that flag to hide the waiting bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CMuseum : MonoBehaviour
{
    public UITexture m_Circle;
    public GameObject m_WaitingBar;

    /// <summary>
    /// Index into JsonDataRead.startItems, used by both OnClick and SetTexture.
    /// </summary>
    public int m_nID;

    private UIScrollView m_ScrollView;

    /// <summary>
    /// Screen position at press-down, compared with the release position to tell a swipe from a
    /// tap.
    /// </summary>
    private Vector3 m_MousePos;

    public bool m_bLoaded = false;

    void Start()
    {
        m_ScrollView = GetComponentInParent<UIScrollView>();
    }

    void Update()
    {
        m_Circle.transform.RotateAround(Vector3.back, Time.deltaTime * 2);

        if(m_bLoaded == true)
        {
            m_WaitingBar.SetActive(false);
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            m_MousePos = Input.mousePosition;
        }

        // Swipes count only when the carousel has more than one item, and a move must exceed 10
        // pixels; for example, a press at x=100 and a release at x=115 give 15, so
        // SelectItem(true) runs.
        if (pressed == false && MonoSingletonScene<CStartScene>.Instance.MUSEUM_COUNT > 1)
        {
            if (Input.mousePosition.x - m_MousePos.x > 10)
            {
                MonoSingletonScene<CStartScene>.Instance.SelectItem(true);
            }
            else if (m_MousePos.x - Input.mousePosition.x > 10)
            {
                MonoSingletonScene<CStartScene>.Instance.SelectItem(false);
            }
            else
            {
                // A release within 10 pixels either way snaps the scroll view back to this item;
                // this needs a UICenterOnChild on the scroll view found in Start.
                m_ScrollView.GetComponent<UICenterOnChild>().CenterOn(this.transform);
            }
        }
    }

    void OnClick()
    {
        // nType picks the action. Types 1, 2 and 4 parse sContent as an integer id, so non-numeric
        // text makes int.Parse throw. Type 3 treats sContent as a web address, and any other type
        // does nothing.
        switch(MonoSingleton<JsonDataRead>.Instance.startItems[m_nID].nType)
        {
            case 1:
                MonoSingleton<JsonDataRead>.Instance.FindHighVRIndex(
                    int.Parse(MonoSingleton<JsonDataRead>.Instance.startItems[m_nID].sContent));
                MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "InfoScene");
                break;
            case 2:
                MonoSingleton<JsonDataRead>.Instance.FindVRIndex(int.Parse(MonoSingleton<JsonDataRead>.Instance.startItems[m_nID].sContent));
                MonoSingleton<JsonDataRead>.Instance.b3DVR = false;
                MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "VRScene");
                break;
            case 3:
                string tmp = MonoSingleton<JsonDataRead>.Instance.startItems[m_nID].sContent;

                if (tmp.StartsWith("http://") == false && tmp.StartsWith("https://") == false)
                {
                    tmp = "http://" + tmp;
                }

                Application.OpenURL(tmp);
                break;
            case 4:
                MonoSingleton<JsonDataRead>.Instance.FindARIndex(int.Parse(MonoSingleton<JsonDataRead>.Instance.startItems[m_nID].sContent));
                MonoSingleton<CSceneManager>.Instance.LoadScene("StartScene", "ARBuyScene");
                break;
        }


    }

    public IEnumerator SetTexture()
    {
        UITexture tmp = GetComponent<UITexture>();
        WWW www = CachedTextureDownloader.GetCachedWWW(
            MonoSingleton<JsonDataRead>.Instance.DataPath + MonoSingleton<JsonDataRead>.Instance.startItems[m_nID].sImageFilepath);

        // Waits until the WWW completes, whether it reads the cached file or downloads from the
        // network.
        yield return www;

        tmp.mainTexture = www.texture;
        m_bLoaded = true;
    }
}
