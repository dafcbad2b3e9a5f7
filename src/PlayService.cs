using UnityEngine;
using LitJson;

/// <summary>
/// Start and Update are empty, so this component does nothing yet.
/// </summary>
public class PlayService : MonoBehaviour {		

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

}
