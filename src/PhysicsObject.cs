/*
 * Wraps a Rigidbody2D and CircleCollider2D it creates or reuses, and tracks grounding, the last
 * touched surface and sprite rotation. Awake builds the physics through Activate and, if kinematic
 * is set, turns it off again with Deactivate; Active is true only while the body is non-kinematic.
 * While active and near the screen, Update polls for ground overlap, raising OnGrounded on landing
 * and turning scon to the surface angle, or spins scon in the air. Collisions raise OnHitSurface
 * and OnCollision, and PopOff re-enables a dormant object with a random launch.
 */
using System;
using UnityEngine;

public class PhysicsObject : MonoBehaviour {

	private Rigidbody2D body;
	private CircleCollider2D circ;

	private static SurfaceBrain dummysurface;
	private SurfaceBrain lastsurface;

	[Range(0.1f,1f)]
	public float radius=0.25f;
    [Range(0f, 2f)]
    public float bounciness=0.5f;
    [Range(0f, 1f)]
    public float friction=0.25f;
	[Range(0f,2f)]
	public float mass=1f;
    public float weight=3f;

    public float groundedRotation=1.5707964f;
    public bool setGroundRotation=true;

	public float airRotationSpeed=5f;

	public bool setAirRotation=false;

	public bool kinematic=false;
	public float rotation;
	private float collisionrotation;
	public bool shouldcheckground=true;
	/// <summary>
	/// Degrees-to-radians factor, set in Awake and used when the surface angle becomes a rotation.
	/// </summary>
	private float k;

	public SCON scon;
	public WaterPhysicsObject water;

	public bool isTrigger;


	public delegate void PhysicsEvents();
    public event PhysicsEvents OnGrounded;
	public event PhysicsEvents OnHitSurface;
	public event PhysicsEvents OnCollision;
	public Vector2 onCollisionNormal;

	public Rigidbody2D BODY{ get{return body;} }
	public CircleCollider2D COLLIDER{ get{return circ;} }

	public Vector2 VELOCITY{
		get{ if (body==null)return Vector2.zero;  return body.velocity; }
		set{ if (body!=null){
				body.velocity=value; 
				// LATESTSURFACE falls back to a SurfaceBrain found in the scene, so with kinematic
				// set, any surface in the scene is enough to zero the velocity.
				if (LATESTSURFACE!=null && kinematic)body.velocity=Vector2.zero;
	} } }
	public Vector2 POSITION{
		get{ if (body==null)return Vector2.zero; return body.position; }
		set{ if (body!=null)body.position=value; }
	}
    private bool grounded;
    public bool GROUNDED{
		get{return grounded;}
        set{grounded=value;}
    }

	public bool Active{ get{ if (body!=null && !body.isKinematic )return true; return false; } }

	public SurfaceBrain LATESTSURFACE{ 
		get{
			// Before any surface is touched, falls back to a SurfaceBrain found in the scene,
			// cached in a static shared by all instances.
			if (lastsurface==null){
				if (PhysicsObject.dummysurface==null)PhysicsObject.dummysurface=GameObject.FindObjectOfType<SurfaceBrain>();
				return dummysurface;
			}else return lastsurface;
		}
	}

	public void SetRadius(float value){
		radius=value;
		circ.radius=value;
	}

    void Awake () {
		k=Mathf.PI/180;
		Activate();
		if (kinematic)Deactivate();
    }
    void Start () {
		scon=GetComponentInChildren<SCON>();
		water=WaterPhysicsObject.CreateWaterCollider(gameObject);
    }

    void Update () {
        if (Active && CAM.ONSCREEN(POSITION,Vector2.one*2f)){
            if (shouldcheckground)CheckCollisions();
			if (!grounded && setAirRotation){
				// Spin rate scales with speed and follows horizontal direction; e.g. speed 2 and
				// airRotationSpeed 5 at 60 fps change rotation by about 0.17 per frame.
				rotation-=Time.deltaTime*VELOCITY.magnitude*Mathf.Sign(VELOCITY.x)*airRotationSpeed;
				scon.SetRotationFully(rotation);
			}
        }
    }


