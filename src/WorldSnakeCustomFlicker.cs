/*
 * Each frame, paints the sibling WorldSnakeHead's sprites with the assigned flicker color.
 */
using UnityEngine;

public class WorldSnakeCustomFlicker : MonoBehaviour {

	WorldSnakeHead head;
	public IndependentFlickerColor flicker;

	void Start () {
		head = GetComponent<WorldSnakeHead>();
	}
	
	void Update () {
		head.scon.SetColors(flicker.COLOR, -1);
	}
}
