/*
 * Downloads every image and sound file listed for the chosen language and writes each one to
 * persistent storage, showing combined progress. OnClickDownLoad starts LoadAllPOIData, which
 * fetches the content list and then, for each entry, passes the image path and then the sound path
 * to CacheData. CacheData starts a SaveToLocal coroutine on the same WWW it returns, so the list
 * loop and the save both wait on one request. Update reads downLoadWWW and stepIndex to draw the
 * progress, and shows the completion panel once LoadAllPOIData sets saveFinish.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;

public class DataDownLoadScene : MonoBehaviour {

    public GameObject selectUI;
    public GameObject downloadingUI;
    public GameObject complatePanel;
    public UIPopupList popList;
    public UILabel progressLabel;
    public UIProgressBar progressBar;

    /// <summary>
    /// The request currently being waited on. Update reads its progress and the click handlers
    /// dispose it; null means no file download is running.
    /// </summary>
    private WWW downLoadWWW;
    /// <summary>
    /// Number of files to fetch, two per content entry. LoadAllPOIData sets it once the list
    /// arrives.
    /// </summary>
    private int dataNums;
    /// <summary>
    /// Count of files treated as done, which drives the whole-file part of the progress.
    /// </summary>
    private int stepIndex;
	private int downloadPercent;

    /// <summary>
    /// Set when the file loop ends and consumed by the next Update, which switches to the
    /// completion panel.
    /// </summary>
    private bool saveFinish;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
    void Update()
    {
        if (downLoadWWW != null)
        {
            // stepIndex advances on each frame in which the current request reports full progress.
            if (downLoadWWW.progress == 1f)
            {
                stepIndex++;
            }

            // Clamped so the display stops at 100 once every file counts as done.
            if (stepIndex >= dataNums)
            {
                stepIndex = dataNums;
                downloadPercent = 100;
            }
            else
            {
                // Finished files contribute their share, and the current file adds its fraction of
                // one share. With 10 files, 3 done and the current one half loaded: 30 + floor(0.5
                // / 10 * 100) = 35.
                float stepPercent = (float)stepIndex / dataNums * 100;
                downloadPercent = (int)(Mathf.Floor(downLoadWWW.progress / dataNums * 100f) + stepPercent);
            }
            progressLabel.text = downloadPercent.ToString() + " %";
			progressBar.value = downloadPercent / 100f;
        }
        if (saveFinish)
        {
            saveFinish = false;
            selectUI.SetActive(false);
            downloadingUI.SetActive(false);
            complatePanel.SetActive(true);
        }
    }

    public void OnClickBack()
    {
        if (downLoadWWW != null)
        {
            downLoadWWW.Dispose();
            downLoadWWW = null;
        }
        CSceneManager.Instance.GoPrevScene();
    }

    public void OnClickDownLoad()
    {
        // Resets progress and clears any old request, so Update shows nothing until the first file
        // starts.
        stepIndex = 0;
        downLoadWWW = null;
        selectUI.SetActive(false);
        downloadingUI.SetActive(true);
        StartCoroutine(LoadAllPOIData());
    }

    public void OnClickCancel()
    {
        // Does nothing when no file request has started yet, for example while the content list
        // itself is still loading.
        if (downLoadWWW != null)
        {
            // Stops the list loop and any pending SaveToLocal before the request is disposed.
            StopAllCoroutines();
            downLoadWWW.Dispose();
            downLoadWWW = null;
            selectUI.SetActive(true);
            downloadingUI.SetActive(false);
        }
    }

    public void OnClickComplate()
    {
        selectUI.SetActive(true);
        complatePanel.SetActive(false);
        downloadingUI.SetActive(false);
    }

    private string GetContentKey()
    {
        string str = string.Empty;
        // Maps the language chosen in the pop-up to the key appended to the content URL.
        switch (popList.value)
        {
            case "中文":
                str = "cn";
                break;
            case "English":
                str = "en";
                break;
            case "日本語":
                str = "jp";
                break;
            case "བོད་ཡིག":
                str = "zang";
                break;
            case "ئۇيغۇر تىلى":
                str = "wei";
                break;
            case "青少年版":
                str = "young";
                break;
        }
        return str;
    }

    public IEnumerator LoadAllPOIData()
    {
        WWW www = new WWW(JsonDataRead.BasePath + "iBeacon/getAllContent/" + GetContentKey());

        yield return www;

        // A failed list request is logged and the coroutine ends here, leaving the downloading
        // panel shown and saveFinish unset.
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }

        JsonData json = JsonMapper.ToObject(www.text);

        // Each entry yields one image file and one sound file.
        dataNums = json.Count * 2;
        for (int i = 0; i < json.Count; i++)
        {
            string imagePath = string.Empty;
            string soundPath = string.Empty;

            // Absolute http URLs are used as given; other paths are relative to JsonDataRead's
            // DataPath. The sound path below follows the same rule.
            if (json[i]["Image"].ToString().StartsWith("http"))
            {
                imagePath = json[i]["Image"].ToString();
            }
            else
            {
                imagePath = JsonDataRead.Instance.DataPath + json[i]["Image"].ToString();
            }
            if (json[i]["Mp3"].ToString().StartsWith("http"))
            {
                soundPath = json[i]["Mp3"].ToString();
            }
            else
            {
                soundPath = JsonDataRead.Instance.DataPath + json[i]["Mp3"].ToString();
            }
            // The image is fetched before the sound request starts, so only one file downloads at
            // a time.
            downLoadWWW = CacheData(imagePath);
            yield return downLoadWWW;
            downLoadWWW = CacheData(soundPath);
            yield return downLoadWWW;
        }
        saveFinish = true;
    }

    private WWW CacheData(string webPath)
    {
        WWW www = new WWW(webPath);

        // webPath must contain a '/'. The name keeps that slash, so a/b.png gives /b.png.
        string fileName = webPath.Substring(webPath.LastIndexOf("/"));

        string savePath = Application.persistentDataPath + "/" + fileName;
        // Runs alongside the caller's yield on the same request and writes the bytes once the
        // request completes.
        StartCoroutine(SaveToLocal(www, savePath));
        return www;
    }

    /// <summary>
    /// Waits for the same WWW the caller yields on, then writes its bytes to disk. A failed file
    /// ends the download as a cancel does, so nothing broken is written or reported complete.
    /// </summary>
    private IEnumerator SaveToLocal(WWW www, string savePath)
    {
        yield return www;
        if (www.error != null)
        {
            OnClickCancel();
            saveFinish = false;   // the loop may have ended first
            yield break;
        }

        File.WriteAllBytes(savePath, www.bytes);
    }
}
