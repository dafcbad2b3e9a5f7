/*
 * Rotates and scales the model set through SetModel, in response to a TouchController on the same
 * object. Awake hands its handlers to that controller, so the component must be present.
 * ModelShowScene supplies the model once it is loaded.
 */
using UnityEngine;

public class TouchModel : MonoBehaviour
{
    public Transform model;

    private TouchController controller;

    void Awake()
    {
        controller = GetComponent<TouchController>();
        controller.Init(OnTouchBegan, OnTouchMoved, OnTouchScaled, Update, OnTouchEnded);
    }

    public void SetModel(Transform model)
    {
        this.model = model;
    }

    void OnTouchBegan()
    {
    }
    
    void OnTouchMoved(Vector2 deltaMove)
    {
        if (model != null)
        {
            // A horizontal drag turns the model about the world vertical axis, and a vertical drag
            // about the world right axis.
            model.Rotate(Vector3.down * deltaMove.x,Space.World);
            model.Rotate(Vector3.right * deltaMove.y, Space.World);
        }
    }

    void OnTouchScaled(float distance)
    {
        if (model != null)
        {
            // Each pixel of spread adds 0.01, so a change of 20 adds 0.2. The result is kept
            // between 1 and 2.
            Vector3 scale = new Vector3(model.localScale.x + distance / 100, 
                                            model.localScale.y + distance / 100,
                                            model.localScale.z + distance / 100);
            if (scale.x < 1)
            {
                scale.x = 1;
                scale.y = 1;
                scale.z = 1;
            }
            if (scale.x > 2)
            {
                scale.x = 2;
                scale.y = 2;
                scale.z = 2;
            }
            model.localScale = scale;
        }
    }

    void OnTouchEnded() { 
    }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
