using UnityEngine;
using Vuforia;

/// <summary>
/// Sets continuous autofocus when Vuforia starts and again on each resume. Pause events are
/// ignored.
/// </summary>
public class testAutoCameraFocus : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        VuforiaBehaviour.Instance.OnApplicationPauseEvent += OnPaused;
        VuforiaBehaviour.Instance.StartEvent += OnVuforiaStarted;
    }
    /// <summary>
    /// 当vurofia启动时，设置相机自动对焦
    /// </summary>
    void OnVuforiaStarted()
    {
        Debug.Log("设置自动聚焦");
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }
    /// <summary>
    /// 当程序暂停时
    /// </summary>
    /// <param name="paused"></param>
    void OnPaused(bool paused)
    {
        if (!paused) // resumed
        {
            // Set again autofocus mode when app is resumed
            Debug.Log("从暂停返回，设置自动聚焦");
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }
}
