using UnityEngine;
using UnityEngine.SceneManagement;

public class CinematicLevel : MonoBehaviour {

	public string levelToLoad = "DeadLand";

	float minTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
