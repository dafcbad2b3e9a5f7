/*
 * Like TouchModel, but only spins the model about its own vertical axis on horizontal drags;
 * pinches are received and ignored. It needs a TouchController on the same object.
 */
using UnityEngine;

public class TouchModelH : MonoBehaviour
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
            // Space.Self keeps the turn around the model's own axis even when the model is tilted.
            model.Rotate(Vector3.down * deltaMove.x, Space.Self);
        }
    }

    void OnTouchScaled(float distance)
    {
    }

    void OnTouchEnded()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
