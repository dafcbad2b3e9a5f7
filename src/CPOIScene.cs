/*
 * Shows a point of interest as stacked text and images with narration audio in a selectable
 * language. Awake resets the state, defaults the language to "中文" and starts loading the POI data.
 * Once JsonDataRead reports the data as loaded, Update starts InitItems and DownloadMp3 a single
 * time. When both have finished, it hides the spinning circle and shows the buttons. A language
 * change rebuilds the grid and, unless a download is already running, fetches the audio again.
 * Other handlers toggle sound, open the language panel, close the scene or switch to the VR scene.
 */
using UnityEngine;
using System.Collections;
using VR_AR;

public class CPOIScene : MonoSingletonScene<CPOIScene>
{
	public UILabel title;
	public GameObject poiText;
	public GameObject poiImg;
	public UIScrollView scrollView;
	public GameObject circle;
	public GameObject grid;
	public GameObject buttons;

	public AudioSource audio;
	public BoxCollider back;

	public GameObject vrBtn;
	public GameObject soundBtn;
	public UIPopupList popupList;

	public GameObject languagePanel;
	public UILabel curLanguage;

	private bool isDataLoaded = false;
	private bool isMp3Loaded = false;
	private bool isItemInit = false;
	private bool isLoadingMp3 = false;
	private bool isVoiceOn = true;
	private bool isShowLanguagePanel = false;
	/// <summary>
	/// Holds the running grid build so that OnLanguageChange can stop it before starting another.
	/// </summary>
	private Coroutine initItems;

	void Awake ()
	{
		isShowLanguagePanel = false;
		isLoadingMp3 = false;

		isDataLoaded = false;
		isMp3Loaded = false;

		isItemInit = false;

		isVoiceOn = true;

		buttons.SetActive(false);
		vrBtn.SetActive(true);

		// GetContentKey maps this default to "cn", so the first build and the first audio use that
		// content.
		CSceneManager.Instance.selectLanguage = "中文";

		// Update waits for this flag, so clearing it first keeps Update from building from data
		// left by an earlier load.
		JsonDataRead.Instance.bLoadPOIData = false;
		StartCoroutine(JsonDataRead.Instance.LoadPOIData(CSceneManager.Instance.poiId));
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		circle.transform.RotateAround(Vector3.back, Time.deltaTime * 2);
		// Both flags stay true after a language change, so the buttons stay visible while the grid
		// is rebuilt.
		if (isDataLoaded && isMp3Loaded) {

			circle.gameObject.SetActive(false);
			buttons.SetActive(true);

			if(JsonDataRead.Instance.poiData.contentId != string.Empty)
				vrBtn.SetActive(true);
			else
				vrBtn.SetActive(false);

		}
		
		if (JsonDataRead.Instance.bLoadPOIData && !isItemInit)
		{
			title.text = JsonDataRead.Instance.poiData.poiName;
			initItems = StartCoroutine(InitItems());

			Debug.Log("=====================--------------开始下载音频");
			StartCoroutine(DownloadMp3());

			// isItemInit limits this block to one run per scene; later rebuilds come only from
			// OnLanguageChange.
			isItemInit = true;
		}
	}

	void RemoveGridChildren()
	{
		// Destroy takes effect at the end of the frame, so childCount does not shrink while this
		// loop runs.
		for(int i=0;i<grid.transform.childCount;i++)
		{
			GameObject childGo = grid.transform.GetChild(i).gameObject;
			Destroy(childGo);
		}
	}

	IEnumerator InitItems()
	{
		RemoveGridChildren ();

		// Items stack down from y 20 with a 20 gap, e.g. a 100-tall label then a 300-tall image:
		// label at 20, image at -100, posY ends at -420 and totalHeight at 440.
		int totalHeight = 0;
		int lineHeight = 20;
		int posY = lineHeight;
		POI_ITEM_INFO[] itemInfos = JsonDataRead.Instance.poiData.itemInfos;

		for(int i=0;i<itemInfos.Length;i++)
		{
			
			if (itemInfos[i].itemType == "text")
			{
				GameObject contentText = NGUITools.AddChild(grid, poiText);
				UILabel label = contentText.GetComponent<UILabel>();

				string key = GetContentKey();
            
				label.text = itemInfos[i].content[key].ToString();
				contentText.transform.localPosition = new Vector3(0,posY,0);
				posY = posY - label.height - lineHeight;
				totalHeight = totalHeight + label.height + lineHeight;
			}
			else if(itemInfos[i].itemType == "img")
			{
				GameObject contentImg = NGUITools.AddChild(grid, poiImg);
				UITexture img = contentImg.GetComponent<UITexture>();
				string url = URLTool.Instance.GetDownLoadURL(itemInfos[i].content.ToString());
            
				Debug.Log("----------unity---------url:" + url);
				// Waiting here keeps images in content order; a language change may stop the build
				// at this point, leaving the items added so far.
				var www = CachedTextureDownloader.GetCachedWWW(url);
				yield return www;

				img.mainTexture = www.texture;
				img.MakePixelPerfect();
				contentImg.transform.localPosition = new Vector3(0,posY,0);
				posY = posY - img.height - lineHeight;
				totalHeight = totalHeight + img.height + lineHeight;
			}
		}

		// The back collider is 640 wide and twice the content height.
		back.size = new Vector3(640,totalHeight*2,1);
		isDataLoaded = true;

	}

