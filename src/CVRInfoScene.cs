/*
 * Drives the detail screen for the selected VR entry, the one at `curHighVRID` in the shared
 * `JsonDataRead` data. It shows the entry's intro images in a three-slot carousel with page dots,
 * its title and description, the matching event items, and a narration clip that `Update` starts
 * once it is ready. `Start` waits one frame before building the layout, and each intro image
 * downloads in its own coroutine into `m_Textures`. An optional sign-language video can be
 * downloaded, played or paused through the panel handlers. The `isVideoPlay` flag is shared
 * between those handlers and `Update`, which restarts the narration only while the video is not
 * playing. Other handlers count a view and move to other scenes.
 */
using UnityEngine;
using System.Collections;
using System;

public class CVRInfoScene : MonoSingletonScene<CVRInfoScene>
{
    /// <summary>
    /// Horizontal distance between carousel slots; the three slots sit at -642, 0 and 642, and a
    /// recycled slot jumps by three widths.
    /// </summary>
    private float ITEM_WIDTH = 642.0f;

    public CVRInfoItem			VRInfoItemPrefab;
    public UISprite             redPointPrefab;
    public UISprite             whitePointPrefab;
    public CEventItem           eventPrefab;

    public UIScrollView         m_HScrollView;
    public UIPanel              m_PointPanel;

    public UISprite             m_SoundOn;
    public UISprite             m_SoundOff;
    public UISprite             m_3DLook;
    public UISprite             m_VRLook;

    public UILabel              m_Title;
    public TweenPosition tween;
    public UISprite descriptionBg;
    public UIPanel descriptionPanel;
    public UILabel description;
    public Transform showHideBtn;
    public GameObject videoDownload;

    /// <summary>
    /// The three carousel slots; their `m_nID` values are image indices, not slot indices.
    /// </summary>
    private CVRInfoItem[]       m_Item;
    private UISprite            m_RedPoint;
    private UISprite[]          m_WhitePoint;
	/// <summary>
	/// Index of the intro image shown in the centre slot, wrapping within 0..ITEM_COUNT-1.
	/// </summary>
	private int                 m_nCurItemID;
    [HideInInspector]
    public int                       ITEM_COUNT;

    private int m_nVRID;
    private string nextScene;

    private AudioSource m_AudioSrc;


	private VR_AR.VR_INFO curVRInfo;

    /// <summary>
    /// Y positions taken from the panels' clip regions in `InitItems` and reused whenever slots or
    /// dots move.
    /// </summary>
    private float m_YPos;
    private float m_PointYPos;
    public WWW[] m_Www;
    public Texture[] m_Textures;

    private bool isHide;

    /// <summary>
    /// True while the sign video is meant to be playing; `Update` will not restart the narration
    /// while it is set.
    /// </summary>
    private bool isVideoPlay;
    private bool isVideoReady;
    private WWW www;
 	public MediaPlayerCtrl videoCtrl;
    public GameObject videoPanel;
    public GameObject downloadPanel;
    public GameObject confirmPanel;
    public UILabel videoProgress;
    public GameObject fingerBtn;
    public GameObject imageBtn;

