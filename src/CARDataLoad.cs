/*
 * Survives scene loads and starts loading the current AR entry's data in Awake.
 */
using UnityEngine;
using VR_AR;

/// <summary>
/// CARData（AR库详情信息）数据读取
/// </summary>
public class CARDataLoad : MonoBehaviour 
{
    

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadCurARData());
	}

	void Update () 
    {

	}
}