	void OnCollisionEnter2D(Collision2D c){
        if (Active && CAM.ONSCREEN(POSITION,Vector2.one*2f)){
			if (c.gameObject.tag=="Surface"){
					lastsurface=c.gameObject.GetComponent<SurfaceBrain>();
					if (lastsurface==null)lastsurface=c.gameObject.GetComponentInParent<SurfaceBrain>();
					if (OnHitSurface!=null)OnHitSurface();
			}
			if (OnCollision!=null){
				// Only the first contact's normal is kept, and it is stored before the event so
				// handlers can read it.
				onCollisionNormal=c.contacts[0].normal;
				OnCollision();
			}
        }
	}

    void CheckCollisions () {
        // landed keeps last frame's state, so OnGround(!landed) raises OnGrounded only when the
        // object was airborne before this check.
        bool landed=grounded;
        grounded=false;
        // The 0.01 margin lets a body whose circle just touches the ground still register an
        // overlap.
        Collider2D[] c=Physics2D.OverlapCircleAll(POSITION, radius+0.01f, GameSettings.SETTINGS.groundmask);
        for (int i=0, m=c.Length;i<m;i++){
            if (c[i].gameObject!=gameObject){
				lastsurface=c[i].gameObject.GetComponent<SurfaceBrain>();
                OnGround(!landed);
				collisionrotation=c[i].gameObject.transform.rotation.eulerAngles.z;
            }
        }
    }

    void OnGround (bool landed){
        if (landed && OnGrounded!=null)OnGrounded();
        grounded=true;
		if (setGroundRotation){
			// e.g. a surface rotated 90 degrees gives 90*k + 1.5708 ≈ 3.14 radians.
			float gr=(collisionrotation*k)+groundedRotation; // convert to radians 
			if (scon!=null){
				scon.SetRotationTarget(gr);
				scon.SetRotationAngle(gr);
			}
		}
    }


	public void Activate(){
		// Reuses an existing body; the collider and its material are added only once, but the
		// tuning values below are reapplied on every call.
		if (body==null){
			if (GetComponent<Rigidbody2D>()==null){
				body=gameObject.AddComponent<Rigidbody2D>();
			}else body=GetComponent<Rigidbody2D>();
		}
		if (circ==null){
			circ=gameObject.AddComponent<CircleCollider2D>();
			// The material is created here for this collider, so SetBounciness and SetFriction
			// change only this object's material.
			circ.sharedMaterial=new PhysicsMaterial2D("bouncy");
		}
			circ.sharedMaterial.bounciness=bounciness;
			circ.sharedMaterial.friction=friction;
		   	circ.radius=radius;

		
		body.position=transform.position;
		body.gravityScale=weight;
		body.mass=mass;
		body.collisionDetectionMode=CollisionDetectionMode2D.Continuous;
		body.constraints=RigidbodyConstraints2D.FreezeRotation;
		body.isKinematic=false;

			circ.isTrigger=isTrigger;
		rotation = Mathf.PI/2;
	}

	public void SetIsTrigger(bool value){
		circ.isTrigger=value;
	}

	public void Deactivate(){
			// Activate first so both components exist; making the body kinematic and the collider
			// a trigger is what makes Active false.
			if (body==null || circ==null)Activate();
		if (body!=null)body.isKinematic=true;
		else print ("no body :c");

		if (circ!=null)circ.isTrigger=true;
		else print ("no circ");
	}
	public void PopOff(float dir, float diry=3f){
		if (!Active){
			Activate();
			// kinematic is cleared before VELOCITY is set, since the setter can otherwise zero the
			// launch; e.g. dir -1, diry 3 gives x in -4..-3 and y in 9..12.
			kinematic=false;
			transform.parent=null;
			Vector2 v=new Vector2(dir*UnityEngine.Random.Range(3f,4f), UnityEngine.Random.Range(3f,4f)*diry);
			VELOCITY=v;
		}
	}

	public void SetWeight(float w = 0f){ weight=w; body.gravityScale=w; }
	public void SetBounciness(float b){ bounciness=b; circ.sharedMaterial.bounciness=b; }
	public void SetFriction(float f){ friction=f; circ.sharedMaterial.friction=f;}

}
