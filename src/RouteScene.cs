/*
 * Shows one of four route images, hyl1 to hyl4, which OnClickLast and OnClickNext step through
 * with wrap-around. Two fingers zoom the image between scale 1 and 2.
 */
using UnityEngine;

public class RouteScene : MonoBehaviour
{
    public UISprite curImage;

    private Touch oldTouch1;
    private Touch oldTouch2;
    private int curIndex = 1;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
//UI图片添加多点触控算法
		if (Input.touchCount > 1) {
			Touch firstTouch = Input.GetTouch(0);
			Touch secondTouch =Input.GetTouch(1);
			
			// A new second finger sets the baseline touches and skips scaling for that frame.
			if (secondTouch.phase == TouchPhase.Began) {
				
				oldTouch2 = secondTouch;
				oldTouch1 = firstTouch;
				
				return;
			}
			
			float oldDistance = Vector2.Distance(oldTouch1.position,oldTouch2.position);
			float newDistance = Vector2.Distance(firstTouch.position,secondTouch.position);
			
			float offset = newDistance - oldDistance;
			
			// 200 pixels of change in finger spread adds 1 to the scale; going from 300 to 350
			// pixels adds 0.25.
			float scaleFactor = offset / 200f;
            Vector3 localScale = curImage.transform.localScale;
            Vector3 scale = new Vector3(localScale.x + scaleFactor,
                                localScale.y + scaleFactor,
                                localScale.z + scaleFactor);
			
			if(scale.x <= 1){
				//控制图片缩放的图片的规格
				scale.x = 1;
				scale.y = 1;
				scale.z = 1;
			}else if(scale.x > 2){
				//控制图片缩放的图片的规格
				scale.x = 2;
				scale.y = 2;
				scale.z = 2;
			}
			
			curImage.transform.localScale = scale;
			
			
			// Saving the touches makes the next frame measure only its own change.
			oldTouch1 = firstTouch;
			oldTouch2 = secondTouch;
		}
	}

    public void OnClickBack()
    {
        CSceneManager.Instance.GoPrevScene();
    }

    public void OnClickLast()
    {
        curIndex = curIndex - 1;

        // Wraps from below 1 to 4, so OnClickLast from 1 shows hyl4.
        if (curIndex <= 0)
        {
            curIndex = 4;
        }

        curImage.spriteName = "hyl" + curIndex;
    }

    public void OnClickNext()
    {
        curIndex = curIndex + 1;

        // Wraps from above 4 to 1, so OnClickNext from 4 shows hyl1.
        if (curIndex > 4)
        {
            curIndex = 1;
        }

        curImage.spriteName = "hyl" + curIndex;  
    }
}
