/*
 * Shows introductory pages only on the first launch. Awake leaves a marker file in persistent
 * storage and, on any later launch where the file exists, goes straight to the wait scene.
 * ChangePage steps through the pages and moves the red indicator point to match.
 */
using UnityEngine;
using System.IO;

public class FirstScene : MonoBehaviour {

    public UIScrollView scrollView;
    public Transform redPoint;
    public GameObject[] pages;

    private int curPageIndex;

    private float[] pointPos = new float[] { -45, 0, 45 };
    void Awake()
    {
        curPageIndex = 0;
        string path = Application.persistentDataPath + "/" + "firstin";

        if (File.Exists(path))
        {
            GoIn();
        }
        else
        {
            // An empty file is enough, because only its existence is checked.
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

        // Reduces to posx / 640, truncated toward zero; posx = -1280 gives -2.
        return (int)((offset - pageWidth) / pageWidth);
    }

    public void GoIn()
    {
        Application.LoadLevel("WaitScene");
    }

	public void ChangePage(bool isRight)
	{
        if (isRight)
        {
            // isRight moves to the previous page, clamped at the first one.
            curPageIndex--;
            if (curPageIndex < 0)
            {
                curPageIndex = 0;
            }
            scrollView.GetComponent<UICenterOnChild>().CenterOn(pages[curPageIndex].transform);
        }
        else
        {
            curPageIndex++;
            if (curPageIndex > (pages.Length - 1))
            {
                curPageIndex = (pages.Length - 1);
            }
            scrollView.GetComponent<UICenterOnChild>().CenterOn(pages[curPageIndex].transform);
        }

        // pointPos has three entries, so the index must stay below 3.
        redPoint.localPosition = new Vector3(pointPos[curPageIndex], redPoint.localPosition.y, redPoint.localPosition.z);
    }
}
