using UnityEngine;
using System.Collections;
using LitJson;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using VR_AR;

/// <summary>
/// Every loader is an IEnumerator, so it only runs when started with StartCoroutine on a
/// MonoBehaviour. Its results appear in the public fields below, and callers read them after the
/// matching callback or flag.
/// </summary>
public class JsonDataRead : MonoSingleton<JsonDataRead>
{
    //首页splash界面图片
    public Texture2D[]	splashTextures;

    //VR ， AR ， 短信分享界面的数据
    public START_INFO[]	startItems;
    /// <summary>
    /// Filled by LoadCurStartItemData and copied into startItems by cloneStartData, so the start
    /// page keeps showing the old items until that copy happens.
    /// </summary>
    public START_INFO[] curStartItems;
    /// <summary>
    /// Filled by LoadHighVRData with nested image, intro and 3D data. Indexed by curHighVRID, which
    /// is an array position and not a server ID.
    /// </summary>
    public VR_AR.VR_INFO[] vrHighItems;
    /// <summary>
    /// Staging copy filled by LoadCurHighVRData, which cloneStartData copies into vrHighItems.
    /// </summary>
    public VR_AR.VR_INFO[] curVRHighItems;
    /// <summary>
    /// Filled by LoadVRData and indexed by curVRID. Unlike vrHighItems, its 3D items also carry six
    /// face image paths.
    /// </summary>
    public VR_AR.VR_INFO[] vrData;
    /// <summary>
    /// Filled by LoadCurVRData. cloneStartData does not copy this array.
    /// </summary>
    public VR_AR.VR_INFO[] curVRData;
    /// <summary>
    /// Filled by LoadARData and indexed by curARID.
    /// </summary>
    public VR_AR.AR_INFO[] arData;
    public VR_AR.AR_INFO[] curARData;
    /// <summary>
    /// Filled by LoadEventData, which sets no completion flag.
    /// </summary>
    public VR_AR.EVENT_INFO[] eventData;
    /// <summary>
    /// Replaced only when LoadPOIData gets a response whose code is "200". Otherwise the previous
    /// record stays.
    /// </summary>
    public VR_AR.POI_INFO poiData;
    /// <summary>
    /// Filled by LoadModelData.
    /// </summary>
    public VR_AR.MODEL_INFO[] modelData;
    /// <summary>
    /// Filled by LoadImageShowData for one VR id at a time.
    /// </summary>
    public VR_AR.IMAGE_SHOW_INFO[] imageShowData;
    /// <summary>
    /// Question list from LoadAllQuestion. The entries hold only id and question, with no answer.
    /// </summary>
    public VR_AR.QA_INFO[] qaData;
    /// <summary>
    /// Single question with its answer, set by LoadAnswer.
    /// </summary>
    public VR_AR.QA_INFO curQAData;

    /// <summary>
    /// Set true at the end of LoadSplashData and of LoadCurHighVRData, and cleared by
    /// cloneStartData. Because two loaders share it, a true value does not say which of them
    /// finished.
    /// </summary>
    public bool bLoadFinished  = false;

    /// <summary>
    /// Index into vrHighItems set by FindHighVRIndex. If no element matches, it keeps its previous
    /// value.
    /// </summary>
    public int curHighVRID = 0;
    /// <summary>
    /// Index into vrData set by FindVRIndex, with the same keep-on-no-match behavior.
    /// </summary>
    public int curVRID = 0;
    /// <summary>
    /// Index into arData set by FindARIndex.
    /// </summary>
    public int curARID = 0;
    public int cur3DID = 0;
    public int curEventID = 0;
	/*
	 * WWW mainWWW;
	 * 下载文件
	 * 
	 */

    public WWW mainWWW;
	// 是否是3d视野
    public  bool b3DVR = false;
	/*
	 * A variable size array. By default, an ArrayList has a capacity of zero;
	 * items added to the ArrayList cause the capacity to grow automatically as required.
	 * 实现一个变长数组类
	 * 第一次加入元素，默认初始长度为0，当加入元素后会增加一个默认长度
	 * 使用时可  需要#import System.Collections
	 * 
	 */
	public ArrayList textureArray;
	public  ArrayList fbxArray;


    public int [] highItemArray;
	/*
	 * arUrl 通过php 从数据库里读取
	 * 返回URL
	 */
    public string	arUrl;

    /// <summary>
    /// Server vrID values returned by LoadPayData for this device, in response order.
    /// </summary>
    public  int[] paidVRIDs;
    public JsonData lastData;

    /// <summary>
    /// Set by LoadHighVRData, LoadVRData and LoadCurVRData alike, so it only means that one of them
    /// has completed.
    /// </summary>
    public bool bLoadVRData = false;
	/// <summary>
	/// Set by both LoadARData and LoadCurARData.
	/// </summary>
	public bool bLoadARData = false;
    /// <summary>
    /// Becomes true once LoadPOIData has parsed a response, whether or not the code was "200". A
    /// failed request leaves it unchanged.
    /// </summary>
    public bool bLoadPOIData = false;
    /// <summary>
    /// Tells apart the two outcomes behind bLoadPOIData: true means the server answered with a code
    /// other than "200".
    /// </summary>
    public bool bPOICodeError = false;

    /// <summary>
    /// The splash "imageName" value from LoadSplashData.
    /// </summary>
    public string splashName = null;

    //是否清空缓存的标志位，0为清空
    public int bCacheClearFlag = 0;

    //4套AR模型的路径
    public string arModelShowPath = null;

    //玩家选取在展示界面的模型序号
    public int selectModelIndex = 0;
	//屏幕高度
    public int SCREEN_HEIGHT;
    /// <summary>
    /// Static prefix for every request. ControllerBaseURL and DataPath copy it when the instance is
    /// created, so changing BasePath later does not change those two fields.
    /// </summary>
    public static string BasePath = "http://content-api.example:800/app/";
    //访问数据库的路径
    public string ControllerBaseURL = BasePath + "index.php/AppInterface/";

    /// <summary>
    /// Prefix joined to the relative image names from the splash response to form download URLs.
    /// </summary>
    public string DataPath = BasePath + "uploads/";
    //串文件路径地址

