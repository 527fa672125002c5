/*
 * Moves a floating ball that wanders in random, slightly upward directions. It turns away from
 * surfaces its velocity would hit within one unit. It also keeps a list of orbiting objects and
 * gives each one its index and the total count whenever the list changes. Movement is skipped
 * while the ball's position fails the on-screen check.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingBall : MonoBehaviour {

	CollisionHelper col;
	Vector2 dir;

	float timer;

	void Awake(){
		col = GetComponent<CollisionHelper>();
		timer = 0;
	}
	void Update(){
		// main off screen check
		if ( !CAM.ONSCREEN(transform.position, -Vector2.one*3) )
			return;

		// obstacle prevention
		col.VEL = Vector2.Lerp( col.VEL, dir.normalized*3, 1*Time.deltaTime );

		if ( col.SurfaceInMyWay(1) )
			dir = Vector2.Reflect( col.VEL, col.POS-col.RAYHIT.point );

		// pick a new random direction now and then
		timer -= Time.deltaTime;
		if ( timer < 0 ){
			// Adding half an up vector biases the random heading upward. Because timer starts at
			// 0, the first frame on screen picks a direction.
			dir = Random.insideUnitCircle + Vector2.up*.5f;
			timer = Random.Range(1,5f);
		}
	}

	// ORBITERS

	List<OrbitingBehaviour> orbiters = new List<OrbitingBehaviour>();

	public void GetOrbiter( OrbitingBehaviour o ){
		// Adding the same orbiter twice lists it twice and counts it twice.
		orbiters.Add(o);
		SetOrbiterIndexes();
	}
	public void LoseOrbiter( OrbitingBehaviour o ){
		if ( orbiters.Contains(o) ){
			orbiters.Remove(o);
			SetOrbiterIndexes();
		}
	}
	/// <summary>
	/// Each orbiter gets its position i and the total r, so indices stay 0..r−1 after any add or
	/// remove.
	/// </summary>
	void SetOrbiterIndexes(){
		int r = orbiters.Count;

		for ( int i = 0; i < r; i ++ ){
			orbiters[i].SetIndex(i,r);
		}
	}
}
