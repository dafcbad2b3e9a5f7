// Stand-in for Easy Movie Texture's MediaPlayerCtrl: no picture is decoded. It opens m_strFileName
// (a URL through WWW, else a file, absolute or under streamingAssetsPath) and plays when it could read it.
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, PLAYING, PAUSED, ERROR }
	public delegate void VideoFirstFrameReady();

	public string m_strFileName;
	public VideoFirstFrameReady OnVideoFirstFrameReady;

	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	string opened;
	bool pending, pausedByDisable;
	WWW www;

	public MEDIAPLAYER_STATE GetCurrentState() => state;

	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		Open();
	}

	public void Play()
	{
		if (state == MEDIAPLAYER_STATE.PAUSED) state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	// Nothing is decoded, so there is no position to move.
	public void SeekTo(int iSeek) { }

	// Opens the file on the next Update (the name may still be set after enabling), or resumes
	// what OnDisable paused.
	void OnEnable()
	{
		if (pausedByDisable && m_strFileName == opened) state = MEDIAPLAYER_STATE.PLAYING;
		else if (state == MEDIAPLAYER_STATE.NOT_READY || state == MEDIAPLAYER_STATE.ERROR || m_strFileName != opened) pending = true;
		pausedByDisable = false;
	}

	void OnDisable()
	{
		if (state != MEDIAPLAYER_STATE.PLAYING) return;
		state = MEDIAPLAYER_STATE.PAUSED;
		pausedByDisable = true;
	}

	void Update()
	{
		if (pending && !string.IsNullOrEmpty(m_strFileName)) Open();
		if (www != null && www.isDone)
		{
			bool ok = string.IsNullOrEmpty(www.error);
			www = null;
			Opened(ok);
		}
	}

	void Open()
	{
		pending = false;
		opened = m_strFileName ?? "";
		state = MEDIAPLAYER_STATE.NOT_READY;
		www = null;
		if (opened.Contains("://")) www = new WWW(opened);
		else Opened(File.Exists(Path.IsPathRooted(opened) ? opened : Path.Combine(Application.streamingAssetsPath, opened)));
	}

	void Opened(bool ok)
	{
		state = ok ? MEDIAPLAYER_STATE.PLAYING : MEDIAPLAYER_STATE.ERROR;
		Host.Log("video: " + (ok ? "playing " : "cannot open ") + opened);
		if (ok) OnVideoFirstFrameReady?.Invoke();
	}
}
