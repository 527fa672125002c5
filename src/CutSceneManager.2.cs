/*
 * Empty component: its Awake and Update do nothing.
 */
using UnityEngine;

public class CutSceneManager : MonoBehaviour {
	
	void Awake() {
		
	}
	
	void Update() {
		
	}
}
