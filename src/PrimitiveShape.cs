/*
 * Stores a list of 2D points; its Start and Update do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrimitiveShape : MonoBehaviour {
	public List<Vector2> points;
	void Start () {
	
	}
	
	void Update () {
	
	}
}
