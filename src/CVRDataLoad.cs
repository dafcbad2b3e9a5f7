/*
 * Keeps this object across scene loads and starts loading VR data.
 */
using UnityEngine;

public class CVRDataLoad : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadCurVRData());
	}

	void Update()
	{
	}
}
