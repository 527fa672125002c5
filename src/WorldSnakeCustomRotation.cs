/*
 * Each frame copies angle, in radians, into the first limb's angleTarget, holding that segment at
 * one heading.
 */
using UnityEngine;

public class WorldSnakeCustomRotation : MonoBehaviour
{
		public float angle;

		private WorldSnakeHead head;
		private WorldSnakeLimb limb;

		private void Start ()
		{
				head = GetComponent<WorldSnakeHead> ();
				limb = head.limbs [0];
		}
	
		private void Update ()
		{
				limb.angleTarget = angle;
		}
}
