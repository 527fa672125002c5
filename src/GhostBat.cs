/*
 * Behaviour with empty start and per-frame methods.
 */
using UnityEngine;

public class GhostBat : MonoBehaviour {
	private void Start () {
	
	}
	private void Update () {
	
	}
}
