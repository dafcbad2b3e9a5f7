/*
 * Turns a press and release on a page into a page change. On release, a release point more than 50
 * pixels right of the press point calls ChangePage(true), more than 50 left calls
 * ChangePage(false), and anything smaller re-centres the scroll view on this page. With one page
 * or fewer nothing happens.
 */
using UnityEngine;

/// <summary>
/// 起始页。
/// </summary>
public class StartPage : MonoBehaviour {

    public FirstScene firstPage;

	private UIScrollView m_ScrollView;
    private Vector3 m_MousePos;


    void Start()
	{
		m_ScrollView = GetComponentInParent<UIScrollView>();
	}

	void Update()
	{
		
	}

	void OnPress(bool pressed)
	{
        if (pressed)
        {
            m_MousePos = Input.mousePosition;
        }
		
		if (!pressed && firstPage.pages.Length > 1) 
		{
            if (Input.mousePosition.x - m_MousePos.x > 50)
            {
                // 左滑
                firstPage.ChangePage(true);
            }
            else if (m_MousePos.x - Input.mousePosition.x > 50)
            {
                // 右滑
                firstPage.ChangePage(false);
            } 
            else
            {
                // 复位
                m_ScrollView.GetComponent<UICenterOnChild>().CenterOn(transform);
            }
            
		}
	}
}
