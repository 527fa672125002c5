/*
 * Wraps a PhysicsObject and CircleCollider2D with queries against surfaceMask: a circle cast along
 * the current velocity, and a line-of-sight ray. It also draws debug marks for position and
 * velocity. The last cast hit is kept in a field so callers can read it after SurfaceInMyWay.
 */
using UnityEngine;

public class CollisionHelper : MonoBehaviour {

	public LayerMask surfaceMask;

	PhysicsObject phys;
	CircleCollider2D circ;

	RaycastHit2D ray;

	public Vector2 POS { get {return phys.POSITION; } set { phys.POSITION = value; } }
	public Vector2 VEL { get {return phys.VELOCITY; } set { phys.VELOCITY = value; } }

	public PhysicsObject PHYS { get { return phys; } }

	void Awake(){ phys = GetComponent<PhysicsObject>(); }
	/// <summary>
	/// circ is set in Start, so SurfaceInMyWay needs Start to have run first.
	/// </summary>
	void Start(){ circ = GetComponent<CircleCollider2D>(); }
	void Update(){
		DrawCross( POS, Color.yellow );
		DrawCross( POS+VEL, Color.green );
	}

	public RaycastHit2D RAYHIT { get { return ray; } }

	/// <summary>
	/// Sweeps the collider's circle from POS along VEL for distance units. The hit is stored and
	/// exposed as RAYHIT.
	/// </summary>
	public bool SurfaceInMyWay( float distance = 1 ){
		ray = Physics2D.CircleCast( POS, circ.radius, VEL, distance, surfaceMask );
		if ( ray ) return true;
		return false;
	}

	public bool CanSee( Vector2 pos ){
		Vector2 d = pos-POS;
		// True when no surfaceMask collider lies on the straight segment from POS to pos.
		return !Physics2D.Raycast( POS, d, d.magnitude, surfaceMask );
	}

	// debug tools

	void DrawCross( Vector2 pos, Color col ){
		float unit = .1f;
		Debug.DrawRay( pos + new Vector2(unit,unit), new Vector3( unit,unit ), col );
		Debug.DrawRay( pos + new Vector2(unit,-unit), new Vector3( -unit,unit ), col );
	}
}