	/// <summary>
	/// Maps the display name of the language to the content key; an unmatched name returns an empty
	/// key.
	/// </summary>
	string GetContentKey()
	{
		string key = string.Empty;
		if (CSceneManager.Instance.selectLanguage == "中文")
			key = "cn";
		else if(CSceneManager.Instance.selectLanguage == "English")
			key = "en";
		else if(CSceneManager.Instance.selectLanguage == "日本語")
			key = "jp";
		else if(CSceneManager.Instance.selectLanguage == "བོད་ཡིག")
			key = "zang";
		else if(CSceneManager.Instance.selectLanguage == "ئۇيغۇر تىلى")
			key = "wei";
		else if(CSceneManager.Instance.selectLanguage == "青少年版")
			key = "young";

		return key;
	}
	
	/// <summary>
	/// isLoadingMp3 marks an active download so a language change does not start a second one.
	/// </summary>
	IEnumerator DownloadMp3()
	{
		isLoadingMp3 = true;
		string key = GetContentKey();
		
		var www = CachedTextureDownloader.GetCachedWWW(URLTool.Instance.GetDownLoadURL(JsonDataRead.Instance.poiData.voiceURL[key].ToString()));
		yield return www;
		// Creates a 3D, streamed clip from the download; autoplay happens only when voice is on,
		// so muting before the load finishes keeps it silent.
		audio.clip = www.GetAudioClip(true, true);
		isMp3Loaded = true;
		Debug.Log("=====================--------------音频下载好开始播放");
		if(isVoiceOn)
			audio.Play();
		isLoadingMp3 = false;
	}
	
	public void OnCloseClick()
	{
		Debug.Log("点击了关闭按钮");
		JsonDataRead.Instance.poiData.subContentId = string.Empty;

		// A return to the QR scene happens once, because lastSceneName is cleared; otherwise
		// isPOIBack tells the start scene where the user came from.
		if(CSceneManager.Instance.lastSceneName == "QRScene")
		{
			CSceneManager.Instance.lastSceneName = string.Empty;
			Application.LoadLevel("QRScene");
		}
		else
		{
			CSceneManager.Instance.isPOIBack = true;
			Application.LoadLevel("StartScene");
		}
	}
	
	public void OnLanguageChange(string selectValue)
	{
		isShowLanguagePanel = false;
		languagePanel.SetActive(false);
		curLanguage.text = selectValue;
		CSceneManager.Instance.selectLanguage = selectValue;

		// Before the first build, only the choice is stored, and the first build and audio then
		// use it.
		if(isItemInit)
		{
			// 设置文本为对应语言
			StopCoroutine(initItems);   // a build still waiting on a picture stops: one build fills the grid
			initItems = StartCoroutine(InitItems());
			
			//设置声音为当前语言
			if(!isLoadingMp3)
			{
				audio.Stop ();
				StartCoroutine(DownloadMp3());
			}
			
		}

	}
	
	public void OnClickLanguage()
	{
		if(!isShowLanguagePanel)
		{
			isShowLanguagePanel = true;
			languagePanel.SetActive(true);
		}
		else
		{
			isShowLanguagePanel = false;
			languagePanel.SetActive(false);
		}
	}

	public void OnSoundClick()
	{
		if(isVoiceOn)
		{
			Debug.Log("关闭声音");
			audio.Stop();
			// isVoiceOn changes together with the audio state, and DownloadMp3 reads it before
			// autoplay.
			soundBtn.GetComponent<UISprite>().spriteName = "sound@2x";
			isVoiceOn = false;
		}
		else
		{
			Debug.Log("开启声音");
			audio.Play();
			soundBtn.GetComponent<UISprite>().spriteName = "nosound@2x";
			isVoiceOn = true;
		}
	}
	
	public void OnVRClick()
	{
		Debug.Log("点击了VR按钮");
		// Load 下一场景
		JsonDataRead.Instance.FindVRIndex(int.Parse(JsonDataRead.Instance.poiData.contentId));
		JsonDataRead.Instance.b3DVR = false;


		// A target of VRScene makes LoadScene skip the fade-out.
		CSceneManager.Instance.LoadScene("POIScene","VRScene");
	}

	void OnGUI()
	{
		new GUIText();
	}
}
