using UnityEngine;
using VI;
using VR_AR;

public class AIQuestion : MonoBehaviour
{
    public int id;
    public UILabel questionText;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        
    }

    public void OnClickQuestion()
    {
        // The scene change is handed to LoadAnswer as a callback instead of being called here.
        StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadAnswer(id, GoToAnswerScene));
    }

    public void GoToAnswerScene()
    {
        MonoSingleton<CSceneManager>.Instance.LoadScene("AIScene", "AIAnswerScene");
    } 
}
