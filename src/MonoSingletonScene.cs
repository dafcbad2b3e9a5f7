/*
 * Instance first searches the loaded scenes for an existing T and only creates a GameObject when
 * none is found; the object is not kept across scene loads. Init runs each time the static
 * reference is filled, whether the object was found or created, and the reference clears when that
 * object is destroyed.
 */
using UnityEngine;

// --- MonoSingleton 继承方式，单例对象随场景销毁时也会销毁，如果需要永久保存，请调用DontDestroyOnLoad()
public abstract class MonoSingletonScene<T> : MonoBehaviour where T:MonoSingletonScene<T> 
{ 
	private static T _instance = null; 
	protected MonoSingletonScene()
	{
	} 
	public static T Instance	{ 
		get { 
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null) {
					GameObject go = new GameObject ("_SingletonScene_" + typeof(T).ToString(), typeof(T));
					if (go) {
						_instance = go.GetComponent<T>() ; 
					}
				}

				if (_instance) {
					_instance.Init();
				} 
			}
			return _instance; 
		} 
	} 

	public void _DummyCall() {
	}
	public static bool IsInstance() {
		return _instance != null;
	}
	public static void AccessInstance() {
		Instance._DummyCall();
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
