/*
 * Turns raw touches into the callbacks stored by PlatformController.Init. A single touch reports
 * begin, drag delta and end, and drags over objects tagged UIItem are ignored. Two or more touches
 * report the change in finger spread for scaling. The two branches exclude each other, so a frame
 * is either a drag or a pinch.
 */
using UnityEngine;

public class TouchController : PlatformController {

    public Camera NGUICamera;

    Touch oneTouch;
    Touch twoTouch;

    /// <summary>
    /// Finger spread at the last reported pinch step; it is reset when a second finger lands.
    /// </summary>
    private float lastScaleDistance;
    private float scaleDistance;
    private float rate = 1f;
	// Update is called once per frame
	void Update () {
        //单点触击
	    if (Input.touchCount == 1)
        {
            oneTouch = Input.touches[0];
            if (oneTouch.phase == TouchPhase.Began)
            {
                if (beginCallBack != null)
                {
                    beginCallBack();
                }
            }
            else if (oneTouch.phase == TouchPhase.Moved)
            {
                //过滤掉NGUI上的事件，使模型旋转不操作NGUI事件
                Ray ray = NGUICamera.ScreenPointToRay(oneTouch.position);
                RaycastHit hit;
                // If a ray from the UI camera hits a collider tagged UIItem, the finger is on the
                // interface, so no move is reported.
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject.tag == "UIItem")
                    {
                        Debug.Log("触摸的是UIItem===============");
                        return;
                    }
                }

                if (moveCallBack != null)
                {
                    moveCallBack(new Vector2(oneTouch.deltaPosition.x, oneTouch.deltaPosition.y));
                }
            }
            else if (oneTouch.phase == TouchPhase.Ended)
            {
                if (endCallBack != null)
                {
                    endCallBack();
                }
            }
        }
        //多点触击
        if (Input.touchCount > 1)
        {
            oneTouch = Input.touches[0];
            twoTouch = Input.touches[1];
            // A new pinch starts from the fingers' distance apart.
            if (twoTouch.phase == TouchPhase.Began)
            {
                lastScaleDistance = Vector2.Distance(oneTouch.position, twoTouch.position);
            }
            // Pinch steps are reported only in frames where both fingers move.
            if (oneTouch.phase == TouchPhase.Moved && twoTouch.phase == TouchPhase.Moved)
            {
                scaleDistance = Vector2.Distance(oneTouch.position, twoTouch.position);

                if (scaleCallBack != null)
                {
                    // Division binds before subtraction. With rate at 1 the value is the change in
                    // spread; going from 300 to 320 pixels passes 20.
                    scaleCallBack(scaleDistance - lastScaleDistance / rate);
                    // The baseline advances only when a scale callback is registered.
                    lastScaleDistance = scaleDistance;
                }
            }
        }
	}
}
