/*
 * Bridges Unity to the current Android activity. GetInstance lazily creates one host GameObject
 * carrying this component. Awake reads the activity from UnityPlayer's static currentActivity
 * field. Each CallAndroid_ method then logs a message and calls a Java instance method of the
 * given name on that activity, so the activity class must define those methods.
 */
using UnityEngine;

public class AndroidPluginManager : MonoBehaviour
{
    // 单例模式
    public static AndroidPluginManager _instance;
    public static AndroidPluginManager GetInstance()
    {
        if (_instance == null)
        {
            // 创建GameObject并挂在AndroidPluginManage组件  
            _instance = new GameObject("AndroidPluginManager").AddComponent<AndroidPluginManager>();
        }
        return _instance;
    }

    public string strLog = "Demo Unity3D Android Plugin Sample";
    private AndroidJavaObject curActivity;
    private AndroidJavaClass firstPluginJc;

    void Awake()
    {
        // 获取当前的Activity  
        firstPluginJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // AddComponent in GetInstance runs Awake at once, so the activity reference is set before
        // GetInstance returns.
        curActivity = firstPluginJc.GetStatic<AndroidJavaObject>("currentActivity");
    }


    public void CallAndroid(string strMsg)
    {
    }

    // 显示Android的StatusBar  
    public void CallAndroid_Show()
    {
        Debug.Log("Show StatusBar");
        curActivity.Call("ShowStatusBar", true);
    }

    // 隐藏Android的StatusBar  
    public void CallAndroid_Hide()
    {
        Debug.Log("Hide StatusBar");
        curActivity.Call("ShowStatusBar", false);
    }

    // 调用Android的视频播放  
    public void CallAndroid_Video(string videoURL)
    {
        Debug.Log("Play Video");
        curActivity.Call("PlayVideo", videoURL);
    }

    // 调用Android的网页浏览  
    public void CallAndroid_Internet(string strURL)
    {
        Debug.Log("Play Internet");
        curActivity.Call("PlayInternet", strURL);
    }

    protected void SetLog(string strLog)
    {
        this.strLog = strLog;
    }
}
