using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

	public string url = "http://baidu.com";
	public SampleWebView webViewOrg1;
    SampleWebView webView1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0))
        {
			Debug.Log("Mourse");
 			// The first left click makes the copy; later clicks keep it rather than pile up more.
 			if (webView1 == null)
 				webView1 = Instantiate(webViewOrg1);
		}
	}
}
