/*
 * Drives what happens after an AR image target is recognized: startDownLoader fetches the target's
 * record from the server, stores it in arData, and by target type downloads an asset bundle, shows
 * an image on a plane, plays a video, opens a model-show scene or loads a web page scene.
 * curDownLoadState lets only one scan run at a time. It is set to Progressing when a scan starts
 * and returns to Idle only in RefreshDownLoader or MoveModelToCamera, and coroutines check it
 * after their waits so a cancelled scan stops. curWWW is the shared request whose progress
 * FixedUpdate shows; for bundles FixedUpdate also sees the finished download and starts ShowModel,
 * which places the model and loads optional tap sounds. FixedUpdate also plays the tap sound for
 * the touched model part and keeps the assigned audio clip playing.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System;
using System.Collections.Generic;
using VR_AR;

/// <summary>
/// Expects to sit on the same GameObject as a Vuforia.CustomTrackableHandler, from which each scan
/// reads the target name and type and, when a model is shown, whether the target is tracked.
/// </summary>
internal class downLoader : MonoBehaviour
{
    public GameObject UI_Root;
    public GameObject modelObj;
    public GameObject modelObjNoMoving;
    public MediaPlayerCtrl videoManagerOrg;
    /// <summary>
    /// Instance cloned from videoManagerOrg by PlayVideo and parented under this target;
    /// RefreshDownLoader destroys its GameObject.
    /// </summary>
    private MediaPlayerCtrl m_VideoManager;

    private string strMsg = string.Empty;
    private string strOSID = string.Empty;
    private string strBundleURL = string.Empty;

    private SmartWebViewer webviewer;
    public GameObject m_btnEscapeWeb;
    public GameObject m_btnUrl;
    public WebSite webSiteOrg;
    /// <summary>
    /// Clone of webSiteOrg kept across scene loads; replaced each time a web page is opened.
    /// </summary>
    private WebSite webSite;

    /// <summary>
    /// Request of the current scan: the record query, the bundle, the image or a tap sound.
    /// FixedUpdate reads its progress and, for bundles, its isDone.
    /// </summary>
    private WWW curWWW;

    /// <summary>
    /// When true, FixedUpdate shows the spinner and, except for videos, the percentage label.
    /// </summary>
    private bool m_bShowProgressCircle;

    private bool m_bWebBrowsing;

    /// <summary>
    /// Target name of the last bundle scan; startDownLoader reuses modelObj instead of downloading
    /// when the new name matches.
    /// </summary>
    private string lastModelName = string.Empty;

    /// <summary>
    /// Idle lets startDownLoader begin, Progressing marks a running scan, and any other value makes
    /// running coroutines stop at their next check.
    /// </summary>
    public VR_AR.DownLoadingStates curDownLoadState;

    /// <summary>
    /// Local rotation the prefab had in the bundle, reapplied whenever the model moves between the
    /// target and the camera anchor.
    /// </summary>
    private Vector3 modelDefaultRote;

    private Texture2D m_planeTexture;
    private string m_ImageUrl;

    public GameObject m_Plane;

    private string m_videoUrl;

    private bool isShowingModel;

    /// <summary>
    /// Record for the current target, filled from the server's JSON; its paths are used as they are
    /// when they start with http and are otherwise joined to JsonDataRead.DataPath.
    /// </summary>
    private VR_AR.AR_DATA arData;

    /// <summary>
    /// Read from the trackable handler at each scan; decides which branch startDownLoader takes and
    /// how FixedUpdate shows progress.
    /// </summary>
    private string m_targetType = string.Empty;
    private string m_targetName = string.Empty;

    /// <summary>
    /// 音频组件
    /// </summary>
    public AudioSource m_AudioSrc;

    /// <summary>
    /// 点击左边出的声音
    /// </summary>
    private AudioClip leftTapAudio;
    /// <summary>
    /// 点击右边出的声音
    /// </summary>
    private AudioClip rightTapAudio;

    /// <summary>
    /// 模型可以滑动
    /// </summary>
    private bool canScroll=false;

    /// <summary>
    /// Exposes the progress flag; setting it shows or hides the indicators on the next FixedUpdate.
    /// </summary>
    public bool IsLoading
    {
        get { return m_bShowProgressCircle; }
        set { m_bShowProgressCircle = value; }
    }
    /// <summary>
    /// 读取目录，从xlm中读取
    /// </summary>
    public string mHostAddress;

    public string TargetType
    {
        get
        {
            return m_targetType;
        }
        set
        {
            m_targetType = value;
        }
    }

    public GameObject mLoadingPercent;
    public GameObject mWWWProgress;

    // Use this for initialization
    void Start()
    {
        m_bShowProgressCircle = false;
        m_Plane.SetActive(false);
        m_btnEscapeWeb.SetActive(false);
        m_btnUrl.SetActive(false);
    }


    /// <summary>
    /// Runs every physics step, so the spinner turns at 20 degrees per second of fixed time and the
    /// indicators always follow m_bShowProgressCircle.
    /// </summary>
    void FixedUpdate()
    {
        mLoadingPercent.SetActive(m_bShowProgressCircle);
        mWWWProgress.SetActive(m_bShowProgressCircle);
        // A video has no download percentage, so for video targets only the spinner stays visible.
        if (m_targetType == "Video" && mLoadingPercent.activeSelf)
        {
            mLoadingPercent.SetActive(false);
            
        }

        if (m_bShowProgressCircle)
        {
            switch (m_targetType)
            {
                case "Video":
                    mWWWProgress.transform.Rotate(0f, 0f, Time.deltaTime * 20f);
                    // While waiting for a video, a player in the error state is reloaded from
                    // DataPath plus the video path on each step, and the spinner is dropped once
                    // the player reports playing.
                    if (m_VideoManager != null && m_VideoManager.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
                    {
                        m_VideoManager.Load(MonoSingleton<JsonDataRead>.Instance.DataPath + arData.videoPath);
                    }
                    if (m_VideoManager != null && m_VideoManager.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
                    {
                        m_bShowProgressCircle = false;
                    }
                    break;
                default:
                    mWWWProgress.transform.Rotate(0f, 0f, Time.deltaTime * 20f);
                    // Progress from 0 to 1 becomes a whole percent by truncation, so 0.456 shows
                    // as 45%. While a new scan waits for its request there is none, and 0% shows.
                    float percent = curWWW != null ? curWWW.progress * 100f : 0f;
                    int progress = (int)percent;

                    mLoadingPercent.transform.GetComponent<UILabel>().text = progress.ToString() + "%";
                    // isShowingModel makes ShowModel start once per finished bundle download. It
                    // is reset when a bundle download starts and wherever modelObj is destroyed.
                    if (m_targetType == "AssetBundle" && curWWW != null && curWWW.isDone && !isShowingModel)
                    {
                        isShowingModel = true;
                        StartCoroutine(ShowModel());
                    }
                    break;
            }
        }

        #region 旋转点击模型时碰到的组件，播放对应声音
        {
            // While the button or a touch is held and a right tap sound path is set, the part hit
            // by a ray from the camera picks the sound: the first child among its siblings plays
            // the left clip and any other the right clip, at half volume, on every step the button
            // stays down.
            if (Input.GetMouseButton(0) && arData.soundRightPath != null)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (!Physics.Raycast(ray, out hit))
                {
                    Debug.Log("Raycast fail!");
                    // A miss returns from the whole method, so the audio restart below is skipped
                    // for that step.
                    return;
                }
                if (hit.collider.gameObject.transform.GetSiblingIndex() == 0)
                {
                    m_AudioSrc.PlayOneShot(leftTapAudio, 0.5f);
                }
                else
                {
                    m_AudioSrc.PlayOneShot(rightTapAudio, 0.5f);
                }
            }
        }
        #endregion

        // Any assigned clip that has stopped is started again once ready, so a clip set by
        // PlaySound repeats until RefreshDownLoader clears it.
        if (null != m_AudioSrc)
        {
            if (!m_AudioSrc.isPlaying)
            {
                if (null != m_AudioSrc.clip)
                {
                    if (m_AudioSrc.clip.isReadyToPlay)
                    {
                        m_AudioSrc.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 开始数据的下载
    /// </summary>
    /// <returns></returns>
    public IEnumerator startDownLoader()
    {
        // Drops the request of an earlier scan so its progress no longer shows.
        if (curWWW != null)
        {
            curWWW.Dispose();
            curWWW = null;
        }
        //正等待...
        while (curDownLoadState != DownLoadingStates.Idle)
        {
            yield return null;
            Debug.Log("waiting for idle.....");
        }

        //关闭模型的可拖动
        canScroll = false;
        //AR界面上扫描按钮取消
        closeRecoBtn.SetActive(false);
        //从云扫描的模型上卸载TouchSprite方法
        touchModel.SetModel(null);

        // The loop exits only on Idle and nothing yields in between, so this claims the scan.
        if (curDownLoadState == DownLoadingStates.Idle)
        {
            curDownLoadState = DownLoadingStates.Progressing;
            Debug.Log("DownLoadingStates.Progressing...");
        }
        else
        {
            Debug.Log("yield break");
            yield break;
        }
        
        m_btnUrl.SetActive(false);
        // Cleared so nothing of the previous target is used if the new record has no entries.
        arData.soundLeftPath = null;
        arData.soundRightPath = null;
        arData.url = null;
        m_targetName = transform.GetComponent<Vuforia.CustomTrackableHandler>().m_targetName;
        m_targetType = transform.GetComponent<Vuforia.CustomTrackableHandler>().m_targetType;
        if (curDownLoadState != DownLoadingStates.Progressing)
        {
            Debug.Log("yield break");
            yield break;
        }
        
        // Asks the server for this target's record; curWWW is set so FixedUpdate can show its
        // progress.
        WWW www = new WWW(MonoSingleton<JsonDataRead>.Instance.ControllerBaseURL + "GetARScanData/" + m_targetName);

        curWWW = www;

        yield return www;

        // RefreshDownLoader may have run while the request was pending; any state other than
        // Progressing ends the scan here before the record is read.
        if (curDownLoadState != DownLoadingStates.Progressing)
        {
            Debug.Log("yield break");
            yield break;
        }

        try
        {
            // The first element of the response is read as the record; an element with no entries
            // leaves arData as cleared above. direction is parsed as a whole number and later used
            // as a tilt in degrees.
            JsonData mjd = JsonMapper.ToObject(www.text);
            JsonData list = mjd[0];
            Debug.Log("ardata:" + www.text);
            int nCount = 0;
            if (null != list)
            {
                nCount = list.Count;
            }

            if (nCount > 0)
            {
                JsonData jd = list;

                arData.android3D = jd["android3D"].ToString();

                arData.iOS3D = jd["iOS3D"].ToString();

                arData.imagePath = jd["imageFilePath"].ToString();

                arData.videoPath = jd["videoFilePath"].ToString();
                arData.url = jd["siteUrl"].ToString();

                arData.soundPath = jd["soundPath"].ToString();

                arData.soundLeftPath = jd["soundLeft"].ToString();

                arData.soundRightPath = jd["soundRight"].ToString();

                Debug.Log("开始解析方向");
                arData.direction = int.Parse(jd["direction"].ToString());
            }

        }
        catch
        {
            // Any parse or lookup failure, such as a missing field or a non-numeric direction, is
            // rethrown as a generic exception that ends this coroutine; the original exception is
            // not kept.
            throw new System.Exception("Json error......");
        }

        switch (m_targetType)
        {
            case "AssetBundle":
                // Downloads again when the target differs from the last bundle scan, on the first
                // scan, or when modelObj is gone; a destroyed GameObject compares equal to null in
                // Unity, so a model removed by RefreshDownLoader also forces a download. Otherwise
                // the existing model goes back onto the target.
                if (m_targetName != lastModelName || lastModelName == string.Empty || modelObj == null)
                {
                    if (modelObj != null)
                    {
                        GameObject.Destroy(modelObj); isShowingModel = false;
                        modelObj = null;
                    }
                    Debug.Log("和上次扫描的模型不是同一个");
                    StartCoroutine(downLoadAsset());
                }
                else
                {
                    Debug.Log("和上次扫描的模型是同一个");
                    MoveModelToTarget();
                }
                // Recorded after either branch so the next scan of the same target can reuse the
                // model.
                lastModelName = m_targetName;
                break;
            case "ModelShow":
                // Leaves this scene for the model-show scene without touching the current model.
                GoModelShow();
                break;
            case "Image":
                if (modelObj != null)
                {
                    GameObject.Destroy(modelObj); isShowingModel = false;
                    modelObj = null;
                }
                StartCoroutine(downLoadImage());
                break;
            case "Video":
                if (modelObj != null)
                {
                    GameObject.Destroy(modelObj); isShowingModel = false;
                    modelObj = null;
                }
                PlayVideo();
                break;
            default:
                if (modelObj != null)
                {
                    GameObject.Destroy(modelObj); isShowingModel = false;
                    modelObj = null;
                }
                // Any other type value goes to the web page path, which treats the type string
                // itself as the address.
                PlayWebViewer();
                break;
        }

        Debug.Log("StartDownLoader() called..............");
        yield break;
    }

    /// <summary>
    /// Cancels whatever the current scan shows and frees the state for the next scan. Coroutines
    /// only resume after this returns, so they see Idle rather than canceling; their checks still
    /// stop them because Idle is not Progressing, unless a new scan has already claimed the state.
    /// </summary>
    private void RefreshDownLoader()
    {	//显示扫描按钮
        closeRecoBtn.SetActive(true);
        curDownLoadState = DownLoadingStates.canceling;

        m_bShowProgressCircle = false;

        m_btnUrl.SetActive(false);

        // Found by the name ShowModel gives the instance; modelObj itself keeps referring to the
        // destroyed object.
        GameObject go = GameObject.Find("wwwModel");

        if (go != null)
        {
            GameObject.Destroy(go); isShowingModel = false;
            Debug.Log("wwwModel is destroyed........");
        }

        m_Plane.SetActive(false);
        Debug.Log("image plan is disable........");

        if (m_VideoManager != null)
        {
            GameObject.Destroy(m_VideoManager.gameObject);
            Debug.Log("m_vidioManager is destroyed........");
        }

        if (null != m_AudioSrc)
        {
            m_AudioSrc.Stop();
            m_AudioSrc.clip = null;
        }

        curDownLoadState = DownLoadingStates.Idle;
        Debug.Log("RefreshDownLoader() called...........");
        Debug.Log("DownLoadingStates.Idle............");
    }

    /// <summary>
    /// Started by FixedUpdate once the bundle request in curWWW is done. It loads the asset named
    /// after the target, places an instance, starts the main sound and then, when both tap sound
    /// paths are set, loads the left and right tap clips one after another before making the parts
    /// tappable.
    /// </summary>
    IEnumerator ShowModel()
    {
        Debug.Log("ShowModel==========================");
        AssetBundle bundle = curWWW.assetBundle;

        if (bundle != null)
        {
            //按目标名异步加载模型
            AssetBundleRequest request = bundle.LoadAssetAsync(m_targetName, typeof(GameObject));
            yield return request;
            GameObject modelFbx = request.asset as GameObject;
            if (modelFbx == null)
            {
                // Unload(false) frees the bundle's own data while keeping loaded objects, as is
                // also done after instantiation below.
                bundle.Unload(false);
                m_bShowProgressCircle = false;
                yield break;
            }
            modelDefaultRote = modelFbx.transform.localEulerAngles;
            modelObj = GameObject.Instantiate<GameObject>(modelFbx);
            // Yielding a plain object waits one frame before the model is named and placed.
            yield return modelObj;
            modelObj.name = "wwwModel";
            modelObj.tag = "wwwModel";
            //当target出现时，模型放到target上
            if (transform.GetComponent<Vuforia.CustomTrackableHandler>().isTrackingFound)
            {
                // Parented to the target when it is tracked, otherwise to the camera anchor, then
                // reset to the parent's origin with unit scale and its bundle rotation.
                modelObj.transform.parent = transform;
            }
            //当target不在屏幕上时，模型放到相机锚点上
            else
            {
                modelObj.transform.parent = modelAnchor;
            }
            modelObj.transform.localPosition = new Vector3(0, 0, 0);
            modelObj.transform.localEulerAngles = modelDefaultRote;
            modelObj.transform.localScale = new Vector3(1, 1, 1);
            // The anchor is tilted about X by the record's direction, so 90 turns it by 90
            // degrees; this is set even when the model hangs on the target.
            modelAnchor.localEulerAngles = new Vector3(arData.direction, 0, 0);
            //模型可以拖放等触碰功能
            touchModel.SetModel(modelObj.transform);
            Log("Loading Obj!!!");
            bundle.Unload(false);

            PlaySound();

            // The bundle request is disposed before curWWW is reused for the sound downloads.
            curWWW.Dispose();
            Debug.Log("assetBundle Unload!!!!");
            //导视音效
            if (arData.soundLeftPath != string.Empty && arData.soundRightPath != string.Empty)
            {
                if (curDownLoadState != DownLoadingStates.Progressing)
                {
                    Debug.Log("yield break");
                    yield break;
                }

                //下载XML返回的单击左侧的声效
                curWWW = new WWW(MonoSingleton<JsonDataRead>.Instance.DataPath + arData.soundLeftPath);

                yield return curWWW;

                // A response with empty text counts as a missing clip; the coroutine then ends
                // with the spinner hidden and no colliders added.
                if (curWWW != null && !string.IsNullOrEmpty(curWWW.text))//如果声效存在
                {
                    leftTapAudio = curWWW.audioClip;//将音效记录
                }
                else
                {
                    Debug.Log("No left sound...");
                    m_bShowProgressCircle = false;
                    yield break;//如果声效不存在，跳出协程
                }

                if (curDownLoadState != DownLoadingStates.Progressing)
                {
                    Debug.Log("yield break");
                    yield break;//如果单机状态还没结束，跳出协程
                }

                //下载xml返回的单击右侧的音效
                curWWW = new WWW(MonoSingleton<JsonDataRead>.Instance.DataPath + arData.soundRightPath);

                yield return curWWW;

                if (curDownLoadState != DownLoadingStates.Progressing)
                {
                    Debug.Log("yield break");
                    m_bShowProgressCircle = false;
                    yield break;//如果单机状态还没结束，跳出协程
                }
                if (curWWW != null && !string.IsNullOrEmpty(curWWW.text))//如果声效存在
                {
                    rightTapAudio = curWWW.audioClip;//将音效记录
                }
                else
                {
                    Debug.Log("no right sound...");
                    m_bShowProgressCircle = false;
                    yield break;//如果声效不存在
                }

                // Colliders go on each direct child so the raycast in FixedUpdate can hit a part;
                // the children's sibling order decides left or right sound. They are only added
                // once both clips loaded.
                foreach (Transform t in modelObj.transform)
                {
                    t.gameObject.AddComponent<BoxCollider>();
                }
                m_bShowProgressCircle = false;
            }

            Debug.Log(" downLoadAsset End!!!");

            m_bShowProgressCircle = false;

            // The link button appears only when the record has a site URL.
            if (!string.IsNullOrEmpty(arData.url))
            {
                m_btnUrl.SetActive(true);
            }
        }
        else
        {
            Log("Error:assetBundle InValid !!!!!!!!!!!!!!!!!!!!!!!");
            m_bShowProgressCircle = false;
            yield break;
        }
    }

    /// <summary>
    /// 当云扫描结束时，模型回到相机坐标系中间
    /// </summary>
    private void MoveModelToCamera()
    {
        // Uses the same pose reset as ShowModel and hands the model to touch handling; the state
        // below becomes Idle even with no model, letting a waiting scan start.
        if (modelObj != null)
        {
            modelObj.transform.parent = modelAnchor;
            modelObj.transform.localPosition = new Vector3(0, 0, 0);
            modelObj.transform.localEulerAngles = modelDefaultRote;
            modelObj.transform.localScale = new Vector3(1, 1, 1);
            modelAnchor.localEulerAngles = new Vector3(arData.direction, 0, 0);
            Debug.Log("关闭云扫描===============");
            canScroll = true;
            touchModel.SetModel(modelObj.transform);
        }
        //下载状态置于空闲
        curDownLoadState = DownLoadingStates.Idle;
    }

    /// <summary>
    /// 当图像目标出现时，将模型放到图像目标中
    /// </summary>
    private void MoveModelToTarget()
    {
        // Used when the same bundle target is scanned again: the model returns to the target's
        // origin in its bundle rotation and touch handling is detached.
        if (modelObj!=null)
        {
            modelObj.transform.parent = transform;
            modelObj.transform.localPosition = new Vector3(0, 0, 0);
            modelObj.transform.localEulerAngles = modelDefaultRote;
            modelObj.transform.localScale = new Vector3(1, 1, 1);
            
        }
        canScroll = false;
        touchModel.SetModel(null);
    }

    /// <summary>
    /// Appends each message to strMsg as a running log and also writes it to the console.
    /// </summary>
    private void Log(string strLog)
    {
        strMsg = strMsg + strLog + Environment.NewLine;
        Debug.Log(strLog);
    }

    //single 0 左 ，1 右
    private void PlaySound(int sound_id)
    {
        // Ids other than 0 and 1 play nothing.
        switch (sound_id)
        {
            case 0:
                m_AudioSrc.PlayOneShot(leftTapAudio);
                break;
            case 1:
                m_AudioSrc.PlayOneShot(rightTapAudio);
                break;

            default:
                break;
        }
    }


    private void PlaySound()
    {
        // A clip is assigned only when the new request already yields a non-null audioClip; once
        // assigned, FixedUpdate restarts it whenever it stops.
        if (!string.IsNullOrEmpty(arData.soundPath))
        {

            WWW wwwSound = new WWW(MonoSingleton<JsonDataRead>.Instance.DataPath + arData.soundPath);

            if (wwwSound.audioClip != null)
            {
                m_AudioSrc.clip = wwwSound.audioClip;
                m_AudioSrc.Play();
            }
        }
    }

    /// <summary>
    /// 浏览模型（详细模型展示）模式
    /// </summary>
    private void GoModelShow()
    {
        // Paths starting with http are used as they are; others are joined to DataPath, so
        // models/a becomes DataPath followed by models/a. The result is stored in
        // JsonDataRead.arModelShowPath before the scene change.
        if (arData.android3D.StartsWith("http"))
        {
            MonoSingleton<JsonDataRead>.Instance.arModelShowPath = arData.android3D;
        }
        else
        {
            MonoSingleton<JsonDataRead>.Instance.arModelShowPath = MonoSingleton<JsonDataRead>.Instance.DataPath + arData.android3D;
        }
        MonoSingleton<CSceneManager>.Instance.LoadScene("ARScene", "ARModelShowScene");
    }

    /// <summary>
    /// Starts the bundle download and returns when it finishes; it does not load the model, since
    /// FixedUpdate sees curWWW done and starts ShowModel.
    /// </summary>
    private IEnumerator downLoadAsset()
    {
        while (!Caching.ready)
        {
            yield return null;
        }

        strOSID = "_Android";

        if (arData.android3D.StartsWith("http"))
        {
            strBundleURL = arData.android3D;
        }
        else
        {
            strBundleURL = MonoSingleton<JsonDataRead>.Instance.DataPath + arData.android3D;
        }

        if (curDownLoadState != DownLoadingStates.Progressing)
        {
            Debug.Log("yield break");
            yield break;
        }

        // Reset here so the finished download of this request starts ShowModel once.
        m_bShowProgressCircle = true;
        isShowingModel = false;

        // Cached by URL and version 1, so a changed bundle at an unchanged URL is served from the
        // cache while the version stays 1.
        WWW www = WWW.LoadFromCacheOrDownload(strBundleURL, 1);

        curWWW = www;

        yield return www;

        // Hiding the spinner on error also keeps FixedUpdate from starting ShowModel for this
        // request.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("www error");
            m_bShowProgressCircle = false;
            yield break;
        }
        if (curWWW == null || !string.IsNullOrEmpty(curWWW.error))
        {
            Debug.Log("www error.......");
            m_bShowProgressCircle = false;
            yield break;
        }

        if (curDownLoadState != DownLoadingStates.Progressing)
        {
            Debug.Log("yield break");
            m_bShowProgressCircle = false;
            yield break;
        }
    }

    /// <summary>
    /// Downloads the record's image and shows it as the texture of m_Plane.
    /// </summary>
    private IEnumerator downLoadImage()
    {
        //To make sure it is actualy reseting and clearing caches when the Caching.CleanCache();
        while (!Caching.ready)
        {
            yield return null;
        }
        if (arData.imagePath.StartsWith("http"))
        {
            m_ImageUrl = arData.imagePath;
        }
        else
        {
            m_ImageUrl = MonoSingleton<JsonDataRead>.Instance.DataPath + arData.imagePath;
        }

        m_bShowProgressCircle = true;

        curWWW = new WWW(m_ImageUrl);
        yield return curWWW;

        // On error a second request is made with DataPath prefixed to the image path; for a
        // relative path that repeats the first URL.
        if (curWWW != null && !string.IsNullOrEmpty(curWWW.error))
        {
            curWWW = new WWW(MonoSingleton<JsonDataRead>.Instance.DataPath + arData.imagePath);
            yield return curWWW;
        }
        if (curWWW == null || !string.IsNullOrEmpty(curWWW.error))
        {
            Debug.Log("www error.......");
            m_bShowProgressCircle = false;
            yield break;
        }

        PlaySound();

        // The previous scan's texture is destroyed before it is replaced.
        if (m_planeTexture != null)
        {
            Destroy(m_planeTexture);
        }
        m_planeTexture = curWWW.texture;
        m_Plane.GetComponent<MeshRenderer>().material.mainTexture = m_planeTexture;

        m_Plane.SetActive(true);

        Log("DownLoader Complete !!!");

        if (!string.IsNullOrEmpty(arData.url))
        {
            m_btnUrl.SetActive(true);
        }
        m_bShowProgressCircle = false;
    }

    /// <summary>
    /// Creates the video player at once; loading and playback belong to MediaPlayerCtrl, and the
    /// spinner stays until FixedUpdate sees the playing state.
    /// </summary>
    private void PlayVideo()
    {
        // 显示进度条
        m_bShowProgressCircle = true;

        if (arData.videoPath.StartsWith("http"))
        {
            m_videoUrl = arData.videoPath;
        }
        else
        {
            m_videoUrl = MonoSingleton<JsonDataRead>.Instance.DataPath + arData.videoPath;
        }
        
        Debug.Log("视频播放地址：" + m_videoUrl);

        // 设置位置与角度
        Vector3 pos = this.gameObject.transform.position;

        // 实例化视频播放器
        m_VideoManager = Instantiate(videoManagerOrg, pos, transform.localRotation);
        // 设置视频文件
        m_VideoManager.m_strFileName = m_videoUrl;
        // 相对targe旋转90°
        m_VideoManager.transform.Rotate(90f, 0f, 0f);
        // 视频作为target子物体显示
        m_VideoManager.transform.parent = this.transform;

        Debug.Log("DownLoader Complete !!!");

        // 隐藏进度条
        if (m_VideoManager.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)   // else FixedUpdate waits for it to play
            m_bShowProgressCircle = false;

        if (!string.IsNullOrEmpty(arData.url))
        {
            m_btnUrl.SetActive(true);
        }
    }

    /// <summary>
    /// 直接webViewr看，需要在ARScene场景使用
    /// </summary>
    private void PlayWebViewer()
    {
        string siteUrl;

        // The address is the target type when that is not empty, otherwise the record's site URL;
        // an empty result stops here.
        if (m_targetType != string.Empty)
        {
            siteUrl = m_targetType;
        }
        else
        {
            siteUrl = arData.url;
        }

        if (siteUrl == string.Empty)
        {
            Debug.Log("empty url.......");
            return;
        }

        // An object named NetworkManager(Clone) from an earlier visit is destroyed first.
        GameObject go = GameObject.Find("NetworkManager(Clone)");

        if (go)
        {
            GameObject.Destroy(go);
            webSite = null;
        }

        webSite = GameObject.Instantiate(webSiteOrg);

        webSite.curWebSiteUrl = siteUrl;

        // Kept across the scene change so the instance and its curWebSiteUrl survive loading
        // WebSiteScene.
        GameObject.DontDestroyOnLoad(webSite);

        Application.LoadLevel("WebSiteScene");

        return;
    }

    public void EscapeWeb()
    {
        // Closes the embedded web view and hides its back button.
        webviewer.CloseWebView();
        m_btnEscapeWeb.SetActive(false);
        m_bWebBrowsing = false;
    }

    /// <summary>
    /// 跳转到指定网址
    /// </summary>
    public void GotoWebSite()
    {
        string siteUrl;

        // Opens the record's site URL like PlayWebViewer, but replaces the kept webSite instance
        // instead of searching by name.
        siteUrl = arData.url;

        if (siteUrl == string.Empty)
        {
            Debug.Log("arData.url is empty .......");
            return;
        }

        if (webSite)
        {
            GameObject.Destroy(webSite);
            webSite = null;
        }

        webSite = GameObject.Instantiate(webSiteOrg);

        webSite.curWebSiteUrl = siteUrl;

        GameObject.DontDestroyOnLoad(webSite);

        Application.LoadLevel("WebSiteScene");
    }

    public void CloseShowModel()
    {
        // Clearing both names makes the next bundle scan download again even for the same target.
        m_targetName = string.Empty;
        lastModelName = string.Empty;
        if (modelObj != null)
        {
            GameObject.Destroy(modelObj); isShowingModel = false;
            modelObj = null;
        }
    }

    /// <summary>
    /// Camera-side parent used for the model when the target is not tracked.
    /// </summary>
    public Transform modelAnchor;

    public Vuforia.CloudRecoBehaviour cloudReco;

    /// <summary>
    /// Receives the model transform for touch handling, or null to detach it.
    /// </summary>
    public TouchModelH touchModel;

    /// <summary>
    /// Scan button, hidden while a scan runs and shown again by RefreshDownLoader.
    /// </summary>
    public GameObject closeRecoBtn;
}
