/*
 * A lazily created plain-class singleton; its private constructor makes Instance the only way to
 * get it. It holds the app's current version string, fixed at "1.0.0", and public fields for
 * upgrade details, which start empty or false.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 处理升级信息。
/// </summary>
public class VersionManager {

    #region 数据定义

    private static VersionManager instance;
	private string curVersion = "1.0.0";

    public string newVersion = "";      // 最新版本
    public bool hasNewVersion = false;  // APP是否有新的版本
    public bool forceUpgrade = false;   // 是否需要强制升级
    public string versionURL = "";      // 获取新APP的地址URL
    public string tipText = "";         // 升级提示信息的描述
    #endregion

    private VersionManager()
    {
        
    }

    public static VersionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VersionManager();
            }
            return instance;
        }
    }

	/// <summary>
	/// 获取现有版本版本描述
	/// </summary>
	public string GetCurVersion()
	{
		return this.curVersion;
	}
}
