/*
 * Caps a Rigidbody2D's speed every physics step: by default only downward speed is limited,
 * otherwise the whole velocity vector.
 */
using UnityEngine;

public class MaxVelocity : MonoBehaviour {


    Rigidbody2D body;
    public float maxVel = 10;

    public bool onlyrestrictdescent = true;
	// Use this for initialization
	void Awake () {
        body = GetComponent<Rigidbody2D>();
	
	}
	

	void FixedUpdate ()
    {
        if (body != null)
        {
            if (onlyrestrictdescent)
            {
                if (body.velocity.y < -maxVel)
                {

                    body.velocity = new Vector2(body.velocity.x, -maxVel);


                }
                
            }
            else if (body.velocity.magnitude>maxVel)
            {
                // The direction is kept and the length set to maxVel; with maxVel 10, a velocity
                // of (12,16) becomes (6,8).
                body.velocity = body.velocity.normalized * maxVel;

            }
        }
	}
}
