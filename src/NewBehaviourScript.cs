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
 			// Each left click makes a new copy, and the reference to the previous one is
 			// overwritten.
 			webView1 = (SampleWebView)Instantiate(webViewOrg1);
		}
	}
}
