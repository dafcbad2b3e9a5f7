/*
 * Shows a spinning waiting indicator and, through Go2ARScene, removes the network manager object
 * and then loads the AR scene.
 */
using UnityEngine;

public class ExitScene : MonoBehaviour {

    public GameObject m_WaitingBar;
    public UITexture m_Circle;
    public UILabel m_ProgressLabel;

	// Use this for initialization
	void Start () {
        var panel = m_WaitingBar.GetComponentInParent<UIPanel>();
        // Shifts the bar by half the gap between panel height and screen height; a 1136 panel on a
        // 1920 screen gives y = -392.
        m_WaitingBar.transform.localPosition = new Vector2(0, (panel.height - Screen.height) / 2);
    }
	
	// Update is called once per frame
	void Update () {
        m_Circle.transform.Rotate(Vector3.back, Time.deltaTime * 100);
	}

    public void Go2ARScene()
    {
        GameObject netObj = GameObject.Find("NetworkManager(Clone)");
        if (netObj)
        {
            Destroy(netObj);
        }
        Application.LoadLevel("ARScene");
    }
}
