/*
 * Empty component: its Awake and Update do nothing.
 */
using UnityEngine;

public class CutSceneImage : MonoBehaviour {
	
	void Awake() {
	}
	void Update() {
	}
}