    public float IMAGE_WIDTH = 512.0f;
    /// <summary>
    /// Target size used by FlipTexture. Both values are cast to int there, so fractional parts are
    /// dropped.
    /// </summary>
    public float IMAGE_HEIGHT = 512.0f;

    public string iosID = "";

	void Start ()
  {
	}

	void Update ()
  {
	}

    /// <summary>
    /// Posts the search keywords and expects an object whose "list" array holds items with "Id" and
    /// "question". qaData is rebuilt from scratch, so an empty list leaves a zero-length array. The
    /// callback is invoked without a null test, so it must not be null.
    /// </summary>
    public IEnumerator LoadAllQuestion(string keywords, Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("keywords", keywords);

        WWW www = new WWW(BasePath + "VrContent/userQuestionList",form);
        yield return www;
        // This endpoint uses a keyed wrapper ("list"), unlike the controller endpoints, which are
        // read through element [0].
        JsonData json = JsonMapper.ToObject(www.text)["list"];

        qaData = new QA_INFO[json.Count];
        for(int i = 0; i < json.Count; i ++)
        {
            qaData[i] = new QA_INFO();
            // "Id" is parsed with int.Parse, so a non-numeric id throws and the callback is never
            // reached.
            qaData[i].id = int.Parse(json[i]["Id"].ToString());
            qaData[i].question = json[i]["question"].ToString();
        }

        callback();
    }

    /// <summary>
    /// Fetches one question by id. The response is an array, and only its first element is read
    /// into a fresh curQAData, including the answer text.
    /// </summary>
    public IEnumerator LoadAnswer(int id, Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("Id", id.ToString());
        WWW www = new WWW(BasePath + "VrContent/getUserAnswer",form);
        yield return www;
        JsonData json = JsonMapper.ToObject(www.text)[0];
        curQAData = new QA_INFO();
        curQAData.id = int.Parse(json["Id"].ToString());
        curQAData.question = json["question"].ToString();
        curQAData.answer = json["answer"].ToString();
        callback();
    }

    /// <summary>
    /// Posts the feedback text with the device identifier as uid. The response body is not read,
    /// and the callback runs once the request completes, whatever the outcome.
    /// </summary>
    public IEnumerator SendFeedback(string content, Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("content", content);
        form.AddField("uid", GetDeviceId());

        WWW www = new WWW(BasePath+"feedback/send",form);
        yield return www;
        callback();
    }

    /// <summary>
    /// Reports the device id, app version, a fixed phoneType of "android" and channelId "0", then
    /// writes the result into VersionManager. The four detail fields are only written when
    /// hasNewVer is true, so otherwise they keep whatever values they had before.
    /// </summary>
    public IEnumerator LoadVersion(Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("phoneId", GetDeviceId());
        Debug.Log("请求版本参数phoneId:" + GetDeviceId());
        form.AddField("phoneType", "android");
        Debug.Log("请求版本参数appVer:" + GetAppVer());
        form.AddField("appVer", GetAppVer());
        Debug.Log("请求版本参数channelId:0");
        form.AddField("channelId", "0");

        WWW www = new WWW(BasePath + "App/getVersion",form);
        yield return www;
        Debug.Log(www.text);
        JsonData json = JsonMapper.ToObject(www.text);
        // The cast needs "hasNewVer" to be a JSON boolean. A string such as "true" would not
        // convert.
        VersionManager.Instance.hasNewVersion = (bool)json["hasNewVer"];
        if(VersionManager.Instance.hasNewVersion)
        {
            VersionManager.Instance.newVersion = json["NewVersion"].ToString();
            VersionManager.Instance.versionURL = json["Url"].ToString();
            VersionManager.Instance.forceUpgrade = (bool)json["forceUpgrade"];
            VersionManager.Instance.tipText = json["msg"].ToString();
        }

        callback();
    }


