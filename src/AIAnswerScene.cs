/*
 * Shows the question and answer from the JSON data singleton's current entry and, on Android,
 * passes the answer text to a native Java class's static speak method. Going back first calls that
 * class's stop method, then asks the scene manager to switch from this scene to the AI question
 * scene.
 */
using UnityEngine;

public class AIAnswerScene : MonoBehaviour {

	public UILabel question;
	public UILabel answer;

	// Use this for initialization
	void Start () {
		question.text = MonoSingleton<JsonDataRead>.Instance.curQAData.question;
		answer.text = MonoSingleton<JsonDataRead>.Instance.curQAData.answer;
		// Other platforms skip the native calls, so the answer is only shown, not spoken.
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass uMessgeIntface = new AndroidJavaClass("com.lorlaren.zhdlhyl.UMessgeIntface");
			uMessgeIntface.CallStatic("speak",answer.text);
		}
	}
	
	// Update is called once per frame
	void Update () {

	}



	public void ClickBack()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass uMessgeIntface = new AndroidJavaClass("com.lorlaren.zhdlhyl.UMessgeIntface");
			uMessgeIntface.CallStatic("stop");
		}
		MonoSingleton<CSceneManager>.Instance.LoadScene("AIAnswerScene","AIScene");
	}
}
