/*
 * Downloads one asset bundle from the path stored in the JSON data singleton, loads a GameObject
 * from it and places a copy in front of the model camera, handing it to the TouchModel component
 * there. Start launches the DownLoadModel coroutine, and while it runs the isDownLoadingModel flag
 * lets Update spin the waiting circle and show the percentage from the shared WWW object. Every
 * exit path of the coroutine clears that flag and hides the waiting bar. The back button returns
 * to the AR scene.
 */
using UnityEngine;
using System.Collections;
using VR_AR;
using System.Collections.Generic;

public class ARModelShowScene :  MonoBehaviour 
{
    #region 数据定义

    // 开始时的预加载项目
    public GameObject waitingBar;       // 等待预加载
    public UIGrid grid;                 // UI列表
    public ModelImageItem modelImagePrefab;             // 模型图片item，在识别前加载所有图片
    
    public GameObject uiRoot;
    public GameObject modelCamera;
    public UILabel desc;
    public UILabel title;

    private Transform circle;
    private UILabel percentLabel;           // 下载进度
    private ModelImageItem[] modelItems;
    private int curSelectIndex;             // 当前选中
    //下载模型
    private bool isDownLoadingModel;        // 是否正在加载模型
    private WWW www;                        // 用于加载模型

    #endregion

    void Awake()
    {
		isDownLoadingModel = false;
		curSelectIndex = 0;

        // Update relies on both of these, so the waiting bar must contain a UITexture and a
        // UILabel among its children.
        circle = waitingBar.GetComponentInChildren<UITexture>().transform;
        percentLabel = waitingBar.GetComponentInChildren<UILabel>();
    }

	void Start()
	{
		StartCoroutine(DownLoadModel());
	}

    
    /// <summary>
    /// 下载模型。
    /// </summary>
    private IEnumerator DownLoadModel()
    {
        // Disposes of any earlier download before a new one replaces it.
        if (www != null)
        {
            www.Dispose();
            www = null;
        }

        string path = MonoSingleton<JsonDataRead>.Instance.arModelShowPath;
        Debug.Log("创建www链接,地址：" + path);
        www =CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.arModelShowPath);

        isDownLoadingModel = true;
        
        waitingBar.SetActive(true);
        yield return www;

        // 获取之后的处理

        string objName = path.Substring(path.LastIndexOf("/") + 1);
        // The bundle name is the last path segment without its .u3d suffix, so "models/lamp_2.u3d"
        // yields "lamp_2".
        objName = objName.Replace(".u3d", "");

        // On a download error the coroutine stops with no model shown.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("www error......." + www.error);
            isDownLoadingModel = false;
            waitingBar.SetActive(false);
            yield break;
        }
		
        AssetBundle bundle = www.assetBundle;
        if (bundle != null)
        {
            // The asset name is the text before the first "_", so "chair_01" loads "chair". A name
            // without "_" is used whole.
            string assetName = objName.Split('_')[0];
            Debug.Log("AssetBundle存在,assetName :" + assetName);
            AssetBundleRequest request = bundle.LoadAssetAsync(assetName, typeof(GameObject));
            yield return request;
            
            GameObject modelFbx = request.asset as GameObject;
            if (modelFbx == null)
            {
                isDownLoadingModel = false;
                waitingBar.SetActive(false);
                // Unloading with false frees the bundle's data but keeps any assets already loaded
                // from it.
                bundle.Unload(false);
                yield break;
            }

            GameObject obj = Instantiate(modelFbx);
            // Yielding the new object waits one frame before it is set up.
            yield return obj;

            // 退出下载并加载场
            isDownLoadingModel = false;
            waitingBar.SetActive(false);

            obj.name = "wwwModel";
            TouchModel touchModel = modelCamera.GetComponent<TouchModel>();
            touchModel.SetModel(obj.transform);
            obj.transform.parent = modelCamera.transform;
            obj.transform.localPosition = new Vector3(0f, 0f, 2f);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            
            Debug.Log("Loading Obj!!!");
            bundle.Unload(false);
            www.Dispose();
            Debug.Log("assetBundle Unload!!!!");
        }
        else
        {
            isDownLoadingModel = false;
            waitingBar.SetActive(false);
        }
    }

    void Update()
    {
        if (isDownLoadingModel)
        {
            circle.Rotate(0f, 0f, Time.deltaTime * 20);
            // progress runs from 0 to 1 and the cast truncates, so 0.734 shows as "73%".
            float p = www.progress * 100;
            int progress = (int)p;
            percentLabel.text = progress.ToString() + "%";
        }
    }

    public void OnBackClick()
    {
        MonoSingleton<CSceneManager>.Instance.LoadScene("ARModelShowScene", "ARScene");
    }
}
