/*
 * Lists every VR entry as a card in a two-column grid and fetches card textures two at a time,
 * starting each next pair only once the previous pair has textures. `Awake` resets the fade,
 * restore control and counters. `Start` waits one frame and builds the cards, and `Update` keeps
 * the scroll view in range and drives the batches. Purchase callbacks from Android payment or
 * store strings record bought IDs in `JsonDataRead` or `PlayerPrefs` and hide the matching card's
 * lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CVRMenu : MonoSingletonScene<CVRMenu>
{
    public CVRItem              itemPrefab;
    public UIScrollView         m_ScrollView;
    public GameObject           m_WaitingBar;
    public GameObject           m_FadeImage;
    public GameObject           m_RestorePurchase;
    public Transform            grid;

    private CVRItem[]           m_Items;

    /// <summary>
    /// Index of the card being bought; the success handlers unlock this card.
    /// </summary>
    public int                  m_nBuyItemID;

    [HideInInspector]
    public int                  DOWNLOAD_COUNT;
    [HideInInspector]
    public int                  curDownloadCount;

    /// <summary>
    /// Read from the `JsonDataRead` singleton when this component is created, so that data must
    /// already be loaded by then.
    /// </summary>
    private int                 ITEM_COUNT = MonoSingleton<JsonDataRead>.Instance.vrHighItems.Length;

    void Awake()
    {
        m_FadeImage.SetActive(false);
        curDownloadCount = 0;
        // Batch size: cards load textures this many at a time.
        DOWNLOAD_COUNT = 2;
    
        m_RestorePurchase.SetActive(false);
        m_RestorePurchase.SetActive(false);
    }

    IEnumerator Start ()
	{
        Screen.orientation = ScreenOrientation.Portrait;

		yield return new WaitForEndOfFrame();
        InitItems();
	}

    void Update()
    {
        // When not being dragged and pulled more than 40 units down, the scroll view snaps back.
        if (!m_ScrollView.isDragging)
        {
            if (m_ScrollView.transform.localPosition.y < -40)
                m_ScrollView.ResetPosition();
        }
		m_WaitingBar.transform.Rotate(Vector3.back, Time.deltaTime * 100);

        // Checks the last batch, indices `curDownloadCount - DOWNLOAD_COUNT` up to
        // `curDownloadCount - 1`. For 5 cards the batches run 0–1, 2–3, then 4, and polling stops
        // once the count reaches 5.
        if (curDownloadCount > 0 && curDownloadCount < ITEM_COUNT)
        {
            bool bDownloaded = true;
            for (int i = curDownloadCount - DOWNLOAD_COUNT; i < curDownloadCount; ++i)
            {
                if (m_Items[i].m_Texture.mainTexture == null)
                {
                    bDownloaded = false;
                    break;
                }
            }

            if (bDownloaded)
            {
                DownloadImages();
            }
        }
    }

    private void InitItems()
    {
        m_Items = new CVRItem[ITEM_COUNT];

        for (int i = 0; i < ITEM_COUNT; ++i)
        {
            m_Items[i] = Instantiate(itemPrefab);
            m_Items[i].transform.SetParent(grid);
            m_Items[i].transform.localScale = Vector2.one;
            m_Items[i].m_nID = i;
            m_Items[i].Init();
            // Each finished texture load calls back into `Reposition`, since card heights change
            // the column layout.
            m_Items[i].loadFinishCall = Reposition;
            if(i < DOWNLOAD_COUNT)
                StartCoroutine(m_Items[i].SetTexture());
        }

        Reposition();

        if (ITEM_COUNT < DOWNLOAD_COUNT)
        {
            curDownloadCount = ITEM_COUNT;
        }
        else
        {
            curDownloadCount = DOWNLOAD_COUNT;
        }
    }

    /// <summary>
    /// Places cards alternately into a left column at x = 0 and a right column at x = 300, each
    /// growing downward by texture height + 34 + 50. A right card 200 tall moves that column's next
    /// y to -284.
    /// </summary>
    public void Reposition()
    {
        int xPos = 0;
        int leftYPos = 0, rightYPos = 0;
        int nMargin = 50;

        for (int i = 0; i < m_Items.Length; ++i)
        {
            if ((i + 1) % 2 == 0)
            {
                xPos = 300;
                m_Items[i].transform.localPosition = new Vector3(xPos, rightYPos, 0.0f);
                rightYPos -= m_Items[i].m_Texture.height + 34 + nMargin;
            }
            else
            {
                xPos = 0;
                m_Items[i].transform.localPosition = new Vector3(xPos, leftYPos, 0.0f);
                leftYPos -= m_Items[i].m_Texture.height + 34 + nMargin;
            }
        }
    }

    public void DownloadImages()
    {
        Debug.Log("Current Download Count : " + curDownloadCount);

        // The next batch is clamped to the card count; with 5 cards and count 4, only card 4
        // starts.
        int nEndItem = curDownloadCount + DOWNLOAD_COUNT;

        if (nEndItem > ITEM_COUNT)
            nEndItem = ITEM_COUNT;

        for (int i = curDownloadCount; i < nEndItem; ++i)
        {
            StartCoroutine(m_Items[i].SetTexture());
        }
        curDownloadCount = nEndItem;
    }

    public void GoStartScene()
    {
        StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadPayData());

        MonoSingleton<CSceneManager>.Instance.GoPrevScene();
    }

    public void PayVRItem(int itemID, string itemName, double itemPrice)
    {
        // Hands the current Android activity and the item details to a static `Call` method on a
        // Java payment class.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass jp = new AndroidJavaClass("com.lorlaren.PELRATIA.wxapi.PayDemoActivity");
        jp.CallStatic("Call", jo, itemID, itemName, itemPrice);
    }

    public void OnPaySuccess(string sVRId)
    {
        string sDeviceID = SystemInfo.deviceUniqueIdentifier;

        Debug.Log("---------------Android Success--------------------");


        List<int> temp = new List<int>();
        temp.AddRange(MonoSingleton<JsonDataRead>.Instance.paidVRIDs);

        // `Int32.Parse` throws on a non-numeric ID, which stops this handler before the card is
        // unlocked.
        temp.Add(Int32.Parse(sVRId));
        
        MonoSingleton<JsonDataRead>.Instance.paidVRIDs = temp.ToArray();

        // Creating the `WWW` sends the request; the result is not waited for.
        WWW www = new WWW(MonoSingleton<JsonDataRead>.Instance.ControllerBaseURL + "AddPayData/" + sDeviceID + "/" + sVRId);

        //前端解锁
        m_Items[m_nBuyItemID].m_LockTexture.gameObject.SetActive(false);
    }

    public void OnPayFail(string ret)
    {

    }

    public void BuyItem(string iosItemID)
    {

    }

    public void ResultBuyItem (string buyResult)
    {
        switch (buyResult)
        {
            case "failIAP":
                Debug.Log("-------------------------------------------------------failed IAP");
                break;
            case "cancelIAP":
                Debug.Log("-------------------------------------------------------cancel IAP");
                break;
            default:
                Debug.Log("-------------------------------------------------------Success: " + buyResult);
                // Each success is stored under the next free "BuyItemID" index, and "BuyItemCount"
                // holds how many are stored.
                int nCount = PlayerPrefs.GetInt("BuyItemCount", 0);
                PlayerPrefs.SetString("BuyItemID" + nCount.ToString(), buyResult);
                nCount++;
                PlayerPrefs.SetInt("BuyItemCount", nCount);
	            m_Items[m_nBuyItemID].m_LockTexture.gameObject.SetActive(false);
                break;
        }

        PlayerPrefs.SetInt("StartState", 1);
    }

    public void LoadingFinished(string str)
    {
        m_FadeImage.SetActive(false);
    }

    public void GetRestoreProductIDList(string result)
    {
        // The first and last ':'-separated pieces are skipped. For example, "x:a:b:" stores "a"
        // and "b" as BuyItemID0 and BuyItemID1 and sets the count to 2.
        string[] resultStrs = result.Split(':');

        for (int i = 1; i < resultStrs.Length - 1; ++i)
        {
            PlayerPrefs.SetString("BuyItemID" + (i - 1).ToString(), resultStrs[i]);
            UnlockItem(resultStrs[i]);
        }

        PlayerPrefs.SetInt("BuyItemCount", (resultStrs.Length - 2));
        PlayerPrefs.SetInt("StartState", 1);
    }

    public void UnlockItem(string itemID)
    {
        // Matches the store ID against each entry's `iosItemID`; card index equals entry index,
        // and only the first match is unlocked.
        for (int i = 0; i < MonoSingleton<JsonDataRead>.Instance.vrHighItems.Length; ++i)
        {
            if (itemID == MonoSingleton<JsonDataRead>.Instance.vrHighItems[i].iosItemID)
            {
                m_Items[i].m_LockTexture.gameObject.SetActive(false);
                break;
            }
        }
    }

    public  void RestorePurchase()
    {

    }
}
