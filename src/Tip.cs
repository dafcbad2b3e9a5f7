/*
 * Waits 120 frames, then lowers the panel's alpha by 1/60 each frame and destroys the object once
 * alpha reaches zero, so a fully opaque tip fades out over about 60 frames.
 */
using UnityEngine;

public class Tip : MonoBehaviour {

	// Use this for initialization
	void Start () {
		startTime = frames * 2f;
	}
	
	// Update is called once per frame
    
    static float frames = 60f;
    float startTime = frames * 2f;
    float perAlpha = 1f/frames;
	void Update () {

        startTime--;

        if (startTime <= 0)
        {
            gameObject.GetComponent<UIPanel>().alpha = gameObject.GetComponent<UIPanel>().alpha - perAlpha;
        }

        if (gameObject.GetComponent<UIPanel>().alpha <= 0) {
            Destroy(gameObject);
        }
	}
}