    IEnumerator Start ()
    {
        isHide = false;
        tween.enabled = false;
		m_AudioSrc = GetComponent<AudioSource>();
		// The `WWW` is not awaited here; `Update` polls `clip.isReadyToPlay` and starts playback
		// once the clip has loaded.
		if( MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].sSoundFilePath != string.Empty )
    	{
    		WWW www = new WWW ( MonoSingleton<JsonDataRead>.Instance.DataPath + MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].sSoundFilePath );
    		m_AudioSrc.clip = www.audioClip;
        }
        string signFilePath = MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].signFilePath;
        
        // With no sign video, the finger button is anchored onto the VR-look button and hidden.
        if (signFilePath == null || signFilePath == string.Empty)
        {
            fingerBtn.GetComponent<UISprite>().SetAnchor(m_VRLook.gameObject, 0, 0, 0, 0);
            fingerBtn.SetActive(false);
        }

        videoCtrl.m_strFileName = MonoSingleton<JsonDataRead>.Instance.DataPath + signFilePath;
        // `OnVideoReady` is the only place that sets `isVideoReady`, which gates `OnVideoClick`
        // and the spinner in `Update`.
        videoCtrl.OnVideoFirstFrameReady = OnVideoReady;

        // The number of intro images sets the carousel length and the size of both download
        // arrays.
        ITEM_COUNT = MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].sIntroImagePath.Length;

        m_Www = new WWW[ITEM_COUNT];
        m_Textures = new Texture[ITEM_COUNT];
        // The panel clip regions and layout that `InitItems` reads are only used after this
        // one-frame wait.
        yield return new WaitForEndOfFrame();

		curVRInfo = MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID];

        // `CheckImageBtn` runs as the callback once the image-show data for this entry's ID has
        // loaded.
        StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadImageShowData(CheckImageBtn, curVRInfo.nID.ToString()));

        InitItems();
        Screen.orientation = ScreenOrientation.Portrait;

        for (int i = 0; i < ITEM_COUNT; ++i)
        {
            StartCoroutine(LoadImageData(i));
        }

        m_SoundOff.gameObject.SetActive(false);

        m_Title.text = curVRInfo.sTitle;
		description.text = curVRInfo.sDescription;

        // Anchors the description panel above the bottom edge, for example height 1280 and label
        // height 200 give -640 + 200 + 60 = -380.
        descriptionPanel.transform.localPosition = new Vector3(0.0f, ((-Screen.height/2) + description.height + 60.0f), 0.0f);

        // Each missing feature hides its button and lifts the buttons below it by 125 units. With
        // no sound and no 3D items, the VR button rises 250.
        if( curVRInfo.sSoundFilePath == string.Empty )
        {
            m_SoundOn.gameObject.SetActive(false);
            m_VRLook.transform.localPosition += new Vector3(0,125,0);
            m_3DLook.transform.localPosition += new Vector3(0, 125, 0);
        }
        
        if (curVRInfo.vr3DItems.Length == 0) 
		{
			m_3DLook.gameObject.SetActive(false);
			m_VRLook.transform.localPosition += new Vector3(0,125,0);
		}

		if (curVRInfo.vrImages.Length == 0) {
			m_VRLook.gameObject.SetActive(false);		
		}

    }

    void Update()
    {
        // Runs every frame, so the narration loops and resumes after a stop, unless the sign video
        // is playing.
        if (m_AudioSrc != null && !m_AudioSrc.isPlaying && m_AudioSrc.clip != null && m_AudioSrc.clip.isReadyToPlay && !isVideoPlay)
        {
            m_AudioSrc.Play();
        }

        if(www != null)
        {
            videoProgress.text = Mathf.Ceil(www.progress * 100.0f) + "%";
        }

        // The spinning download icon shows only while the video object is active but its first
        // frame is not ready yet.
        if (videoCtrl.gameObject.active)
        {
            if (isVideoReady)
            {
                videoDownload.SetActive(false);
            }
            else
            {
                videoDownload.SetActive(true);
                videoDownload.transform.RotateAround(Vector3.back, Time.deltaTime * 2);
            }
        }
        else
        {
            videoDownload.SetActive(false);
        }
    }

    /// <summary>
    /// Each image index downloads independently; `m_Textures[nIndex]` stays null until its own
    /// download completes.
    /// </summary>
    IEnumerator LoadImageData(int nIndex)
    {
        m_Www[nIndex] = CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.DataPath + curVRInfo.sIntroImagePath[nIndex]);
        yield return m_Www[nIndex];
        m_Textures[nIndex] = m_Www[nIndex].texture;
    }

    /// <summary>
    /// Slot 0 starts left showing the last image, slot 1 centre showing image 0, and slot 2 right
    /// showing image 1. With a single image only slot 0 is made, shifted to the centre with ID 0,
    /// and no dots are created.
    /// </summary>
    private void InitItems()
    {
        // The red dot marks the current image and the white dots fill every other position, hence
        // one fewer white dot than images.
        m_WhitePoint = new UISprite[ITEM_COUNT - 1];
        m_Item = new CVRInfoItem[3];
        
        m_YPos = m_HScrollView.GetComponent<UIPanel>().finalClipRegion.y + 1;
        m_PointYPos = m_PointPanel.finalClipRegion.y;

        for (int i = 0; i < 3; ++i)
        {
            if (ITEM_COUNT == 1)
            {
                if (i != 0)
                {
                    continue;
                }
            }
            m_Item[i] = Instantiate(VRInfoItemPrefab);
            m_Item[i].transform.SetParent(m_HScrollView.transform);
            m_Item[i].transform.localPosition = new Vector2(ITEM_WIDTH * (i-1), m_YPos);
            if (ITEM_COUNT == 1)
                m_Item[i].transform.localPosition += new Vector3(ITEM_WIDTH, 0.0f, 0.0f);
            m_Item[i].transform.localScale = Vector2.one;

            m_Item[i].m_HScrollView = m_HScrollView;
            if (i == 0)
            {
                m_Item[i].m_nID = ITEM_COUNT - 1;

            }
            else
            {
                m_Item[i].m_nID = i - 1;
            }
        }

        if (ITEM_COUNT > 1)
        {
            for (int i = 0; i < ITEM_COUNT; ++i)
            {
                if (i == 0)
                {
                    m_RedPoint = Instantiate(redPointPrefab);
                    m_RedPoint.transform.SetParent(m_PointPanel.transform);
                    // Dots are spaced 30 apart and centred on zero; for 4 images the x values are
                    // -45, -15, 15 and 45.
                    m_RedPoint.transform.localPosition = new Vector2(-15 * ITEM_COUNT + 15 + i * 30, m_PointYPos);
                    m_RedPoint.transform.localScale = Vector2.one;
                }
                else
                {
                    m_WhitePoint[i - 1] = Instantiate(whitePointPrefab);
                    m_WhitePoint[i - 1].transform.SetParent(m_PointPanel.transform);
                    m_WhitePoint[i - 1].transform.localPosition = new Vector2(-15 * ITEM_COUNT + 15 + i * 30, m_PointYPos);
                    m_WhitePoint[i - 1].transform.localScale = Vector2.one;
                }
            }
        }

        // Only events whose `nVRID` matches this entry get an item, stacked downward 60 units
        // apart from (28, -28). Each item keeps its index in `eventData`.
        int nEvents = MonoSingleton<JsonDataRead>.Instance.eventData.Length;
        int nPlace = 0;
        for (int i = 0; i < nEvents; ++i)
        {
            if (MonoSingleton<JsonDataRead>.Instance.eventData[i].nVRID == curVRInfo.nID)
            {
                CEventItem item = Instantiate(eventPrefab);
                item.transform.localPosition = new Vector2(28, -28 - nPlace * 60);
                item.transform.localScale = Vector2.one;
                item.m_nID = i;
                item.m_Title.text = MonoSingleton<JsonDataRead>.Instance.eventData[i].sTitle;
                item.m_Date.text = MonoSingleton<JsonDataRead>.Instance.eventData[i].sDate;
                nPlace++;
            }
        }
    }

    /// <summary>
    /// Advances the carousel by recycling the slot farthest from the new centre. Moving with
    /// `bLeft` set, the current index goes 0 to 1 for 4 images, the view centres on the rightmost
    /// slot, and the leftmost slot jumps 3 × 642 to the right with image 2. This keeps
    /// left/centre/right showing previous/current/next. It needs all three slots, so at least two
    /// images.
    /// </summary>
    public void SelectItem(bool bLeft)
    {
        int nRightItemID = GetRightItemID();
        int nLeftItemID = GetLeftItemID();

        if (bLeft)
        {
            m_nCurItemID++;
            if (m_nCurItemID == ITEM_COUNT)
                m_nCurItemID = 0;

            m_HScrollView.GetComponent<UICenterOnChild>().CenterOn(m_Item[nRightItemID].transform);


            m_Item[nLeftItemID].transform.localPosition = new Vector2(m_Item[nLeftItemID].transform.localPosition.x + (ITEM_WIDTH * 3), m_YPos);
            m_Item[nLeftItemID].m_nID = ((m_nCurItemID + 1) % ITEM_COUNT);
        }
        else
        {
            if (m_nCurItemID == 0)
                m_nCurItemID = ITEM_COUNT;
            m_nCurItemID--;

            m_HScrollView.GetComponent<UICenterOnChild>().CenterOn(m_Item[nLeftItemID].transform);

            m_Item[nRightItemID].transform.localPosition = new Vector2(m_Item[nRightItemID].transform.localPosition.x - (ITEM_WIDTH * 3), m_YPos);
            m_Item[nRightItemID].m_nID = ((m_nCurItemID + ITEM_COUNT - 1) % ITEM_COUNT);
        }
        // Dots left of the current index use white dot `i` and dots right of it use white dot `i -
        // 1`, because the red dot takes the current position.
        for (int i = 0; i < ITEM_COUNT; ++i)
        {
            if (i < m_nCurItemID)
            {
                m_WhitePoint[i].transform.localPosition = new Vector2(-15 * ITEM_COUNT + 15 + i * 30, m_PointYPos);
            }
            else if(i ==  m_nCurItemID)
            {
                m_RedPoint.transform.localPosition = new Vector2(-15 * ITEM_COUNT + 15 + i * 30, m_PointYPos);
            }
            else
            {
                m_WhitePoint[i-1].transform.localPosition = new Vector2(-15 * ITEM_COUNT + 15 + i * 30, m_PointYPos);
            }
        }
    }

    /// <summary>
    /// Returns the slot index with the smallest x. `GetRightItemID` is its mirror, returning the
    /// largest x, and both read all three slots.
    /// </summary>
    private int GetLeftItemID()
    {
        float fXPos = m_Item[0].transform.localPosition.x;
        int nResult = 0;
        for (int i = 1; i < 3; ++i)
        {
            if (m_Item[i].transform.localPosition.x < fXPos)
            {
                nResult = i;
                fXPos = m_Item[i].transform.localPosition.x;
            }
        }

        return nResult;
    }

    private int GetRightItemID()
    {
        float fXPos = m_Item[0].transform.localPosition.x;
        int nResult = 0;
        for (int i = 1; i < 3; ++i)
        {
            if (m_Item[i].transform.localPosition.x > fXPos)
            {
                nResult = i;
                fXPos = m_Item[i].transform.localPosition.x;
            }
        }

        return nResult;
    }

    public void GoStartScene()
    {
        // The `m_Item == null` check skips this handler until `InitItems` has built the carousel.
        if (m_Item == null)
            return;

        StartCoroutine(MonoSingleton<JsonDataRead>.Instance.IncViewCount());
        MonoSingleton<CSceneManager>.Instance.GoPrevScene();
    }	

    public void OnSound()
    {
        m_SoundOn.gameObject.SetActive(!m_SoundOn.gameObject.activeSelf);
        m_SoundOff.gameObject.SetActive(!m_SoundOff.gameObject.activeSelf);
        m_AudioSrc.mute = m_SoundOff.gameObject.activeSelf;
    }

    public void OnThings()
    {
        StartCoroutine(MonoSingleton<JsonDataRead>.Instance.IncViewCount());

		// `FindVRIndex` gets the entry's ID before the scene change, presumably so the next scene
		// can locate the same entry.
		MonoSingleton<JsonDataRead>.Instance.FindVRIndex(MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].nID);
        MonoSingleton<CSceneManager>.Instance.LoadScene("InfoScene", "VR3DMenu");
    }	

    public void OnVRLook()
    {
        StartCoroutine(MonoSingleton<JsonDataRead>.Instance.IncViewCount());

		MonoSingleton<JsonDataRead>.Instance.FindVRIndex(MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].nID);
		MonoSingleton<JsonDataRead>.Instance.b3DVR = false;
		MonoSingleton<CSceneManager>.Instance.LoadScene("InfoScene", "VRScene");
    }	

    /// <summary>
    /// Slides the description panel between its shown position (background height + 60 above the
    /// bottom edge) and its hidden position (60 above the bottom edge). `ResetToBeginning` restarts
    /// the tween from `from` each time.
    /// </summary>
    public void OnClickShowHide()
    {
        if (isHide)
        {
            tween.from = new Vector3(0.0f, ((-Screen.height / 2) + 60.0f), 0.0f);
            tween.to = new Vector3(0.0f, ((-Screen.height / 2) + descriptionBg.height + 60.0f), 0.0f);
            tween.ResetToBeginning();
            tween.enabled = true;
            isHide = false;
        }
        else
        {
            tween.from = new Vector3(0.0f, ((-Screen.height / 2) + descriptionBg.height + 60.0f), 0.0f);
            tween.to = new Vector3(0.0f, ((-Screen.height / 2) + 60.0f), 0.0f);
            tween.ResetToBeginning();
            tween.enabled = true;
            isHide = true;
        }
    }

    /// <summary>
    /// Flips the toggle arrow vertically so it points according to the new hidden or shown state.
    /// </summary>
    public void OnMoveOver()
    {
        if(isHide)
        {
            showHideBtn.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else
        {
            showHideBtn.localScale = new Vector3(1.0f, -1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Returns true only when a sign video is configured but its file name is not yet in
    /// `persistentDataPath`. For example, "a/b/sign.mp4" is looked up as `persistentDataPath` +
    /// "/sign.mp4".
    /// </summary>
    public bool CheckVideoDownload()
    {
        bool ret = false;

        if (MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].signFilePath != string.Empty)
        {
            string signFilePath = MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].signFilePath;
            string fileName = signFilePath.Substring(signFilePath.LastIndexOf("/") + 1);
            string filePath = Application.persistentDataPath + "/" + fileName;

            if (System.IO.File.Exists(filePath))
                ret = false;
            else
                ret = true;
        }
        else
        {
            ret = false;
        }

        return ret;
    }

    public IEnumerator DownLoadVideo()
    {
        string signFilePath = MonoSingleton<JsonDataRead>.Instance.vrHighItems[MonoSingleton<JsonDataRead>.Instance.curHighVRID].signFilePath;

        Debug.Log("开始下载手语视频");

        // Keeping the request in the `www` field lets `Update` show its progress and lets
        // `ClickCancelDownload` dispose of it.
        www = FingerLanguageVideoDownloader.DownloadVideo(signFilePath);
        yield return www;
        if (www == null || www.error != null)   // cancelled or failed: nothing to play
        {
            videoPanel.SetActive(false);
            yield break;
        }

        // On success, the video object is activated and the narration is stopped in the same way
        // `ClickPlayFingerVideo` does.
        videoCtrl.m_strFileName = MonoSingleton<JsonDataRead>.Instance.DataPath + signFilePath;
        videoCtrl.gameObject.SetActive(true);
        videoCtrl.enabled = true;
        m_AudioSrc.Stop();
        isVideoPlay = true;   // as ClickPlayFingerVideo: the narration waits while the video plays


        Debug.Log("手语视频下载完毕，开始播放");
    }

    public void OnVideoClick()
    {
        // Taps are ignored until the first frame is ready. Pausing clears `isVideoPlay`, so
        // `Update` resumes the narration while paused.
        if (!isVideoReady)
            return;

        if (isVideoPlay)
        {
            videoCtrl.Pause();
            isVideoPlay = false;
        }
        else
        {
            videoCtrl.Play();
            isVideoPlay = true;
        }
    }

    public void OnVideoReady()
    {
        isVideoReady = true;
    }

    // The finger button: the confirm panel while the video is not saved yet, else play/stop.
    public void OnFingerBtn()
    {
        if (CheckVideoDownload()) videoPanel.SetActive(true); else ClickPlayFingerVideo();
    }

    public void ClickCancel()
    {
        videoPanel.SetActive(false);
    }

    public void ClickDownload()
    {
        // Starts the download first, then swaps the confirm view for the progress view inside the
        // same video panel.
        StartCoroutine(DownLoadVideo());

        confirmPanel.SetActive(false);
        downloadPanel.SetActive(true);
    }

    public void ClickCancelDownload()
    {
        // Hides the panel and drops the request; clearing `www` also stops `Update` from writing
        // progress text.
        videoPanel.SetActive(false);

        www.Dispose();
        www = null;
    }

    public void ClickPlayFingerVideo()
    {
        // Toggling off rewinds the video to the start and resumes the narration; toggling on stops
        // the narration.
        if (videoCtrl.gameObject.active)
        {
            videoCtrl.gameObject.SetActive(false);
            videoCtrl.SeekTo(0);
            m_AudioSrc.Play();
            isVideoPlay = false;
        }
        else
        {
            videoCtrl.gameObject.SetActive(true);
            videoCtrl.enabled = true;
            m_AudioSrc.Stop();
            isVideoPlay = true;   // Update then leaves the narration stopped
        }
    }

    public void CheckImageBtn()
    {
        // The image button stays visible only when the loaded image-show data holds at least one
        // entry.
        if (MonoSingleton<JsonDataRead>.Instance.imageShowData.Length > 0)
        {
            imageBtn.SetActive(true);
        }
        else
        {
            imageBtn.SetActive(false);
        }
    }

    public void ClickImageShow()
    {
        Debug.Log("点击查看图片的VRID" + curVRInfo.nID);
        MonoSingleton<CSceneManager>.Instance.LoadScene("InfoScene", "ImageShowScene");
    }
}
