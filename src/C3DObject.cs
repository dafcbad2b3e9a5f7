using UnityEngine;

public class C3DObject : MonoBehaviour {

	Transform m_Trans;

	// Use this for initialization
	void Start () {
		m_Trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrag (Vector2 delta) {
		// Horizontal drag spins around Y and vertical drag around X, at 0.5 degrees per pixel.
		// Multiplying on the left rotates in parent space.
		m_Trans.localRotation = Quaternion.Euler(0.5f * delta.y, 
		                                         -0.5f * delta.x, 
		                                         0f) * m_Trans.localRotation;
	}
}
