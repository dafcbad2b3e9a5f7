using UnityEngine;

public class AIScene : MonoBehaviour {
	public GameObject AIQuestionPrefab;
	public UIInput input;
	public UIScrollView scrollView;
	public UIGrid grid;

	// Use this for initialization
	void Start () {
		// An empty filter loads the full question list.
		StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadAllQuestion(string.Empty,OnLoadOver));
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnLoadOver()
	{
		// Old questions leave the grid at once (Destroy is deferred), so Reposition lays out only the new ones.
		while(grid.transform.childCount > 0)
		{
			Transform old = grid.transform.GetChild(0);
			old.parent = null;
			Destroy(old.gameObject);
		}

		for(int i = 0;i <MonoSingleton<JsonDataRead>.Instance.qaData.Length;i ++)
		{
			GameObject q = Instantiate(AIQuestionPrefab);
			q.name = "question" + MonoSingleton<JsonDataRead>.Instance.qaData[i].id;
			q.GetComponent<AIQuestion>().id = MonoSingleton<JsonDataRead>.Instance.qaData[i].id;
			q.GetComponent<AIQuestion>().questionText.text = MonoSingleton<JsonDataRead>.Instance.qaData[i].question;
			q.transform.parent = grid.transform;
			// Reparenting keeps world scale, so local scale is reset to match the grid.
			q.transform.localScale = new Vector3(1,1,1);
		}

		grid.Reposition();
		// Each reload scrolls the list back to the top.
		scrollView.SetDragAmount(0f,0f,false);

	}

	public void ClickSearch()
	{
		StartCoroutine(MonoSingleton<JsonDataRead>.Instance.LoadAllQuestion(input.value,OnLoadOver));
	}

	public void ClickBack()
	{
		MonoSingleton<CSceneManager>.Instance.LoadScene("AIScene","StartScene");
	}

}
