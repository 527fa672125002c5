/*
 * Runs a bouncing ball enemy on surface hits from PhysicsObject. A bump timer opens roughly
 * three-second windows in which a surface contact launches the ball. While idle, the launch drifts
 * back toward its start point. While chasing, it leans toward the player. Update runs only on
 * screen and outside cutscenes, so the timer, chase state and roll angle freeze otherwise. A chase
 * starts within 5 units of the player and ends beyond 8. OnSurface picks the launch vector,
 * squashes the sprite and spawns particles.
 */
using UnityEngine;

public class DevilBall : MonoBehaviour {

	private EnemyBrain enemy;
	private PhysicsObject phys;
	private SoundEffectsBank sfx;
	private SCON scon;
	/// <summary>
	/// True while bumptime is negative. Setting it true puts bumptime at -3, so a window lasts
	/// about 3 seconds. It also gives a hop of 9 when chasing or 6 when idle, if the ball is
	/// grounded.
	/// </summary>
	private bool SHOULDBUMP { get { return bumptime < 0; } set {
			if ( value ){
				bumptime = -3;
				if ( phys.GROUNDED )
					phys.VELOCITY = Vector2.up * ( chasing ? 9 : 6 );
			} else bumptime = 0;
		} }

	Vector2 startpos;

	bool chasing;
	float angle;
	float jumpcooldown;
	float bumptime;

	int lookdir;

	void Start(){
		phys = GetComponent<PhysicsObject>();
		enemy = GetComponent<EnemyBrain>();
		sfx = GetComponent<SoundEffectsBank>();
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation( "hurt", 168, 4, true);
		scon.AddAnimation( "jumping", 162, 6, true );
		scon.AddAnimation( "idle", 156, 6, true);
		phys.OnHitSurface += OnSurface;

		angle = Mathf.PI/2;
		
		lookdir = Random.Range( 0,100 ) < 50 ? 1 : -1;
		scon.SetScaleFully(lookdir,1);

		phys.VELOCITY = new Vector2( 0, 5 );
		startpos = transform.position;

		// A random start between -3 and 1 staggers the balls. Values below zero begin inside a
		// bump window.
		bumptime = Random.Range(-3f,1f);

		enemy.life.OnHurt += OnHurt;
		enemy.life.OnDeath += OnDeath;
	}
	void Update(){
		if ( CutsceneManager.CUTSCENE || !CAM.ONSCREEN( transform.position, Vector2.one*3 ) )
			return;

		bumptime += Time.deltaTime;
		// Once bumptime passes 1, a new window opens and bumptime is reset to -3.
		if ( bumptime > 1 )
			SHOULDBUMP = true;
		if ( !enemy.life.STUNNED ){
			if ( SHOULDBUMP )
				scon.LoadAnimation("jumping",true);
			else scon.LoadAnimation("idle",true);
		} else {
			scon.LoadAnimation("hurt",true);
			// While stunned, bumptime stays at 0, which closes any window until it counts past 1
			// again.
			bumptime = 0;
		}

		if ( !chasing )
		if ( GameControls.OnPlayer( transform.position, 5 ) ){
			ParticleBank.SPAWN.ExclamationPoint(scon,25);
			chasing = true;
			// After spotting the player, a bump window opens half a second later.
			Invoke("StartBumping",.5f);
			reactionTime = .25f;
		}
		if ( chasing )
		if ( !GameControls.OnPlayer( transform.position, 8 ) ){
			ParticleBank.SPAWN.QuestionMark(scon,25);
			chasing = false;
		}

		// The ball rolls by turning its sprite against its horizontal velocity.
		angle -= phys.VELOCITY.x*Time.deltaTime;
		scon.SetRotationTarget( angle, .2f );

		if ( jumpcooldown > -1 ) jumpcooldown -= Time.deltaTime;
	}
	void StartBumping(){
		SHOULDBUMP = true;
	}
	float reactionTime;
	void OnSurface(){
		// Needs both an expired cooldown and an open bump window. The cooldown is set to 0.5 s
		// after each launch.
		if ( jumpcooldown <= 0 && SHOULDBUMP ){
			Vector2 normal = phys.LATESTSURFACE.normal;
			float speed = 10;
			if ( !chasing ){
				// While idle, the surface normal gets random jitter plus a unit pull toward
				// startpos, so the ball wanders near home.
				normal += Random.insideUnitCircle*0.75f;
				Vector2 d = startpos-phys.POSITION;
				normal += d.normalized;
			} else {
				Vector2 d = ( GameControls.player.POSITION - phys.POSITION ).normalized;
				// When the player is WRECKED the pull is reversed, so the ball bounces away.
				if ( GameControls.player.WRECKED ) d*=-1;

				// For example, a floor normal of (0,1) with the player straight right gives
				// (0.5,1), which normalizes to about (0.45,0.89).
				normal += d*.5f;
				speed = Random.Range(10f,15f);

				if ( d.x < 0 ) lookdir = -1; else lookdir = 1;
			}

			normal.Normalize();

			phys.VELOCITY = normal*speed;

			// Squash grows with launch speed: at speed 10 the sprite pops to 1.15 scale and then
			// eases back to 1.
			float strength = speed*0.015f;
			OnBounce();

			scon.SetScale( 
				lookdir * ( 1 + strength ),
				1 + strength,
				-1
				);
			scon.SetScaleTarget( lookdir, 1, -1 );

			jumpcooldown = .5f;

			DPrtcls.Spawn(DPrtcls.Type.directedexplosion, scon.transform.position, scon, normal*2 + Random.insideUnitCircle  );
			DPrtcls.Spawn(DPrtcls.Type.directedexplosion, scon.transform.position, scon, normal + Random.insideUnitCircle*.75f );
		}
	}

	void OnBounce(){
		sfx.DevilBallBounce();
	}
	void OnHurt(){
		sfx.DevilBallHurt();
	}
	void OnDeath(){
		sfx.DevilBallDeath();
	}
}
