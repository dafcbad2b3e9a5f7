using UnityEngine;
using System.IO;

/// <summary>
/// Intro pages shown on first launch. An empty marker file records that the app has been opened
/// before.
/// </summary>
public class FirstScene : MonoBehaviour {

    public UIScrollView scrollView;
    public Transform redPoint;
    public GameObject[] pages;

    private int curPageCount;

    /// <summary>
    /// Indicator x positions, one for each page. This array and pages must have the same length, or
    /// the lookup below goes out of range.
    /// </summary>
    private float[] pointPos = new float[] { -45, 0, 45 };
    void Awake()
    {
        curPageCount = 0;
        string path = Application.persistentDataPath + "/" + "firstin";

        // When the marker file exists, the intro pages are skipped and WaitScene loads straight
        // away.
        if (File.Exists(path))
        {
            GoIn();
        }
        else
        {
            File.WriteAllBytes(path, new byte[0]);
        }
    }
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private int GetCurPageNum(float posx)
    {
        int pageWidth = 640;
        float offset = pageWidth + posx;

        return (int)((offset - pageWidth) / pageWidth);
    }

    public void GoIn()
    {
        Application.LoadLevel("WaitScene");
    }

	public void ChangePage(bool isRight)
	{
        // Swiping right goes back a page. The index is clamped to 0 at the first page and to the
        // last page at the end.
        if (isRight)
        {
            curPageCount--;
            if (curPageCount < 0)
            {
                curPageCount = 0;
            }
            scrollView.GetComponent<UICenterOnChild>().CenterOn(pages[curPageCount].transform);
        }
        else
        {
            curPageCount++;
            if (curPageCount > (pages.Length - 1))
            {
                curPageCount = (pages.Length - 1);
            }
            scrollView.GetComponent<UICenterOnChild>().CenterOn(pages[curPageCount].transform);
        }

        redPoint.localPosition = new Vector3(pointPos[curPageCount], redPoint.localPosition.y, redPoint.localPosition.z);
    }
}
