using UnityEngine;

/// <summary>
/// Empty behaviour with no logic.
/// </summary>
public class SquareBot : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
