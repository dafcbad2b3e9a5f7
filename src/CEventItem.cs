/*
 * A list entry for one event. A click starts the view-count coroutine, stores this ID as the
 * current event read by CEventDataItem, and loads the event scene.
 */
using UnityEngine;
using VR_AR;
using VI;

public class CEventItem : MonoBehaviour
{
    public UILabel m_Title;
    public UILabel m_Date;
    public int m_nID;

    // Use this for initialization
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
        
    }

    void OnClick()
    {
        StartCoroutine(MonoSingleton<JsonDataRead>.Instance.IncViewCount());
        MonoSingleton<JsonDataRead>.Instance.curEventID = m_nID;
        MonoSingleton<CSceneManager>.Instance.LoadScene("InfoScene", "EventScene");
    }
}
