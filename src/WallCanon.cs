/*
 * Runs a wall-mounted turret that crawls along walls and fires along the current wall's normal.
 * While on screen, with its wall patrol idle and the patrol timer under 2, it fires every 0.33 s.
 * Each shot plays a non-looping shoot animation and takes animation control away from EnemyBrain.
 * Update hands control back when that animation reaches its last frame. Cinematic mode returns
 * early and skips both the firing and that hand-back.
 */
using UnityEngine;

public class WallCanon : MonoBehaviour {

	SCON scon;
	EnemyBrain enemy;

	WallCrawlingBehaviour crawling;
	WallPatrolBehaviour pat;

	ShootingBehaviour shooting;
	PhysicsObject phys;
	SoundEffectsBank sfx;

	float shootDelay;

	void Awake(){
		shooting = GetComponent<ShootingBehaviour>();
		phys = GetComponent<PhysicsObject>();
		enemy = GetComponent<EnemyBrain>();

		crawling = GetComponent<WallCrawlingBehaviour>();
		pat = GetComponent<WallPatrolBehaviour>();
	}
	void Start(){
		sfx = GetComponent<SoundEffectsBank>();

		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation( "shoot", 54, 4, true );
		scon.AddAnimation( "run", 48, 6, true );
		scon.AddAnimation( "idle", 42, 6, true );

		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;

		// A negative start delays the first shot by 1.33–2.33 s of eligible time.
		shootDelay = -Random.Range(1f,2f);
	}
	public void Update () {
		if ( GameControls.CINEMATIC ) return;

		if ( CAM.ONSCREEN(transform.position,Vector2.one*5) ){

			if ( pat.IDLE && pat.TIMER < 2 ){
				shootDelay += Time.deltaTime;

				float targetDelay = 0.33f;

				if ( shootDelay > targetDelay ){
					// Subtracting the interval keeps the leftover time, so the firing rhythm stays
					// even across frames.
					shootDelay -= targetDelay;

					Shoot();
				}
			}

		}

		// Restores idle looping and EnemyBrain animation control once the shot animation finishes.
		if ( scon.ANIMNAME == "shoot" && scon.ONLASTFRAME ){
			scon.LoadAnimation("idle",true);
			scon.LOOPING = true;
			enemy.handleanimations = true;
		}
	}

	void Shoot(){
		// Firing needs a current wall, because the shot direction comes from its surface normal.
		if ( crawling.CURRENTWALL != null ){
			
			// Adds a small random jitter of up to 0.025 to the normal.
			Vector2 bulletDir = crawling.CURRENTWALL.surfacenormal + Random.insideUnitCircle*0.025f;
			
			shooting.Shoot( 
				bulletDir, bulletDir*0.4f
			);

			scon.LoadAnimation("shoot",false);
			scon.LOOPING = false;
			enemy.handleanimations = false;
			// Briefly squashes the sprite wide and short in the facing direction for recoil.
			scon.SetScale(1.2f*crawling.lookdir,0.9f,-1);

			ParticleBank.SPAWN.MuzzleFlare( scon, bulletDir, bulletDir*0.5f );

			// The sound argument grows with the patrol timer. Because firing needs TIMER below 2,
			// it stays under 2.
			sfx.WallCanonShoot(1+pat.TIMER*0.5f);
		}
	}

	void OnDeath(){
		sfx.WallCanonDeath();
	}
	void OnHurt(){
		sfx.WallCanonHurt();
	}
}
