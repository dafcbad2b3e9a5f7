using UnityEngine;

/// <summary>
/// Viewport camera controller script is designed to make it possible to display a 3D object in a sub-portion of your
/// screen. It works by forcing the camera's viewport to be on the specified screen region, and assigning that viewport rectangle.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	// Camera that's being controlled
	Camera mCam;

	/// <summary>
	/// Ensure we have a camera to work with.
	/// </summary>

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Update the camera's rectangle and size.
	/// </summary>

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Screen y grows upward, so the top-left marker has the larger y. With a 1000x800
			// screen, tl (100,600) and br (500,200) give the rect (0.1, 0.25, 0.4, 0.5).
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Calculate the viewport rect
			Rect rect = new Rect(
				tl.x / Screen.width,
				 br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// Calculate the camera's scale
			float size = fullSize * rect.height;

			// Assign only when the value changes rather than on every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
