/*
 * Controls a patrolling runner enemy. Every 0.25–0.4 s it checks the distance to the player.
 * Within 6 units, unless the player is WRECKED, it becomes aggro and turns its patrol toward the
 * player. Beyond 8 it calms down, and between 6 and 8 nothing changes. While aggro it runs faster
 * and jumps at random intervals. Landing, reported through PlatformerBrain.OnLanded, ends the jump
 * state. Animations picks the hurt, run, idle or jump animation from the grounded, stunned and
 * velocity state.
 */
using UnityEngine;

public class DevilRunner : MonoBehaviour {

	SCON scon;
	EnemyBrain enemy;
	PlatformerBrain plat;
	PatrolBehaviour patrol;

	float jumptimer;

	float lookdir;

	float playerchecktimer;
	bool chasingPlayer;
	bool jumping;

	void OnHurt(){
		enemy.sfx.DevilRunnerHurt();
	}
	void OnDeath(){
		enemy.sfx.DevilRunnerDeath();
	}

	void Awake(){
		plat = GetComponent<PlatformerBrain>();
		enemy = GetComponent<EnemyBrain>();
		patrol = GetComponent<PatrolBehaviour>();
		lookdir = 1;
		if ( Random.Range(0,100) < 50 ) lookdir *=-1;
		// The first jump can come up to 5 s in. Later jumps are spaced 1–3 s apart.
		jumptimer = Random.Range(0f,5f);
	}
	void Start(){
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation( "hurt", 202, 4, true );
		scon.AddAnimation( "jump", 196, 6, true );
		scon.AddAnimation( "run", 190, 6, true );
		scon.AddAnimation( "idle", 184, 6, true );

		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
		plat.OnLanded += OnLanded;
	}
	void Update(){
		jumptimer -= Time.deltaTime;

		RunFromPlayer();

		if ( chasingPlayer ) Jumping();

		Animations();

		// Runs at 6 while chasing and 4 otherwise.
		plat.movespeed = chasingPlayer ? 6 : 4;
	}

	void RunFromPlayer(){
		playerchecktimer-= Time.deltaTime;
		// The distance check runs on a random interval, not every frame.
		if ( playerchecktimer < 0 ){
			playerchecktimer = Random.Range(.25f,.4f);

			float d = ( transform.position - GameControls.player.transform.position ).magnitude;

			if ( d < 6 && !GameControls.player.WRECKED ){
				// The exclamation mark and aggro sound play only on the frame the chase starts.
				if ( !chasingPlayer ){
					ParticleBank.SPAWN.ExclamationPoint(scon,25);
					enemy.sfx.DevilRunnerAggro();
					chasingPlayer = true;
				}


				// Turns the patrol around when the player is on the side opposite rundir, so the
				// runner heads toward the player.
				if ( patrol.rundir == -1 ){
					if ( GameControls.player.POSITION.x > enemy.POSITION.x )
						patrol.TurnAround();
				} else if ( patrol.rundir == 1 ){
					if ( GameControls.player.POSITION.x < enemy.POSITION.x )
						patrol.TurnAround();
				}
			} else if ( d > 8 ){
				if ( chasingPlayer )
					ParticleBank.SPAWN.QuestionMark(scon,25);
				chasingPlayer = false;
			}
		}
	}
	void Jumping(){
		// Only jumps while the patrol is active and the timer has expired.
		if ( jumptimer < 0 && patrol.ISPATROLING ){
			plat.Jump();

			jumptimer = Random.Range(1f,3f);

			// Stretches the sprite tall and thin at takeoff, then eases it back to normal scale.
			scon.SetScale( plat.LOOKDIR*.7f, 1.5f, -1 );
			scon.SetScaleTarget( plat.LOOKDIR, 1, -1 );
			scon.LoadAnimation("jump",true);
			// Turns off EnemyBrain animation handling so the jump animation set here is kept.
			enemy.handleanimations = false;
			enemy.sfx.DevilRunnerJump();

			jumping = true;
		}
	}
	void OnLanded(){
		jumping = false;
	}

	void Animations(){
		// While airborne or in a jump, the jump animation wins over every other state.
		if ( plat.GROUNDED && !jumping ){
			if ( enemy.life.STUNNED )
				scon.LoadAnimation( "hurt", true );
			else if ( enemy.VELOCITY.magnitude > .2f ){
				scon.LoadAnimation("run",true);
				scon.SetScale( plat.LOOKDIR, 1, -1 );
				scon.SetScaleTarget( plat.LOOKDIR, 1, -1 );
			} else scon.LoadAnimation("idle",true);
		} else scon.LoadAnimation("jump",true);
	}
}
