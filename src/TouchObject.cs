/*
 * Zooms a camera by changing its field of view on pinches reported by a TouchController on the
 * same object.
 */
using UnityEngine;

/// <summary>
/// 扫描展品对展品的事件回调
/// </summary>
public class TouchObject : MonoBehaviour
{
    private TouchController controller;
    public Camera camera;
    void Awake()
    {
        controller = GetComponent<TouchController>();
        // Only begin and scale are handled; the controller skips the null callbacks.
        controller.Init(OnOneClick, null, OnTouchScale, null, null);
        Debug.Log("start camera.fieldOfView----------"+camera.fieldOfView);
    }

    void OnTouchScale(float distance)
    {
        Debug.Log("distance========================"+distance);
        // Spreading the fingers narrows the view, so 90 with a distance of 20 becomes 70. The
        // field of view is kept between 70 and 120.
        camera.fieldOfView = camera.fieldOfView - distance;
        if (camera.fieldOfView < 70)
        {
            camera.fieldOfView = 70;
        }

        if (camera.fieldOfView > 120)
        {
            camera.fieldOfView = 120;
        }
    }

    void OnOneClick()
    {
        Debug.Log("单点begin-----------------");
    }
}
