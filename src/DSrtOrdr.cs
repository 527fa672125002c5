/*
 * Stores a sorting order set through VALUE, and in Start sets the renderer's sortingOrder to -450.
 */
using UnityEngine;

public class DSrtOrdr : MonoBehaviour {

	public int VALUE{get{return sortingOrder;}set{sortingOrder = value;}}

	SpriteRenderer ren;

	public int sortingOrder;

	void Start()
	{
		ren = GetComponent<SpriteRenderer>();
		ren.sortingOrder = -450;
	}

	void Update()
	{
	}
}
