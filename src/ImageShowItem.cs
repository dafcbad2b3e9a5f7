/*
 * A thumbnail in the image gallery. Init stores the index and click callback and starts loading
 * imageShowData[index].smallImagePath through the cached downloader. Update feeds download
 * progress to a radial bar and hides the bar once loading finishes. Until Init runs, the item
 * loads nothing and ignores clicks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using VR_AR;

public class ImageShowItem : MonoBehaviour
{
    private int index;
    private WWW www = null;
    public UITexture m_Image;
    public UITexture m_WaitingBar;

    private Action<int> clickCall;

    private bool m_bLoaded = false;
    void Start()
    {
        // Shows the waiting bar at start regardless of how it was saved in the prefab.
        m_WaitingBar.gameObject.SetActive(true);
    }

    void Update()
    {
        if (www != null)
        {
            m_WaitingBar.GetComponent<ProgressBar.ProgressRadialBehaviour>().SetFillerSize(www.progress);
        }

        if (m_bLoaded == true)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }

    public void Init(int index, Action<int> clickCall)
    {
        this.index = index;
        this.clickCall = clickCall;
        IMAGE_SHOW_INFO info = MonoSingleton<JsonDataRead>.Instance.imageShowData[index];
        StartCoroutine(LoadImage(info.smallImagePath));
    }

    private IEnumerator LoadImage(string imagePath)
    {
        // Absolute URLs go to the cache as they are, while anything else is prefixed with
        // DataPath; either way, the full address is the cache key.
        if (imagePath.StartsWith("http"))
        {
            www = CachedTextureDownloader.GetCachedWWW(imagePath);
        }
        else
        {
            www = CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.DataPath + imagePath);
        }
        yield return www;

        m_Image.mainTexture = www.texture;

        m_bLoaded = true;
    }

    private void OnClick()
    {
        // The callback is null until Init runs, so earlier clicks are ignored.
        if (clickCall != null)
        {
            clickCall(index);
        }
    }
}
