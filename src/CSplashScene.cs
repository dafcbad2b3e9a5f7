/*
 * Runs the splash scene. It builds a cubemap from six splash textures, and after the fade-in delay
 * FixedUpdate lowers and turns the camera group with a slowing speed. When the speed reaches zero,
 * the 2D UI fades in and dragging turns the view. A first Escape shows a message that fades after
 * a second, and a second Escape within 0.5 seconds quits. OnStart moves to StartScene once the VR
 * data has loaded.
 */
using UnityEngine;

public class CSplashScene : MonoSingletonScene<CSplashScene> {
	public GameObject cameraGroup;
	public Camera vrCamera;

	public GameObject m_2DObjects;
	public Cubemap m_Cubemap;
	public UILabel m_Title;
	public UITexture m_MsgBox;

	private float time;
	private float VELOCITY = 0.01f;
	private float m_Time;

	void Awake ()
	{
		m_Time = 0;
		m_MsgBox.alpha = 0;
	}

	// Use this for initialization
	void Start () {
		Screen.orientation = ScreenOrientation.Portrait;
		StartCoroutine(JsonDataRead.Instance.LoadHighVRData());

		m_2DObjects.SetActive(false);
		time = Time.time + CSceneManager.fadeInDelay;


		Color[] pixels = JsonDataRead.Instance.splashTextures[0].GetPixels();
		m_Cubemap.SetPixels(pixels, CubemapFace.PositiveZ);

		pixels = JsonDataRead.Instance.splashTextures[1].GetPixels();
		m_Cubemap.SetPixels(pixels, CubemapFace.NegativeZ);
		
		pixels = JsonDataRead.Instance.splashTextures[3].GetPixels();
		m_Cubemap.SetPixels(pixels, CubemapFace.PositiveY);

		pixels = JsonDataRead.Instance.splashTextures[2].GetPixels();
		m_Cubemap.SetPixels(pixels, CubemapFace.NegativeY);

		pixels = JsonDataRead.Instance.splashTextures[5].GetPixels();
		m_Cubemap.SetPixels(pixels, CubemapFace.PositiveX);

		pixels = JsonDataRead.Instance.splashTextures[4].GetPixels();
		m_Cubemap.SetPixels(pixels, CubemapFace.NegativeX);
		
		// SetPixels changes are not uploaded to the GPU until Apply.
		m_Cubemap.Apply();

		m_Title.text = JsonDataRead.Instance.splashName;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// m_Time 0 means no earlier press; TweenAlpha with duration 0 shows the message at
			// once.
			if (m_Time == 0 || ( m_Time + 0.5f < Time.time)) {
				m_Time = Time.time;
				TweenAlpha.Begin(m_MsgBox.gameObject, 0, 1);
			}else {
				Application.Quit();
			}
		}

		// Starts a one-second fade-out once the message is fully shown and a second has passed.
		if (m_Time + 1.0f < Time.time && m_MsgBox.alpha == 1) {
			TweenAlpha.Begin(m_MsgBox.gameObject, 1, 0);
		}
	}

	void FixedUpdate() {
		// Motion waits until the fade-in delay after Start has passed.
		if (Time.time < time) return;

		// VELOCITY starts at 0.01 and drops 0.00005 per step, so it lasts 200 steps; the first
		// step lowers 1 unit, pitches 1.8 degrees and yaws 0.9 degrees, and later steps take less.
		if (VELOCITY > 0) {
			if (cameraGroup.transform.localPosition.y >= VELOCITY * 100) {
				cameraGroup.transform.localPosition -= new Vector3(0, VELOCITY * 100, 0);
				vrCamera.transform.Rotate(-180 * VELOCITY, 0, 0);
			}
		
			cameraGroup.transform.Rotate(0, -90 * VELOCITY, 0, Space.World);
			VELOCITY -= 0.00005f;
		}
		else if (!m_2DObjects.activeSelf) {
			m_2DObjects.SetActive(true);
			Show2DObjects();

		}
	}

	public void OnStart ()
	{
		if (JsonDataRead.Instance.bLoadVRData) {
			// Clearing the flag keeps repeated taps from loading the scene twice.
			JsonDataRead.Instance.bLoadVRData = false;
			CSceneManager.Instance.LoadScene("SplashScene", "StartScene");
		}
	}

	void OnDrag(Vector2 delta) {
		if (m_2DObjects.activeSelf) {
			// Turns 0.2 degrees per unit of drag, yaw around the world axis and pitch on the
			// camera.
			cameraGroup.transform.Rotate(0, -delta.x*0.2f, 0, Space.World);
			vrCamera.transform.Rotate(delta.y*0.2f, 0, 0);
		}
	}

	void Show2DObjects ()
	{
		UIWidget[] widgets = m_2DObjects.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets) {
			// Sets alpha to 0 at once, then fades it to 1 over one second.
			TweenAlpha.Begin(widget.gameObject, 0, 0);
			TweenAlpha.Begin(widget.gameObject, 1, 1);
		}
	}
}
