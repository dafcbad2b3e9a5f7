/*
 * Lazily creates one component of type T on a new GameObject the first time Instance is read,
 * keeps it across scene loads and calls its Init hook. The static reference is cleared when that
 * object is destroyed or the app quits, so the next read creates a fresh one. SetInstance and
 * ClearInstance replace or drop the reference without touching any object.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T:MonoSingleton<T> 
{ 
	private static T _instance = null; 
	protected MonoSingleton()
	{
	} 
	public static T Instance { 
		get { 
			if (_instance == null) {
				CreateInstance (); 
			}
			return _instance; 
		} 
	} 
	public static GameObject CreateInstance()
	{
		GameObject go = new GameObject ("_Singleton_" + typeof(T).ToString(), typeof(T));
		if (go) {
			_instance = go.GetComponent<T>(); 
			DontDestroyOnLoad(go); 
			if (_instance) {
				_instance.Init();          
			} 
		}
		return go;
	}
	public void _DummyCall() {
	}
	public static bool IsInstance() {
		return _instance != null;
	}
	public static void AccessInstance() {
		Instance._DummyCall();
	}
	// --- 卸载单例对象
	public static void ClearInstance() {
		_instance = null;
	}
	// --- 设置instance
	public static void SetInstance(T ins) {
		_instance = ins;
	}
	public static void DestroyInstance() {
		if (_instance != null) {
			DestroyImmediate(_instance.gameObject);
			_instance = null;
		}
	}
	public  virtual void Init() {
	}
	private void OnApplicationQuit()
	{
		_instance = null;
	}
	private void OnDestroy()
	{
		if (_instance == this) 
			_instance = null;
	}
}
