/*
 * One list entry showing a model's name and preview image, taken by index from the JSON data
 * singleton's model list. Init stores the index and callbacks and starts LoadImage, which fetches
 * the image through the cached downloader and scales the widget's height to the texture's aspect
 * ratio. It then resizes the box collider to match, marks the item loaded and calls the finish
 * callback. A click passes the index to the click callback.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 加载模型下载图片Item脚本。
/// </summary>
public class ModelImageItem : MonoBehaviour {

    private int index;
    private WWW www;
    public UITexture m_Image;                   // 显示模型的图片
    public UITexture m_WaitingBar;              // 加载菊花等
    public UILabel modelName;
    private Action<int> clickCall;
    private Action loadFinishCall;

    private bool m_bLoaded; // 是否已加载

    void Start()
    {
        m_WaitingBar.gameObject.SetActive(true);
    }

    void Update()
    {
        // 加载进度条
        if (www != null)
        {
            m_WaitingBar.GetComponent<ProgressBar.ProgressRadialBehaviour>().SetFillerSize(www.progress);
        }

        if (m_bLoaded)
        {
            m_WaitingBar.gameObject.SetActive(false);
        }
    }

    public void Init(int index, Action<int> clickCall, Action loadFinishCall)
    {
        this.index = index;
        this.clickCall = clickCall;
        this.loadFinishCall = loadFinishCall;

        VR_AR.MODEL_INFO info = MonoSingleton<JsonDataRead>.Instance.modelData[index];
        modelName.text = info.name;
        StartCoroutine(LoadImage(info.imagePath));
    }

    IEnumerator LoadImage(string imagePath)
    {
        // Paths starting with "http" are used as they are; others are appended to the data path.
        if (imagePath.StartsWith("http"))
        {
            www =CachedTextureDownloader.GetCachedWWW(imagePath);
        }
        else
        {
            www = CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.DataPath + imagePath);
        }

        yield return www;

        m_Image.mainTexture = www.texture;
        //下载之后动态设置大小
        Debug.Log("下载的图片宽度:" + www.texture.width + ",高度：" + www.texture.height);
        Debug.Log("设置前高度:" + m_Image.height);
       
      
        // Keeps the aspect ratio: a 1000x500 texture in a 250-wide widget gives ratio 4 and height
        // 125.
        float ratio = (float)www.texture.width / m_Image.width;
        int height = (int)(www.texture.height / ratio);


        m_Image.height = height;
        
        Debug.Log("设置后高度:" + m_Image.height);

		GetComponent<BoxCollider>().size = new Vector3(GetComponent<BoxCollider>().size.x,m_Image.height,1);
		// Moving the centre down by half the height makes the collider hang from the item's top
		// edge.
		GetComponent<BoxCollider>().center = new Vector3(GetComponent<BoxCollider>().center.x,-(GetComponent<BoxCollider>().size.y/2),1);

        m_bLoaded = true;

        if (loadFinishCall != null)
        {
            loadFinishCall();
        }
    }

    void OnClick()
    {
        Debug.Log("点击了ModelImageItem" + index);
        if (clickCall != null)
        {
            clickCall(index);
        }
    }
}
