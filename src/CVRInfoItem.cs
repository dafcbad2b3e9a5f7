/*
 * A page of a VR info viewer that sits in a horizontal scroll view nested inside a vertical one.
 * The page loads nothing itself: each frame it reads its own slot of CVRInfoScene's m_Www and
 * m_Textures arrays by m_nID, shows the percentage and swaps in the texture once it exists. Press
 * and drag events are split by direction, so mostly horizontal gestures change pages and the rest
 * scroll vertically.
 */
using UnityEngine;

public class CVRInfoItem : MonoBehaviour
{
    public int m_nID;

    public UIScrollView m_HScrollView;
    public UIScrollView m_VScrollView;

    public GameObject m_WaitingBar;
    public UITexture m_Circle;

    public UILabel m_ProgressLabel;

    private Vector3 m_MousePos;

    public bool m_bLoaded = false;
    private float progress;

    void Start()
    {

    }

    void Update()
    {
        m_Circle.transform.RotateAround(Vector3.back, Time.deltaTime * 2);

        if(MonoSingletonScene<CVRInfoScene>.Instance.m_Www[m_nID] != null)
        {
            // Progress from 0 to 1 is scaled and truncated; for example, 0.456 becomes 45 and
            // shows "45 %".
            m_ProgressLabel.text = ((int)(MonoSingletonScene<CVRInfoScene>.Instance.m_Www[m_nID].progress * 100)).ToString() + " %";
        }

        UITexture tmp = this.GetComponent<UITexture>();
        // Once the scene holds a texture for this index, the waiting bar is hidden and the texture
        // is assigned again every frame after that.
        if(MonoSingletonScene<CVRInfoScene>.Instance.m_Textures[m_nID] !=null)
        {
            m_WaitingBar.gameObject.SetActive(false);
            tmp.mainTexture = MonoSingletonScene<CVRInfoScene>.Instance.m_Textures[m_nID];
        }

        // Integer arithmetic, so the division truncates; a 1000-high texture on a 1920-high screen
        // gives (1000-1920)/2+90 = -370.
        m_WaitingBar.transform.localPosition = new Vector2(0, (tmp.height - Screen.height) /2 + 90);
    }


    void OnPress(bool pressed)
    {
        if (pressed)
        {
            m_MousePos = Input.mousePosition;
        }

        
        if (pressed == false)
        {
            float width = Mathf.Abs(Input.mousePosition.x - m_MousePos.x);
            float height = Mathf.Abs(Input.mousePosition.y - m_MousePos.y);

            // A gesture counts as horizontal only when its x distance exceeds its y distance. Here
            // a rightward swipe calls SelectItem(false), the reverse of the start-screen carousel.
            if (width > height && MonoSingletonScene<CVRInfoScene>.Instance.ITEM_COUNT > 1)
            {
                if (Input.mousePosition.x - m_MousePos.x > 10)
                {
                    MonoSingletonScene<CVRInfoScene>.Instance.SelectItem(false);
                }
                else if (m_MousePos.x - Input.mousePosition.x > 10)
                {
                    MonoSingletonScene<CVRInfoScene>.Instance.SelectItem(true);
                }
                else
                {
                    // A horizontal release of 10 pixels or less recenters the horizontal view on
                    // this page.
                    m_HScrollView.GetComponent<UICenterOnChild>().CenterOn(this.transform);
                }
            }
        }

        // 수직 스크롤 안에 있으므로...
        m_VScrollView.Press(pressed);
    }


    void OnDrag(Vector2 delta)
    {
        // 수평 스크롤과 수직스크롤 처리

        if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y) && MonoSingletonScene<CVRInfoScene>.Instance.ITEM_COUNT > 1)
        {
            // Horizontal dragging is passed on only when the delta is mostly sideways and there is
            // more than one page.
            m_HScrollView.Drag();
        }
        else if(delta.y > 0 || m_VScrollView.transform.localPosition.y > -40)
        {
            // Other drags reach the vertical view only when moving upward or while the view sits
            // above y=-40; at y=-50, a downward drag with delta.y=-3 is ignored.
            m_VScrollView.Drag();
        }
    }


}
