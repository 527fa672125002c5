/*
 * Holds x and y step values and runs in edit mode; Update does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SNAPPING : MonoBehaviour {
	public float x = 0.25f;
	public float y = 0.25f;
	void Update () {
	}
}
