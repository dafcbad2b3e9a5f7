/*
 * Shows the detail page for the selected 3D item, including its title, description, background
 * image, optional narration and buttons to the 3D or VR view. Start fills the page from
 * JsonDataRead, hides or shifts buttons when paths are empty, and starts the image download, whose
 * progress Update shows until SetTexture flags it done. Detail and OnBackgroundClick move the text
 * panel, and the triangle sprites record which way it is open.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class CVR3DScene : MonoBehaviour
{
	public UISprite m_TirangleUp;
	public UISprite m_TirangleDown;
	public UISprite m_SoundOn;
	public UISprite m_SoundOff;
	public UIPanel m_TextPanel;
	public UIPlayTween m_Tween;
	public UISprite m_3DButton;
	public UISprite m_VRButton;
	public UITexture m_Background;
	public UILabel m_Title;
	public UILabel m_TopTitle;
	public UILabel m_Intro;
	public GameObject m_WaitingBar;
	public UILabel m_ProgressLabel;
	public UITexture m_Circle;
	public UITable m_Table;

	bool m_bLoaded;
	VR_AR.VR3D_INFO vr3DInfo;
	AudioSource m_AudioSrc;
	WWW www;

	IEnumerator Start()
	{
		// Cleared on entry; only GoVRScene sets it, just before loading the VR scene.
		MonoSingleton<JsonDataRead>.Instance.b3DVR = false;
		m_bLoaded = false;
		m_TirangleDown.gameObject.SetActive(false);
		m_SoundOff.gameObject.SetActive(false);

		VR_AR.VR_INFO vrInfo = MonoSingleton<JsonDataRead>.Instance.vrData[MonoSingleton<JsonDataRead>.Instance.curVRID];
		vr3DInfo = vrInfo.vr3DItems[MonoSingleton<JsonDataRead>.Instance.cur3DID];
		m_Title.text = vr3DInfo.sName;
		m_TopTitle.text = vr3DInfo.sName;
		m_Intro.text = vr3DInfo.sDescription;
        StartCoroutine(SetTexture());

		m_AudioSrc = GetComponent<AudioSource>();
		if (vr3DInfo.sSoundFilePath != string.Empty) {
			WWW www = new WWW(MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.sSoundFilePath);
			m_AudioSrc.clip = www.audioClip;
		}
		
		UIPanel panel = GetComponent<UIPanel>();
		m_WaitingBar.transform.localPosition = new Vector2(0, (panel.height - Screen.height) / 2);

		// The clip regions read below are final only after this frame ends.
		yield return new WaitForEndOfFrame();

		UIPanel subPanel = m_Table.GetComponentInParent<UIPanel>();
		m_Table.transform.localPosition = new Vector3(0, subPanel.finalClipRegion.y - 175, 0);
		m_Intro.transform.localPosition = new Vector3(0, m_TextPanel.finalClipRegion.y + 100, 0);

		// With no sound, the sound button is hidden and both view buttons move up 125. With no
		// bundle, the 3D button is hidden and the VR button moves up another 125, closing both
		// gaps.
		if (vr3DInfo.sSoundFilePath == string.Empty) {
			m_SoundOn.gameObject.SetActive(false);
			m_3DButton.transform.localPosition += new Vector3(0, 125, 0);
			m_VRButton.transform.localPosition += new Vector3(0, 125, 0);
		}
		if (vr3DInfo.sAssetBundlePath == string.Empty) {
			m_3DButton.gameObject.SetActive(false);
			m_VRButton.transform.localPosition += new Vector3(0, 125, 0);
		}
		if (vr3DInfo.frontImagePath == string.Empty) {
			m_VRButton.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		m_Circle.transform.RotateAround(Vector3.back, Time.deltaTime * 2);
		if (www != null) {
			m_ProgressLabel.text = ((int)(www.progress * 100)).ToString() + " %";
		}

		if (m_bLoaded) {
			m_WaitingBar.gameObject.SetActive(false);
		}

		// Starts playback whenever the clip is ready and not playing, so it also restarts after it
		// ends. Mute is handled by OnSound.
		if (!m_AudioSrc.isPlaying && m_AudioSrc.clip != null && m_AudioSrc.clip.isReadyToPlay) {
			m_AudioSrc.Play();
		}

		UIScrollView sv = m_TextPanel.GetComponent<UIScrollView>();
		// While the down triangle shows, the panel sits at y 200, and dragging it below that snaps
		// it back.
		if (m_TirangleDown.gameObject.activeSelf && !sv.isDragging) {
			if (sv.transform.localPosition.y < 200) {
				sv.ResetPosition();
			}
		}
	}

	public void Detail()
	{
		m_TirangleUp.gameObject.SetActive(!m_TirangleUp.gameObject.activeSelf);
		m_TirangleDown.gameObject.SetActive(!m_TirangleDown.gameObject.activeSelf);
		if (m_TirangleUp.gameObject.activeSelf) {
			// The up triangle marks the panel moved to y -30, and the down triangle marks y 200.
			TweenPosition.Begin(m_TextPanel.gameObject, 0.4f, new Vector3(0, -30, 0));
			StartCoroutine(InitTextList());
		}
		else {
			TweenPosition.Begin(m_TextPanel.gameObject, 0.4f, new Vector3(0, 200, 0));
		}
	}

	public void OnBackgroundClick()
	{
		// Acts only in the down state: it reverses the tween and switches back to the up state at
		// y -30.
		if (m_TirangleDown.gameObject.activeSelf) {
			m_Tween.Play(false);
			m_TirangleUp.gameObject.SetActive(true);
			m_TirangleDown.gameObject.SetActive(false);
			TweenPosition.Begin(m_TextPanel.gameObject, 0.4f, new Vector3(0, -30, 0));
			StartCoroutine(InitTextList());
		}
	}

	public void GoVR3DMenu()
	{
		MonoSingleton<CSceneManager>.Instance.GoPrevScene();
	}

	public void OnSound()
	{
		m_SoundOn.gameObject.SetActive(!m_SoundOn.gameObject.activeSelf);
		m_SoundOff.gameObject.SetActive(!m_SoundOff.gameObject.activeSelf);
		m_AudioSrc.mute = m_SoundOff.gameObject.activeSelf;
	}

	public void GoVRScene()
	{
		MonoSingleton<JsonDataRead>.Instance.b3DVR = true;
		MonoSingleton<CSceneManager>.Instance.LoadScene("VR3DScene", "VRScene");
	}

	public void Go3DScene()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("VR3DScene", "3DScene");
	}

	IEnumerator InitTextList()
	{
		// Waits 0.5 s, longer than the 0.4 s tween, before zeroing clipOffset so the text starts
		// from its top.
		yield return new WaitForSeconds(0.5f);
		m_TextPanel.clipOffset = Vector2.zero;
	}

	IEnumerator SetTexture()
	{
		// The same www is polled in Update for the progress percentage.
		www = CachedTextureDownloader.GetCachedWWW(MonoSingleton<JsonDataRead>.Instance.DataPath + vr3DInfo.sMainImageFilePath);
		yield return www;
		m_Background.mainTexture = www.texture;

		m_bLoaded = true;
	}
}
