using UnityEngine;

/// <summary>
/// Empty component; adding it changes nothing but what it is found as.
/// </summary>
public class GetSuckedUp : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
