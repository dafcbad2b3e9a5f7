/*
 * Lets the user pick an image from a grid and view a large version with pinch zooming. Start
 * creates one grid item per imageShowData entry and selects the current index. Selecting sets the
 * title and runs DownloadImage, which fetches the large image through CachedTextureDownloader,
 * fits it to the 640 by 860 view and resets the zoom. While a download runs, Update spins the
 * waiting circle and shows the request's percentage. In every frame with two or more touches,
 * Update turns the change in finger distance into a scale between 1 and 2.
 */
using UnityEngine;
using System.Collections;

public class ImageShowScene : MonoBehaviour
{
    public UITexture curImage;
    public UILabel title;
    public Transform scrollView;
    public ImageShowItem imageShowPrefab;
    public UIGrid grid;

    private Touch oldTouch1;
    private Touch oldTouch2;

    private Transform circle;
    private UILabel percentLabel;
    public GameObject waitingBar;


    private float SCROLL_WIDTH = 640;
    private float SCROLL_HEIGHT = 860;
    private ImageShowItem[] imageItems;
    /// <summary>
    /// True from the start of a large-image request until the image is fitted; during that time
    /// Update hides the image and shows progress.
    /// </summary>
    private bool isDownLoadingImage;
    private int curIndex;
    /// <summary>
    /// The request that Update reads progress from. It is replaced, and the old one disposed, on
    /// each new selection.
    /// </summary>
    private WWW curWWW;
    // Use this for initialization
    void Start()
    {
        circle = waitingBar.GetComponentInChildren<UITexture>().transform;
        percentLabel = waitingBar.GetComponentInChildren<UILabel>();


        int items = JsonDataRead.Instance.imageShowData.Length;
        imageItems = new ImageShowItem[items];
        for (int i = 0; i < items; i++)
        {
            imageItems[i] = Instantiate(imageShowPrefab);
            // Each item gets its index and SelectImage as the callback for choosing it.
            imageItems[i].Init(i, SelectImage);
            imageItems[i].transform.SetParent(grid.transform);
            imageItems[i].transform.localScale = new Vector3(1f, 1f, 1f);
        }
        grid.Reposition();
        // curIndex starts at 0, so the first image loads on entry.
        SelectImage(curIndex);
    }

    // Update is called once per frame
    void Update()
    {
        if (isDownLoadingImage)
        {
            circle.Rotate(0, 0, Time.deltaTime * 20);

            curImage.gameObject.SetActive(false);

            float percent = curWWW.progress * 100f;
            int tempPercent = (int)percent;
            percentLabel.text = tempPercent.ToString() + "%";
        }
        //UI图片添加多点触控算法
        if (Input.touchCount > 1)
        {
            Touch firstTouch = Input.GetTouch(0);
            Touch secondTouch = Input.GetTouch(1);

            // When the second finger lands, both touches become the baseline and no scaling
            // happens this frame.
            if (secondTouch.phase == TouchPhase.Began)
            {

                oldTouch2 = secondTouch;
                oldTouch1 = firstTouch;

                return;
            }

            float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
            float newDistance = Vector2.Distance(firstTouch.position, secondTouch.position);

            float offset = newDistance - oldDistance;

            // Each 200 pixels of change in finger spread adds or removes 1 from the scale;
            // spreading from 300 to 400 pixels adds 0.5.
            float scaleFactor = offset / 200f;
            Vector3 localScale = curImage.transform.localScale;
            Vector3 scale = new Vector3(localScale.x + scaleFactor,
                                        localScale.y + scaleFactor,
                                        localScale.z + scaleFactor);

            // Scale is kept between 1 and 2 on every axis. Only x is tested because all three axes
            // stay equal.
            if (scale.x <= 1)
            {
                //控制图片缩放的图片的规格
                scale.x = 1;
                scale.y = 1;
                scale.z = 1;
            }
            else if (scale.x > 2)
            {
                //控制图片缩放的图片的规格
                scale.x = 2;
                scale.y = 2;
                scale.z = 2;
            }

            curImage.transform.localScale = scale;


            // The current touches become the next frame's baseline, so the change is measured
            // frame by frame.
            oldTouch1 = firstTouch;
            oldTouch2 = secondTouch;
        }

    }

    private void SelectImage(int index)
    {
        curIndex = index;
        // Recenters the image before the new one loads.
        curImage.transform.localPosition = new Vector3(0f, 42, 0f);
        title.text = JsonDataRead.Instance.imageShowData[curIndex].name;
        StartCoroutine(DownloadImage());
    }
    public IEnumerator DownloadImage()
    {
        // Releases the previous selection's request before a new one starts.
        if (curWWW != null)
        {
            curWWW.Dispose();
            curWWW = null;
        }
        string path = JsonDataRead.Instance.imageShowData[curIndex].bigImagePath;
        Debug.Log("创建www链接下载大图,地址：" + path);
        var realPath = string.Empty;
        if (path.StartsWith("http"))
        {
            realPath = path;
        }
        else
        {
            realPath = JsonDataRead.Instance.DataPath + path;
        }
        var www = CachedTextureDownloader.GetCachedWWW(realPath);
        curWWW = www;
        isDownLoadingImage = true;

        waitingBar.SetActive(true);

        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("www error......."+www.error);
            yield break;
        }

        curImage.mainTexture = www.texture;
        // Fits the image inside the 640 by 860 view, whose aspect ratio is about 0.744.
        float aspect = curImage.mainTexture.width / (float)curImage.mainTexture.height;
        float scrollAspect = SCROLL_WIDTH / SCROLL_HEIGHT;

        // An image wider than the view gets full width and a height from its aspect; 1024 by 768
        // becomes 640 by 480.
        if (aspect >= scrollAspect)
        {
            //更改自适应摸式
            curImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            // Free lets width and height be set independently below.
            curImage.aspectRatio = aspect;
            curImage.width = (int)SCROLL_WIDTH;
            curImage.height = (int)(SCROLL_WIDTH / aspect);
        }
        else
        {
            //更改自适应摸式
            curImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            curImage.aspectRatio = aspect;
            // An image taller than the view gets full height and a width from its aspect; 600 by
            // 1200 becomes 430 by 860.
            curImage.height = (int)SCROLL_HEIGHT;
            curImage.width = (int)(SCROLL_HEIGHT * aspect);
        }

        isDownLoadingImage = false;
        waitingBar.SetActive(false);

        // Resets scroll position, zoom and clip offset so each new image starts unzoomed and
        // centered.
        scrollView.localPosition = new Vector3(0, 0, 0);
        curImage.transform.localScale = new Vector3(1f, 1f, 1f);
        scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);

        curImage.gameObject.SetActive(true);
    }


    public void OnClickBack()
    {
        CSceneManager.Instance.GoPrevScene();
    }
}
