/*
 * Marks a polygon corner for CreateMesh; at Start it removes its own SpriteRenderer, leaving only
 * its position.
 */
using UnityEngine;

public class TriangulatorPoint : MonoBehaviour {

	void Start () {
		Destroy(GetComponent<SpriteRenderer>());
	}

	void Update () {
	
	}
}
