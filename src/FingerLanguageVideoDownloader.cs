/*
 * DownloadVideo turns a relative path into a full address using JsonDataRead.DataPath and builds a
 * local file path from the last URL segment. It then starts a WWW and hands that WWW to a
 * coroutine on the singleton. The caller gets back the same WWW to watch progress. There is no
 * cache check: every call downloads again and overwrites the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


/// <summary>
/// Downloads sign-language videos into persistentDataPath (streaming assets are read-only on a
/// phone), keeping the last path segment of the URL as the file name.
/// </summary>
public class FingerLanguageVideoDownloader : MonoSingleton<FingerLanguageVideoDownloader>
{
    void Start()
    {

    }

    void Update()
    {

    }

    static public WWW DownloadVideo(string url)
    {
        // Any address not starting with "http" (https included) is treated as relative to
        // DataPath.
        if(url.StartsWith("http") == false)
        {
            url = MonoSingleton<JsonDataRead>.Instance.DataPath + url;
        }

        // The substring keeps its leading slash, so it joins directly onto persistentDataPath;
        // ".../videos/a.mp4" gives "/a.mp4". A URL with no slash makes Substring throw.
        string name = url.Substring(url.LastIndexOf("/"));

        UnityEngine.Debug.Log("截取的文件名：" + name);

        string filePath = Application.persistentDataPath;
        filePath += name;


        WWW www = new WWW(url);

        // The coroutine runs on the singleton, so saving does not depend on the caller staying
        // alive.
        MonoSingleton<FingerLanguageVideoDownloader>.Instance.StartCoroutine(DoLoad(www, filePath));

        return www;
    }

    static IEnumerator DoLoad(WWW www, string filePath)
    {
        yield return www;
        // On error, the failure is only logged and no file is written.
        if (www.error == null)
        {
            UnityEngine.Debug.Log("SAVING DOWNLOAD  " + www.url + " to " + filePath);
            File.WriteAllBytes(filePath, www.bytes);
            UnityEngine.Debug.Log("SAVING DONE  " + www.url + " to " + filePath);
        }
        else
        {
            UnityEngine.Debug.Log(string.Format("下载{0}失败,原因:{1}", www.url, www.error));
        }
    }
}
