/*
 * Downloads the chosen model's asset bundle and places the model in front of the model camera,
 * where touches rotate and scale it. Awake reads the index chosen in ModelShowMenu. Start sets the
 * title and description, removes any object already named wwwModel and starts DownLoadModel. While
 * the request runs, Update spins the waiting circle and shows the percentage. DownLoadModel clears
 * isDownLoadingModel and hides the bar on every exit path: a failed request, a missing bundle or
 * asset, or a placed model.
 */
using UnityEngine;
using System.Collections;

public class ModelShowScene : MonoBehaviour
{
    public GameObject waitingBar;
    public UIGrid grid;
    public ModelImageItem modelImagePrefab;
    public GameObject uiRoot;
    public GameObject modelCamera;
    public UILabel desc;
    public UILabel title;
    public Transform arrow;

    private Transform circle;
    private UILabel percentLabel;

    private ModelImageItem[] modelItems;
    private int curSelectIndex;
    private bool isDownLoadingModel;
    private WWW www;

    private bool isShow = true;
    void Awake()
    {
        isDownLoadingModel = false;
        curSelectIndex = JsonDataRead.Instance.selectModelIndex;

        circle = waitingBar.GetComponentInChildren<UITexture>().transform;
        percentLabel = waitingBar.GetComponentInChildren<UILabel>();
    }
    // Use this for initialization
    void Start()
    {
        title.text = JsonDataRead.Instance.modelData[curSelectIndex].name;
        // Any object already named wwwModel is destroyed, so only the newly loaded model shows.
        if (GameObject.Find("wwwModel") != null)
        {
            Destroy(GameObject.Find("wwwModel").gameObject);
            desc.text = string.Empty;
        }
        desc.text = JsonDataRead.Instance.modelData[curSelectIndex].description;

        StartCoroutine(DownLoadModel());
    }

    IEnumerator DownLoadModel()
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
        // Only androidPath is used. http URLs are passed as given, and other paths are prefixed
        // with DataPath.
        var path = JsonDataRead.Instance.modelData[curSelectIndex].androidPath;

        Debug.Log("创建www链接,地址：" + path);
        if (path.StartsWith("http"))
        {
            www = CachedTextureDownloader.GetCachedWWW(path);
        }
        else
        {
            www = CachedTextureDownloader.GetCachedWWW(JsonDataRead.Instance.DataPath + path);
        }

        isDownLoadingModel = true;
        waitingBar.SetActive(true);
        yield return www;

        // The asset name is the file name before the first underscore, with .u3d removed. For
        // example, vase_01.u3d gives vase. A name with no underscore is used whole.
        string objName = path.Substring(path.LastIndexOf("/") + 1);
        objName = objName.Replace(".u3d", string.Empty);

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
            string assetName = objName.Split('_')[0];

            Debug.Log("AssetBundle存在,assetName :" + assetName);

            AssetBundleRequest request = bundle.LoadAssetAsync(assetName, typeof(GameObject));
            yield return request;
            GameObject modelFbx = request.asset as GameObject;
            // If the bundle lacks a GameObject with that name, the bundle is unloaded and nothing
            // is shown.
            if (modelFbx == null)
            {
                isDownLoadingModel = false;
                waitingBar.SetActive(false);
                bundle.Unload(false);
                yield break;
            }

            GameObject obj = Instantiate(modelFbx);

            // Yielding a plain object waits one frame before the model is set up.
            yield return obj;

            isDownLoadingModel = false;
            waitingBar.SetActive(false);
            // This is the name Start looks for to remove the model on a later load.
            obj.name = "wwwModel";

            TouchModel touchModel = modelCamera.GetComponent<TouchModel>();
            // TouchModel on the camera receives the transform, so touches rotate and scale this
            // model.
            touchModel.SetModel(obj.transform);

            obj.transform.parent = modelCamera.transform;
            // The model is parented to the camera, 2 units ahead along the camera's local z.
            obj.transform.localPosition = new Vector3(0f, 0f, 2f);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            Debug.Log("Loading Obj!!!");
            // Unload(false) frees the bundle but keeps the instantiated model.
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

    // Update is called once per frame
    void Update()
    {
        if (isDownLoadingModel)
        {
            circle.Rotate(0, 0, Time.deltaTime * 20);

            float percent = www.progress * 100f;
            int tempPercent = (int)percent;
            percentLabel.text = tempPercent.ToString() + "%";
        }
    }

    public void OnBackClick()
    {
        CSceneManager.Instance.LoadScene("ModelShowScene", "ModelShowMenu");
    }

    public void OnArrowFinish()
    {
        if (isShow)
        {
            isShow = false;
            // A y scale of -1 flips the arrow to match isShow.
            arrow.localScale = new Vector3(1, -1, 1);
        }
        else
        {
            isShow = true;
            arrow.localScale = new Vector3(1, 1, 1);
        }
    }
}
