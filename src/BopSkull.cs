/*
 * Drives a flying enemy that drifts toward a point near the player while circling, and plays
 * sounds when it is hurt or killed. Start wires components and life events. Update ramps speed up
 * to a cap and blends the physics velocity toward a steering vector every frame.
 */
using UnityEngine;

public class BopSkull : MonoBehaviour {

	SoundEffectsBank sfx;
	public EnemyBrain enemy;
	PhysicsObject phys;

	RanDir randir;

	float sine;
	float speed;
	float maxSpeed = 2.3f;

	void Start(){
		sfx = GetComponent<SoundEffectsBank>();
		
		// RanDir is added here rather than looked up, so every skull gets its own random offset
		// direction.
		randir = gameObject.AddComponent<RanDir>();
		phys = GetComponent<PhysicsObject>();
		enemy = GetComponent<EnemyBrain>();

		enemy.scon.AddAnimation( "idle", 138, 6, true );

		sine = Random.Range(-9999,-9639f);
		randir.SetSpeed(.5f);
		
		enemy.life.OnHurt += OnHurt;
		enemy.life.OnDeath += OnDeath;
	}
	void Update(){
		sine += Time.deltaTime;
		// Speed climbs by maxSpeed per second from zero, so it reaches the 2.3 cap after about one
		// second.
		speed += Time.deltaTime*maxSpeed;

		if ( speed > maxSpeed ) speed = maxSpeed;

		Vector2 offset = Vector2.zero;
		// Aims 4 units above a grounded player.
		if ( GameControls.player.plat.GROUNDED ) offset = Vector2.up*4;

		// The random offset grows with speed: at full speed it is up to 2.3 × 2.5 ≈ 5.75 units
		// from the player.
		Vector2 target = GameControls.player.POSITION + randir.DIR*speed*2.5f + offset;
		Vector2 dir = target-phys.POSITION;
		// Caps the steering vector at length 1, so the skull eases in over the last unit instead
		// of overshooting.
		dir = dir.normalized * Mathf.Clamp01(dir.magnitude);

		// A unit circle sampled at the running sine angle, scaled by 0.3, adds a small orbit on
		// top of the steering.
		Vector2 vel = (new Vector2( Mathf.Cos(sine), Mathf.Sin(sine) )*.3f + dir) * speed;
		phys.VELOCITY = Vector2.Lerp( phys.VELOCITY, vel, 3*Time.deltaTime );
	}

	void OnHurt(){
		sfx.BopSkullHurt();
	}
	void OnDeath(){
		sfx.BopSkullDeath();
	}
}