    /// <summary>
    /// Unity's per-device identifier, used as "uid" in feedback, as "phoneId" in the version check
    /// and, read directly, in LoadPayData.
    /// </summary>
    public string GetDeviceId()
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        return deviceId;
    }

    /// <summary>
    /// Application.version, which is the version string set in the Unity player settings.
    /// </summary>
    public string GetAppVer()
    {
        string appVer = Application.version;
        return appVer;
    }



    /// <summary>
    /// Splash loading runs strictly in sequence: one controller request, six face images downloaded
    /// one after another, then LoadStartItemData. bLoadFinished is set only after all of it, so a
    /// caller polling that flag sees both the splash textures and startItems ready.
    /// </summary>
    public IEnumerator  LoadSplashData()
	{
        // Six slots, one per face, in the order front, back, up, down, right, left (indices 0 to
        // 5), matching the downloads below.
        splashTextures = new Texture2D[6];
        WWW www = new WWW(ControllerBaseURL + "GetSplashData");
        yield return www;
        // The controller returns an array, and only its first object carries the splash settings.
        JsonData json = JsonMapper.ToObject(www.text)[0];
        
        bCacheClearFlag = int.Parse(json["cacheClearFlag"].ToString());
        // A flag of 0 clears Unity's Caching store before any image is fetched, and any other
        // value keeps it. The check runs before the downloads so that those downloads follow the
        // cleared state.
        if(bCacheClearFlag == 0)
        {
            Caching.CleanCache();
        }
        
        string frontImagePath = this.DataPath + json["frontImage"].ToString();
        // Each download is yielded to completion before its texture is read, because the next line
        // reassigns mainWWW.
        mainWWW = CachedTextureDownloader.GetCachedWWW(frontImagePath);
        yield return mainWWW;
        splashTextures[0] = mainWWW.texture;

        string backImagePath = this.DataPath + json["backImage"].ToString();
        mainWWW = CachedTextureDownloader.GetCachedWWW(backImagePath);
        yield return mainWWW;
        splashTextures[1] = mainWWW.texture;

        string upImagePath = this.DataPath + json["upImage"].ToString();
        mainWWW = CachedTextureDownloader.GetCachedWWW(upImagePath);
        yield return mainWWW;
        splashTextures[2] = mainWWW.texture;

        string downImagePath = this.DataPath + json["downImage"].ToString();
        mainWWW = CachedTextureDownloader.GetCachedWWW(downImagePath);
        yield return mainWWW;
        splashTextures[3] = mainWWW.texture;

        string rightImagePath = this.DataPath + json["rightImage"].ToString();
        mainWWW = CachedTextureDownloader.GetCachedWWW(rightImagePath);
        yield return mainWWW;
        splashTextures[4] = mainWWW.texture;

        string leftImagePath = this.DataPath + json["leftImage"].ToString();
        mainWWW = CachedTextureDownloader.GetCachedWWW(leftImagePath);
        yield return mainWWW;
        splashTextures[5] = mainWWW.texture;

        splashName = json["imageName"].ToString();

        // Waiting on the nested coroutine makes startItems complete before bLoadFinished turns
        // true below.
        yield return StartCoroutine(LoadStartItemData());

        bLoadFinished = true;
    }

    // LOAD已经支付的VR场景的ID数组
    public IEnumerator LoadPayData()
    {
        // The device id goes into the URL path. The first element of the response is an array of
        // objects, each with a "vrID". paidVRIDs is replaced even when that array is empty.
        string deviceID = SystemInfo.deviceUniqueIdentifier;
        WWW www = new WWW(ControllerBaseURL + "GetPayData/" + deviceID);
        yield return www;
        JsonData json = JsonMapper.ToObject(www.text)[0];
        int nCount = json.Count;
        paidVRIDs = new int[nCount];
        for(int i = 0; i < nCount; i ++)
        {
            JsonData item = json[i];
            paidVRIDs[i] = int.Parse(item["vrID"].ToString());
        }
    }
    /// <summary>
    /// Reads the start page entries into startItems. "itemID" is stored as text in sContent rather
    /// than parsed, so nothing here constrains it to be numeric.
    /// </summary>
    public IEnumerator LoadStartItemData()
    {
         WWW www = new WWW(ControllerBaseURL + "GetStartPageData");
		 yield return www;
		 JsonData json = JsonMapper.ToObject(www.text)[0];
		 int nCount = json.Count;

		startItems = new START_INFO[nCount];
         for(int i = 0; i < nCount; i ++)
		 {
			JsonData item = json[i];
			startItems[i].nType	            = int.Parse(item["type"].ToString());
			startItems[i].sImageFilepath	= item["imageFilePath"].ToString();
			startItems[i].sContent	= item["itemID"].ToString();
            startItems[i].sTitle = item["title"].ToString();
         }
     }

    /// <summary>
    /// Same request and mapping as LoadStartItemData, but into curStartItems, so the live
    /// startItems stay untouched until cloneStartData.
    /// </summary>
    public IEnumerator LoadCurStartItemData()
    {
        WWW www = new WWW(ControllerBaseURL + "GetStartPageData");
        yield return www;
        JsonData json = JsonMapper.ToObject(www.text)[0];
        int nCount = json.Count;

        curStartItems = new START_INFO[nCount];
        for (int i = 0; i < nCount; i++)
        {
            JsonData item = json[i];
            curStartItems[i].nType = int.Parse(item["type"].ToString());
            curStartItems[i].sImageFilepath = item["imageFilePath"].ToString();
            curStartItems[i].sContent = item["itemID"].ToString();
            curStartItems[i].sTitle = item["title"].ToString();
        }
    }

    /// <summary>
    /// Two-step fetch: GetAuto's raw body is appended as a path segment to GetVRData, and each
    /// returned item then needs three more sequential requests (image sets, intro images, 3D
    /// items). For n items that makes 2 + 3n requests; for example, 4 items take 14 round trips
    /// before bLoadVRData is set.
    /// </summary>
    public IEnumerator LoadHighVRData()
    {
        WWW www = new WWW(ControllerBaseURL + "GetAuto");
        yield return www;

        www = new WWW(ControllerBaseURL + "GetVRData/" + www.text);
        yield return www;

        Debug.Log("GETVRDATA======" + www.text);

        JsonData json = JsonMapper.ToObject(www.text)[0];
        int nCount = json.Count;

        vrHighItems = new VR_INFO[nCount];
        for (int i = 0; i < nCount; i++)
        {
            JsonData item = json[i];
            vrHighItems[i].nID = int.Parse(item["Id"].ToString());
            vrHighItems[i].sName = item["name"].ToString();
            vrHighItems[i].sPlace = item["place"].ToString();
            vrHighItems[i].sPrice = item["price"].ToString();
            vrHighItems[i].sPhoneNumber = item["phoneNumber"].ToString();
            vrHighItems[i].sDescription = item["description"].ToString();
            // Combines both season fields into one display string. For example, time1 "4-10" and
            // time2 "11-3" become "旺季: 4-10    淡季: 11-3".
            vrHighItems[i].sTime = "旺季: " + item["time1"].ToString() + "    淡季: " + item["time2"].ToString();
            vrHighItems[i].sImageFilePath = item["imageFilePath"].ToString();
            vrHighItems[i].sSoundFilePath = item["soundFilePath"].ToString();
            vrHighItems[i].sBGSoundFilePath = item["bgSoundFilePath"].ToString();
            vrHighItems[i].sTitle = item["title"].ToString();
            vrHighItems[i].nViewCount = int.Parse(item["viewCount"].ToString());
            vrHighItems[i].nLikeCount = int.Parse(item["likeCount"].ToString());
            vrHighItems[i].signFilePath = item["signFilePath"].ToString();
            // The purchase price comes from "paid" as a double, while sPrice keeps "price" as
            // display text, so the two may differ.
            vrHighItems[i].itemPrice = double.Parse(item["paid"].ToString());
            vrHighItems[i].itemName = item["productName"].ToString();
            vrHighItems[i].iosItemID = item["iosItemID"].ToString();


            // Follow-up requests are keyed by the server nID parsed above, not by the loop index.
            www = new WWW(ControllerBaseURL + "GetVRImageData/" + vrHighItems[i].nID);
            yield return www;
            JsonData jsonImage = JsonMapper.ToObject(www.text)[0];
            int nImageCount = jsonImage.Count;

            // Each image set holds six cube-face paths plus an intro image and a sound path. This
            // loader does not read imageName, whereas LoadVRData does.
            vrHighItems[i].vrImages = new VRIMAGE_INFO[nImageCount];
            for (int j = 0; j < nImageCount; j++)
            {
                JsonData itemImage = jsonImage[j];
                vrHighItems[i].vrImages[j].introImageFilePath = itemImage["introImageFilePath"].ToString();
                vrHighItems[i].vrImages[j].frontImagePath = itemImage["frontImage"].ToString();
                vrHighItems[i].vrImages[j].backImagePath = itemImage["backImage"].ToString();
                vrHighItems[i].vrImages[j].upImagePath = itemImage["upImage"].ToString();
                vrHighItems[i].vrImages[j].downImagePath = itemImage["downImage"].ToString();
                vrHighItems[i].vrImages[j].rightImagePath = itemImage["rightImage"].ToString();
                vrHighItems[i].vrImages[j].leftImagePath = itemImage["leftImage"].ToString();
                vrHighItems[i].vrImages[j].soundPath = itemImage["sound"].ToString();
            }

            // The intro gallery is a separate list of plain image paths, stored per item.
            www = new WWW(ControllerBaseURL + "GetVRIntroImages/" + vrHighItems[i].nID);
            yield return www;
            JsonData jsonIntro = JsonMapper.ToObject(www.text)[0];
            nImageCount = jsonIntro.Count;

            vrHighItems[i].sIntroImagePath = new string[nImageCount];
            for (int j = 0; j < nImageCount; j++)
            {
                JsonData itemImage = jsonIntro[j];
                vrHighItems[i].sIntroImagePath[j] = itemImage["imageFilePath"].ToString();
            }

            // The 3D items here get name, description, image, sound and bundle paths but no face
            // images, unlike the 3D items in LoadVRData.
            www = new WWW(ControllerBaseURL + "GetVR3DData/" + vrHighItems[i].nID);
            yield return www;
            JsonData json3D = JsonMapper.ToObject(www.text)[0];
            int n3DCount = json3D.Count;

            vrHighItems[i].vr3DItems = new VR3D_INFO[n3DCount];
            for (int j = 0; j < n3DCount; j++)
            {
                JsonData item3D = json3D[j];
                vrHighItems[i].vr3DItems[j].nID = int.Parse(item3D["Id"].ToString());
                vrHighItems[i].vr3DItems[j].sName = item3D["name"].ToString();
                vrHighItems[i].vr3DItems[j].sDescription = item3D["description"].ToString();
                vrHighItems[i].vr3DItems[j].sMainImageFilePath = item3D["mainImageFilePath"].ToString();
                vrHighItems[i].vr3DItems[j].sMenuImageFilePath = item3D["menuImageFilePath"].ToString();
                vrHighItems[i].vr3DItems[j].sSoundFilePath = item3D["soundFilePath"].ToString();
                vrHighItems[i].vr3DItems[j].sAssetBundlePath = item3D["androidFilePath"].ToString();
                vrHighItems[i].vr3DItems[j].sAssetBundlePath = item3D["androidFilePath"].ToString();
            }
        }

        bLoadVRData = true;
    }

    /// <summary>
    /// Mirrors LoadHighVRData into curVRHighItems but signals with bLoadFinished instead of
    /// bLoadVRData. cloneStartData checks that flag before it copies.
    /// </summary>
    public IEnumerator LoadCurHighVRData()
    {
        WWW www = new WWW(ControllerBaseURL + "GetAuto");
        yield return www;

        www = new WWW(ControllerBaseURL + "GetVRData/" + www.text);
        yield return www;

        JsonData json = JsonMapper.ToObject(www.text)[0];
        int nCount = json.Count;

        curVRHighItems = new VR_INFO[nCount];
        for (int i = 0; i < nCount; i++)
        {
            JsonData item = json[i];
            curVRHighItems[i].nID = int.Parse(item["Id"].ToString());
            curVRHighItems[i].sName = item["name"].ToString();
            curVRHighItems[i].sPlace = item["place"].ToString();
            curVRHighItems[i].sPrice = item["price"].ToString();
            curVRHighItems[i].sPhoneNumber = item["phoneNumber"].ToString();
            curVRHighItems[i].sDescription = item["description"].ToString();
            curVRHighItems[i].sTime = "旺季: " + item["time1"].ToString() + "    淡季: " + item["time2"].ToString();
            curVRHighItems[i].sImageFilePath = item["imageFilePath"].ToString();
            curVRHighItems[i].sSoundFilePath = item["soundFilePath"].ToString();
            curVRHighItems[i].sBGSoundFilePath = item["bgSoundFilePath"].ToString();
            curVRHighItems[i].sTitle = item["title"].ToString();
            curVRHighItems[i].nViewCount = int.Parse(item["viewCount"].ToString());
            curVRHighItems[i].nLikeCount = int.Parse(item["likeCount"].ToString());
            curVRHighItems[i].signFilePath = item["signFilePath"].ToString();
            curVRHighItems[i].itemPrice = double.Parse(item["paid"].ToString());
            curVRHighItems[i].itemName = item["productName"].ToString();
            curVRHighItems[i].iosItemID = item["iosItemID"].ToString();


            www = new WWW(ControllerBaseURL + "GetVRImageData/" + curVRHighItems[i].nID);
            yield return www;
            JsonData jsonImage = JsonMapper.ToObject(www.text)[0];
            int nImageCount = jsonImage.Count;

            curVRHighItems[i].vrImages = new VRIMAGE_INFO[nImageCount];
            for (int j = 0; j < nImageCount; j++)
            {
                JsonData itemImage = jsonImage[j];
                curVRHighItems[i].vrImages[j].introImageFilePath = itemImage["introImageFilePath"].ToString();
                curVRHighItems[i].vrImages[j].frontImagePath = itemImage["frontImage"].ToString();
                curVRHighItems[i].vrImages[j].backImagePath = itemImage["backImage"].ToString();
                curVRHighItems[i].vrImages[j].upImagePath = itemImage["upImage"].ToString();
                curVRHighItems[i].vrImages[j].downImagePath = itemImage["downImage"].ToString();
                curVRHighItems[i].vrImages[j].rightImagePath = itemImage["rightImage"].ToString();
                curVRHighItems[i].vrImages[j].leftImagePath = itemImage["leftImage"].ToString();
                curVRHighItems[i].vrImages[j].soundPath = itemImage["sound"].ToString();
            }

            www = new WWW(ControllerBaseURL + "GetVRIntroImages/" + curVRHighItems[i].nID);
            yield return www;
            JsonData jsonIntro = JsonMapper.ToObject(www.text)[0];
            nImageCount = jsonIntro.Count;

            curVRHighItems[i].sIntroImagePath = new string[nImageCount];
            for (int j = 0; j < nImageCount; j++)
            {
                JsonData itemImage = jsonIntro[j];
                curVRHighItems[i].sIntroImagePath[j] = itemImage["imageFilePath"].ToString();
            }

            www = new WWW(ControllerBaseURL + "GetVR3DData/" + curVRHighItems[i].nID);
            yield return www;
            JsonData json3D = JsonMapper.ToObject(www.text)[0];
            int n3DCount = json3D.Count;

            curVRHighItems[i].vr3DItems = new VR3D_INFO[n3DCount];
            for (int j = 0; j < n3DCount; j++)
            {
                JsonData item3D = json3D[j];
                curVRHighItems[i].vr3DItems[j].nID = int.Parse(item3D["Id"].ToString());
                curVRHighItems[i].vr3DItems[j].sName = item3D["name"].ToString();
                curVRHighItems[i].vr3DItems[j].sDescription = item3D["description"].ToString();
                curVRHighItems[i].vr3DItems[j].sMainImageFilePath = item3D["mainImageFilePath"].ToString();
                curVRHighItems[i].vr3DItems[j].sMenuImageFilePath = item3D["menuImageFilePath"].ToString();
                curVRHighItems[i].vr3DItems[j].sSoundFilePath = item3D["soundFilePath"].ToString();
                curVRHighItems[i].vr3DItems[j].sAssetBundlePath = item3D["androidFilePath"].ToString();
                curVRHighItems[i].vr3DItems[j].sAssetBundlePath = item3D["androidFilePath"].ToString();
            }

        }
        bLoadFinished = true;
    }

    /// <summary>
    /// Replaces the live start-page and high-VR arrays with the staged ones, but only after
    /// bLoadFinished is set. Both curStartItems and curVRHighItems must already be filled, because
    /// Clone is called on each. Array.Clone is shallow: nested arrays such as vrImages are shared
    /// with the staged copies, not duplicated.
    /// </summary>
    public void cloneStartData()
    {
        if(bLoadFinished)
        {
            startItems = (START_INFO[])curStartItems.Clone();
            vrHighItems = (VR_INFO[])curVRHighItems.Clone();
            // Clearing the flag means that a second call does nothing until another loader sets it
            // again.
            bLoadFinished = false;
        }
    }

    /// <summary>
    /// Loads the full VR list (GetVRData with no suffix) with fewer top-level fields than the high
    /// list. Each item gets only two follow-up requests, image sets and 3D items, so n items take 1
    /// + 2n requests.
    /// </summary>
    public IEnumerator LoadVRData()
    {
		 WWW www = new WWW(ControllerBaseURL + "GetVRData");
		 yield return www;
         Debug.Log(www.text);
		 JsonData json = JsonMapper.ToObject(www.text)[0];
		 int nCount = json.Count;

		vrData = new VR_INFO[nCount];
         for(int i = 0; i < nCount; i ++)
		 {
			JsonData item = json[i];
			vrData[i].nID                  = int.Parse(item["Id"].ToString());
			vrData[i].sImageFilePath	   = item["imageFilePath"].ToString();
			vrData[i].sTitle			   = item["title"].ToString();
			vrData[i].itemPrice			   = double.Parse(item["paid"].ToString());
			vrData[i].itemName			   = item["productName"].ToString();
			vrData[i].iosItemID			   = item["iosItemID"].ToString();
            vrData[i].sBGSoundFilePath = item["bgSoundFilePath"].ToString();

			// Image sets for one VR item. Unlike the high list, imageName is read here as well.
			www = new WWW(ControllerBaseURL + "GetVRImageData/" + vrData[i].nID);
			yield return www;
			JsonData jsonImage = JsonMapper.ToObject(www.text)[0];
			int     nImageCount = jsonImage.Count;

			 vrData[i].vrImages = new VRIMAGE_INFO[nImageCount];
			 for(int j = 0; j< nImageCount ; j ++)
			 {
				JsonData itemImage                          = jsonImage[j];
				vrData[i].vrImages[j].introImageFilePath	= itemImage["introImageFilePath"].ToString();
                vrData[i].vrImages[j].imageName             = itemImage["imageName"].ToString();
                vrData[i].vrImages[j].frontImagePath		= itemImage["frontImage"].ToString();
                vrData[i].vrImages[j].backImagePath		    = itemImage["backImage"].ToString();
                vrData[i].vrImages[j].upImagePath			= itemImage["upImage"].ToString();
                vrData[i].vrImages[j].downImagePath		    = itemImage["downImage"].ToString();
                vrData[i].vrImages[j].rightImagePath		= itemImage["rightImage"].ToString();
                vrData[i].vrImages[j].leftImagePath		    = itemImage["leftImage"].ToString();
                vrData[i].vrImages[j].soundPath		        = itemImage["sound"].ToString();
			}

            //获取vr3d模型的数据
            www = new WWW(ControllerBaseURL + "GetVR3DData/" + vrData[i].nID);
            yield return www;
            JsonData json3D = JsonMapper.ToObject(www.text)[0];
            int n3DCount = json3D.Count;

            vrData[i].vr3DItems = new VR3D_INFO[n3DCount];
            for (int j = 0; j < n3DCount; j++)
            {
                JsonData item3D = json3D[j];
                vrData[i].vr3DItems[j].nID = int.Parse(item3D["Id"].ToString());
                vrData[i].vr3DItems[j].sName = item3D["name"].ToString();
                vrData[i].vr3DItems[j].sDescription = item3D["description"].ToString();
                vrData[i].vr3DItems[j].sMainImageFilePath = item3D["mainImageFilePath"].ToString();
                vrData[i].vr3DItems[j].sMenuImageFilePath = item3D["menuImageFilePath"].ToString();
                vrData[i].vr3DItems[j].sSoundFilePath = item3D["soundFilePath"].ToString();
                vrData[i].vr3DItems[j].sAssetBundlePath = item3D["androidFilePath"].ToString();
                vrData[i].vr3DItems[j].sAssetBundlePath = item3D["androidFilePath"].ToString();
                // These six face paths exist only on 3D items loaded by this method and by
                // LoadCurVRData.
                vrData[i].vr3DItems[j].frontImagePath         = item3D["frontImage"].ToString();
                vrData[i].vr3DItems[j].backImagePath          = item3D["backImage"].ToString();
                vrData[i].vr3DItems[j].leftImagePath          = item3D["leftImage"].ToString();
                vrData[i].vr3DItems[j].rightImagePath         = item3D["rightImage"].ToString();
                vrData[i].vr3DItems[j].upImagePath            = item3D["upImage"].ToString();
                vrData[i].vr3DItems[j].downImagePath          = item3D["downImage"].ToString();
            }
		}

        bLoadVRData = true;
	}


    /// <summary>
    /// Same mapping as LoadVRData, written into curVRData. It also sets bLoadVRData, so that flag
    /// cannot tell the two loads apart.
    /// </summary>
    public IEnumerator LoadCurVRData()
    {
        WWW www = new WWW(ControllerBaseURL + "GetVRData");
        yield return www;
        JsonData json = JsonMapper.ToObject(www.text)[0];
        int nCount = json.Count;

        curVRData = new VR_INFO[nCount];
        for (int i = 0; i < nCount; i++)
        {
            JsonData item = json[i];
            curVRData[i].nID                = int.Parse(item["Id"].ToString());
            curVRData[i].sImageFilePath     = item["imageFilePath"].ToString();
            curVRData[i].sTitle             = item["title"].ToString();
            curVRData[i].itemPrice          = double.Parse(item["paid"].ToString());
            curVRData[i].itemName           = item["productName"].ToString();
            curVRData[i].iosItemID          = item["iosItemID"].ToString();
            curVRData[i].sBGSoundFilePath   = item["bgSoundFilePath"].ToString();

            www = new WWW(ControllerBaseURL + "GetVRImageData/" + curVRData[i].nID);
            yield return www;
            JsonData jsonImage = JsonMapper.ToObject(www.text)[0];
            int nImageCount = jsonImage.Count;

            curVRData[i].vrImages = new VRIMAGE_INFO[nImageCount];
            for (int j = 0; j < nImageCount; j++)
            {
                JsonData itemImage = jsonImage[j];
                curVRData[i].vrImages[j].introImageFilePath = itemImage["introImageFilePath"].ToString();
                curVRData[i].vrImages[j].imageName          = itemImage["imageName"].ToString();
                curVRData[i].vrImages[j].frontImagePath     = itemImage["frontImage"].ToString();
                curVRData[i].vrImages[j].backImagePath      = itemImage["backImage"].ToString();
                curVRData[i].vrImages[j].upImagePath        = itemImage["upImage"].ToString();
                curVRData[i].vrImages[j].downImagePath      = itemImage["downImage"].ToString();
                curVRData[i].vrImages[j].rightImagePath     = itemImage["rightImage"].ToString();
                curVRData[i].vrImages[j].leftImagePath      = itemImage["leftImage"].ToString();
                curVRData[i].vrImages[j].soundPath          = itemImage["sound"].ToString();
            }

            www = new WWW(ControllerBaseURL + "GetVR3DData/" + curVRData[i].nID);
            yield return www;
            JsonData json3D = JsonMapper.ToObject(www.text)[0];
            int n3DCount = json3D.Count;

            curVRData[i].vr3DItems = new VR3D_INFO[n3DCount];
            for (int j = 0; j < n3DCount; j++)
            {
                JsonData item3D = json3D[j];
                curVRData[i].vr3DItems[j].nID               = int.Parse(item3D["Id"].ToString());
                curVRData[i].vr3DItems[j].sName             = item3D["name"].ToString();
                curVRData[i].vr3DItems[j].sDescription      = item3D["description"].ToString();
                curVRData[i].vr3DItems[j].sMainImageFilePath = item3D["mainImageFilePath"].ToString();
                curVRData[i].vr3DItems[j].sMenuImageFilePath = item3D["menuImageFilePath"].ToString();
                curVRData[i].vr3DItems[j].sSoundFilePath    = item3D["soundFilePath"].ToString();
                curVRData[i].vr3DItems[j].sAssetBundlePath  = item3D["androidFilePath"].ToString();
                curVRData[i].vr3DItems[j].sAssetBundlePath  = item3D["androidFilePath"].ToString();
                curVRData[i].vr3DItems[j].frontImagePath    = item3D["frontImage"].ToString();
                curVRData[i].vr3DItems[j].backImagePath     = item3D["backImage"].ToString();
                curVRData[i].vr3DItems[j].leftImagePath     = item3D["leftImage"].ToString();
                curVRData[i].vr3DItems[j].rightImagePath    = item3D["rightImage"].ToString();
                curVRData[i].vr3DItems[j].upImagePath       = item3D["upImage"].ToString();
                curVRData[i].vr3DItems[j].downImagePath     = item3D["downImage"].ToString();
            }
        }
        bLoadVRData = true;
    }

    /// <summary>
    /// Loads events from GetItemData plus one GetEventData request per event. No flag or callback
    /// is set, so callers must yield on this coroutine to know when eventData is complete.
    /// </summary>
    public IEnumerator LoadEventData()
	{
		 WWW www = new WWW(ControllerBaseURL + "GetItemData");
		 yield return www;
		 JsonData json = JsonMapper.ToObject(www.text)[0];
		 int nCount = json.Count;
		eventData = new EVENT_INFO[nCount];
         for(int i = 0; i < nCount; i ++)
		 {
            JsonData item = json[i];
            eventData[i].nID       = int.Parse(item["Id"].ToString());
            eventData[i].sTitle    = item["title"].ToString();
            eventData[i].sDate     = item["date"].ToString();
            // Links the event to a VR scene by its server id, not by an array index.
            eventData[i].nVRID     = int.Parse(item["vrID"].ToString());

			www = new WWW(ControllerBaseURL + "GetEventData/" + eventData[i].nID);
			yield return www;
			JsonData jsonImage = JsonMapper.ToObject(www.text)[0];
			int     nImageCount = jsonImage.Count;

			eventData[i].eventImages = new IMAGE_INFO[nImageCount];
			for(int j = 0; j< nImageCount ; j ++)
			{
				JsonData itemImage                      = jsonImage[j];
				eventData[i].eventImages[j].sImageFilePath = itemImage["imageFilePath"].ToString();
				eventData[i].eventImages[j].sDescription   = itemImage["description"].ToString();
			}
		}
	}

    /// <summary>
    /// The AR landing URL is read as raw text, not JSON, and stored before the list request. The
    /// list then takes one GetARImageData request per item, 2 + n requests in all.
    /// </summary>
    public IEnumerator LoadARData()
    {
        WWW www = new WWW(ControllerBaseURL + "GetARUrl");
        yield return www;
        arUrl = www.text;

        www = new WWW(ControllerBaseURL + "GetARData");
        yield return www;
        JsonData json = JsonMapper.ToObject(www.text)[0];
        int nCount = json.Count;

        arData = new AR_INFO[nCount];
        for (int i = 0; i < nCount; i++)
        {
            JsonData item = json[i];
            arData[i].nID                   = int.Parse(item["Id"].ToString());
            arData[i].sUrl                  = item["url"].ToString();
            arData[i].sMenuImageFilepath    = item["imageFilePath"].ToString();
            arData[i].sName                 = item["name"].ToString();

            www = new WWW(ControllerBaseURL + "GetARImageData/" + arData[i].nID);
            yield return www;
            JsonData jsonImage = JsonMapper.ToObject(www.text)[0];
            int nImageCount = jsonImage.Count;

            arData[i].arImages = new IMAGE_INFO[nImageCount];
            for (int j = 0; j < nImageCount; j++)
            {
                JsonData itemImage = jsonImage[j];
                arData[i].arImages[j].sImageFilePath = itemImage["imageFilePath"].ToString();
                arData[i].arImages[j].sDescription = itemImage["description"].ToString();
            }
        }
        bLoadARData = true;
    }

    /// <summary>
    /// Fills curARData instead of arData but overwrites the shared arUrl as well, so the live AR
    /// screens see the new URL immediately.
    /// </summary>
    public IEnumerator LoadCurARData()
    {
        WWW www = new WWW(ControllerBaseURL + "GetARUrl");
        yield return www;
        arUrl = www.text;

        www = new WWW(ControllerBaseURL + "GetARData");
        yield return www;
        JsonData json = JsonMapper.ToObject(www.text)[0];
        int nCount = json.Count;

        curARData = new AR_INFO[nCount];
        for (int i = 0; i < nCount; i++)
        {
            JsonData item = json[i];
            curARData[i].nID = int.Parse(item["Id"].ToString());
            curARData[i].sUrl = item["url"].ToString();
            curARData[i].sMenuImageFilepath = item["imageFilePath"].ToString();
            curARData[i].sName = item["name"].ToString();

            www = new WWW(ControllerBaseURL + "GetARImageData/" + curARData[i].nID);
            yield return www;
            JsonData jsonImage = JsonMapper.ToObject(www.text)[0];
            int nImageCount = jsonImage.Count;

            curARData[i].arImages = new IMAGE_INFO[nImageCount];
            for (int j = 0; j < nImageCount; j++)
            {
                JsonData itemImage = jsonImage[j];
                curARData[i].arImages[j].sImageFilePath = itemImage["imageFilePath"].ToString();
                curARData[i].arImages[j].sDescription = itemImage["description"].ToString();
            }
        }
        bLoadARData = true;
    }

    /// <summary>
    /// This endpoint returns a top-level array, so there is no [0] unwrap, unlike the controller
    /// endpoints. The callback is optional here.
    /// </summary>
    public IEnumerator LoadModelData(Action callback)
    {
        WWW www = new WWW(BasePath + "antiques/getAll");
        yield return www;
        JsonData data = JsonMapper.ToObject(www.text);
        modelData = new MODEL_INFO[data.Count];
        for(int i = 0; i < data.Count; i ++)
        {
            JsonData model = data[i];
            modelData[i] = new MODEL_INFO();
            modelData[i].ID = int.Parse(model["id"].ToString());
            modelData[i].name = model["name"].ToString();
            modelData[i].imagePath = model["image"].ToString();
            modelData[i].iosPath = model["ios3d"].ToString();
            modelData[i].androidPath = model["android3d"].ToString();
            modelData[i].description = model["description"].ToString();
        }

        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Posts the VR id and expects an object keyed "List", with a capital L, unlike "list" in
    /// LoadAllQuestion. imageShowData holds only the thumbnails for the last requested id.
    /// </summary>
    public IEnumerator LoadImageShowData(Action callback, string vrId)
    {
        WWWForm form = new WWWForm();
        form.AddField("Id", vrId);
        WWW www = new WWW(BasePath + "VrThumbnails/getVrThumbnails",form);
        yield return www;
        Debug.Log("请求图片数据：" + www.text);
        JsonData data = JsonMapper.ToObject(www.text)["List"];
        imageShowData = new IMAGE_SHOW_INFO[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            JsonData image = data[i];
            imageShowData[i] = new IMAGE_SHOW_INFO();
            imageShowData[i].ID = int.Parse(image["Id"].ToString());
            imageShowData[i].vrID = int.Parse(image["vrId"].ToString());
            imageShowData[i].name = image["pictureName"].ToString();
            imageShowData[i].smallImagePath = image["littlePicture"].ToString();
            imageShowData[i].bigImagePath = image["bigPicture"].ToString();
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Fetches one POI by id in the path. On a transport error it only logs, and both POI flags
    /// keep their previous values. Otherwise the "code" field decides between a full parse and
    /// setting bPOICodeError.
    /// </summary>
    public IEnumerator LoadPOIData(string poiId)
    {
        WWW www = new WWW(BasePath + "iBeacon/getContent/" + poiId);
        yield return www;

        if(www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            JsonData json = JsonMapper.ToObject(www.text);
            // The code is compared as text, so a numeric 200 and a string "200" are handled the
            // same way after ToString.
            string code = json["code"].ToString();
            if (code == "200")
            {
                poiData = new POI_INFO();
                poiData.poiId = json["iBeaconID"].ToString();
                poiData.poiName = json["contentName"].ToString();
                // A null contentID becomes an empty string, so consumers can compare against
                // String.Empty without testing for null.
                if (json["contentID"] != null)
                {
                    poiData.contentId = json["contentID"].ToString();
                }
                else
                {
                    poiData.contentId = String.Empty;
                }

                if (json["subContentID"] != null)
                {
                    poiData.subContentId = json["subContentID"].ToString();
                }
                else
                {
                    poiData.subContentId = String.Empty;
                }

                poiData.voiceURL = json["mp3"];

                JsonData itemJson = json["content"];
                int itemCount = itemJson.Count;
                poiData.itemInfos = new POI_ITEM_INFO[itemCount];

                // Each content entry is typed: "text" takes its value from "cont" and "img" from
                // "url". Any other type is logged and stored with only itemType set, so the array
                // still has itemCount entries.
                for(int i = 0; i < itemCount; i ++)
                {
                    POI_ITEM_INFO itemInfo = new POI_ITEM_INFO();
                    itemInfo.itemType = itemJson[i]["type"].ToString();
                    if(itemJson[i]["type"].ToString() == "text")
                    {
                        itemInfo.content = itemJson[i]["cont"];
                    }
                    else if(itemJson[i]["type"].ToString() == "img")
                    {
                        itemInfo.content = itemJson[i]["url"];
                    }
                    else
                    {
                        Debug.LogError("解析POI数据失败,错误的item类型");
                    }
                    poiData.itemInfos[i] = itemInfo;
                }
                // Both flags are written on success, so an error left over from an earlier bad
                // code is cleared.
                bPOICodeError = false;
                bLoadPOIData = true;
            } 

            else
            {
                // A wrong code still marks loading as done, so pollers stop waiting and check
                // bPOICodeError instead.
                Debug.Log("POICode不正确");
                bPOICodeError = true;
                bLoadPOIData = true;
            }
        }
    }

    /// <summary>
    /// 在vrHighItems中查找vrID对应的元素下标
    /// </summary>
    /// <param name="vrID"></param>
    public void FindHighVRIndex(int vrID)
    {
        // Linear search where the first matching nID wins. If vrID is absent, curHighVRID keeps
        // its previous value; for example, it stays 2 when no element matches.
        for(int i = 0; i < vrHighItems.Length; i ++)
        {
            if(vrHighItems[i].nID == vrID)
            {
                curHighVRID = i;
                break;
            }
        }
    }

    /// <summary>
    /// Same search over vrData, setting curVRID. A missing id leaves the old index in place.
    /// </summary>
    public void FindVRIndex(int vrID)
    {
        for (int i = 0; i < vrData.Length; i++)
        {
            if (vrData[i].nID == vrID)
            {
                curVRID = i;
                break;
            }
        }
    }

    /// <summary>
    /// Same search over arData, setting curARID.
    /// </summary>
    public void FindARIndex(int arID)
    {
        for (int i = 0; i < arData.Length; i++)
        {
            if (arData[i].nID == arID)
            {
                curARID = i;
                break;
            }
        }
    }

    /// <summary>
    /// Sends the server id at vrHighItems[curHighVRID], so FindHighVRIndex must have run first. The
    /// response is not read.
    /// </summary>
    public IEnumerator IncViewCount()
    {
        WWW www = new WWW(ControllerBaseURL + "IncViewCount/" + vrHighItems[curHighVRID].nID.ToString());
        yield return www;
    }

    /// <summary>
    /// Same as IncViewCount but for likes, using the same index.
    /// </summary>
    public IEnumerator IncLikeCount()
    {
        WWW www = new WWW(ControllerBaseURL + "IncLikeCount/" + vrHighItems[curHighVRID].nID.ToString());
        yield return www;
    }

    /// <summary>
    /// 上下左右翻转图片
    /// </summary>
    /// <param name="original"></param>
    /// <returns></returns>
    public Texture2D FlipTexture(Texture2D original)
    {

        // Writes source pixel (i, j) to (width-1-i, height-1-j), which mirrors both axes, a 180
        // degree rotation. On a 4x4 image (0,0) goes to (3,3) and (1,2) goes to (2,1). GetPixel
        // requires the original to be a readable texture.
        Texture2D cloneTexture = new Texture2D(original.width, original.height);
        int i;
        int j;
        
        for (i = 0; i < original.width; i++)
        {
            for (j = 0; j < original.height; j++)
            {
                cloneTexture.SetPixel(original.width - i - 1, original.height - j - 1, original.GetPixel(i, j));
            }
        }
        // Apply uploads the rotated pixels so that GetPixelBilinear below samples the new data.
        cloneTexture.Apply();
        
        // The output is created at the fixed IMAGE_WIDTH by IMAGE_HEIGHT size with mipmaps, so a
        // source of any size is scaled to that size. Level 0 pixels are read in row-major order.
        Texture2D texture = new Texture2D((int)IMAGE_WIDTH, (int)IMAGE_HEIGHT,
                                          cloneTexture.format, true);
        Color[] newColors = texture.GetPixels(0);
        
        // Pixel index i maps to column i % W and row floor(i / W), scaled into 0..1. With W = H =
        // 512, i = 1000 gives column 488 and row 1, sampled at u ≈ 0.953 and v ≈ 0.002.
        float wF = 1.0f / IMAGE_WIDTH;
        float hF = 1.0f / IMAGE_HEIGHT;
        for (i = 0; i < newColors.Length; i++)
            newColors[i] = cloneTexture.GetPixelBilinear(wF * (i % IMAGE_WIDTH),
                                                         hF * Mathf.Floor(i / IMAGE_WIDTH));
        texture.SetPixels(newColors, 0);
        texture.Apply();
        // The intermediate rotated texture is destroyed here, while the resized result is returned
        // and its lifetime is up to the caller.
        Destroy(cloneTexture);
        return texture;
    }


}
