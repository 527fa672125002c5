/*
 * Three flying enemies, each driven frame by frame on top of the shared EnemyBrain, PhysicsObject
 * and FlyingEnemy components. BigCloud hovers around its spawn point and releases Cloudling
 * minions, telling each to steer toward either the player or the cloud itself. Hurting it queues
 * an extra, faster spawn, and its death sends every cloudling it spawned after the player. BiteFly
 * drifts until the player is within 5 units and below it, then lunges after a short reaction
 * delay, bouncing off surfaces and cooling down before it can aggro again. Cloudling starts with a
 * random burst of speed and steers toward whatever target Orbit last gave it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigCloud:MonoBehaviour {
	SCON scon;
	EnemyBrain enemy;
	PhysicsObject physics;

	SoundEffectsBank sfx;
	FlyingEnemy flying;
	Vector2 idledir;
	Vector2 startpos;
	RanDir randir;
	Cooldown idleCD;
	float sine;
	int lookdir;
	public GameObject cloudlingPrefab;
	bool pooping;
	float poopingdelay;
	/// <summary>
	/// tospawn counts spawns owed in the current burst (4 at start, plus one per hurt). totalspawns
	/// caps SpawnCloudling at 12 for the cloud's life and is decremented even when the level check
	/// then blocks the spawn.
	/// </summary>
	int tospawn;
	int totalspawns;
	float spawndelay;
	/// <summary>
	/// Set by OnHurt and never cleared. It shortens the spawn gap from 2 s to 0.2 s and makes new
	/// cloudlings orbit this cloud instead of the player.
	/// </summary>
	bool washurt;
	List<Cloudling> cloudlings = new List<Cloudling>();
	void Start ()
	{
		randir = gameObject.AddComponent<RanDir>();
		flying = GetComponent<FlyingEnemy>();	
		enemy = GetComponent<EnemyBrain>();	
		physics = GetComponent<PhysicsObject>();	
		scon = GetComponentInChildren<SCON>();	
		sfx = GetComponent<SoundEffectsBank>();	
		
		physics.Activate();
		scon.AddAnimation("hurt",6,4,true);
		scon.AddAnimation("idle",0,6,true);
		idledir = UnityEngine.Random.insideUnitCircle.normalized;
		idleCD = new Cooldown(1);
		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
		poopingdelay = UnityEngine.Random.Range(3f,5f);
		startpos = transform.position;
		tospawn = 4;
		totalspawns = 12;
		
	}
	void Update ()
	{
		// Nothing here runs during cutscenes or when the cloud is off camera by more than a 3-unit
		// margin, so spawn and idle timers pause too.
		if (CutsceneManager.CUTSCENE || !CAM.ONSCREEN(transform.position, Vector2.one * 3)) {
			
			return;
		}
		if (enemy.onscreen ) {
			if (enemy.life.STUNNED) {
				scon.LoadAnimation("hurt",true);
			} else {
				scon.LoadAnimation("idle",true);
			}
			if (!enemy.life.STUNNED) {
				physics.rotation = Mathf.PI/2;	
				// Spawning only runs while unstunned. After the first four cloudlings it stops
				// until OnHurt raises tospawn again.
				if (tospawn > 0) {
					HandleSpawning();	
				}
				
				physics.setAirRotation = false;
				physics.shouldcheckground = false;
				if ( flying.HASTARGETPOSITION) {
					flying.FlyToTarget();
				} else {
					Idle();
				}
				
				poopingdelay -= Time.deltaTime;
				if (poopingdelay < 0) {
					pooping = true;
				}
				
			} else {
				physics.setAirRotation = true;
				physics.shouldcheckground = false;
			}
			
			// The wobble phase advances in proportion to speed (speed 2 gives 18 rad/s), so the
			// squash-and-stretch below only animates while the cloud moves.
			sine += enemy.VELOCITY.magnitude *Time.deltaTime*9;
			if (lookdir != enemy.lookdir) {
				scon.SetScale(enemy.lookdir,1);	
			}
			
			
			scon.SetScaleTarget(enemy.lookdir + Mathf.Cos(sine) * .075f,1 + Mathf.Sin(sine) * .15f);
			lookdir = enemy.lookdir;
			if (physics.VELOCITY.magnitude > .01f) {
				Vector2 rot = physics.VELOCITY.normalized * .2f;
				Vector2 boop =  new Vector2(Mathf.Sin(sine),Mathf.Cos(sine)) * .1f;
				scon.SetRotationTarget(Vector2.up + rot + boop, .2f);
				
			}
		}
	}
	void HandleSpawning(){
		if (GameControls.player.WRECKED) {
			return;
		}
		// spawndelay starts at 0, so the first cloudling appears on the first eligible frame.
		// After each spawn the delay is 2 s, or 0.2 s once hurt.
		if (spawndelay > 0) {
			spawndelay -= Time.deltaTime;
		} else {
			SpawnCloudling();	
			tospawn--;
			spawndelay = .2f;
			if (!washurt) {
				spawndelay = 2;
			}	
			
		}
		
	}
	void SpawnCloudling(){
		
		if (totalspawns > 0) {
			totalspawns--;	
			Vector2 pos = transform.position;
			// A spawn is skipped, though still counted against totalspawns, when the cloud is
			// outside the level. Otherwise the cloudling is placed at the nearest point at least
			// 0.5 inside it.
			if (GameControls.InsideLevel(transform.position,.1f)) {
				
				GameObject  clodling = Instantiate(cloudlingPrefab,GameControls.ClosestInsidePosition(transform.position,.5f), Quaternion.identity) as GameObject;
				Cloudling cloud = clodling.GetComponent<Cloudling>();
				if (washurt) {
					cloud.Orbit(transform,1);
				} else {
					cloud.Orbit(GameControls.player.transform,.5f);		
				}
				
				cloudlings.Add(cloud);
				sfx.CloudlingSpawn();
			}
		}
		
	}
	void Idle(){
		enemy.VELOCITY *= .95f;
		flying.DecreaseDragging();
		idleCD.Count();
		
		if (idleCD.DONE)  {
			// Steers back toward startpos plus a random offset, so the farther the cloud has
			// drifted, the stronger the pull home.
			Vector2 ranmove = startpos - physics.POSITION +randir.DIR;
			enemy.Move(ranmove, true);
			
		}
		
		
	}
	/// <summary>
	/// Zeroing spawndelay makes the extra queued cloudling appear on the next unstunned frame,
	/// since HandleSpawning does not run while stunned.
	/// </summary>
	void OnHurt(){
		
		sfx.BigCloudHurt();
		tospawn++;
		
		spawndelay = 0;
		washurt = true;
	}
	/// <summary>
	/// Redirects every cloudling this cloud spawned toward the player at the slower 0.5 rate,
	/// including those that were orbiting the cloud.
	/// </summary>
	void OnDeath(){
		foreach (Cloudling cloud in cloudlings) {
			cloud.Orbit(GameControls.player.transform,.5f);		
			
		}
		sfx.BigCloudDeath();	
		
	}
}


public class BiteFly:MonoBehaviour {
	public SCON scon;
	LifeShit life;
	EnemyBrain enemy;
	PhysicsObject physics;
	SoundEffectsBank sfx;
	FlyingEnemy flying;
	bool aggroed;
	bool attacking;
	float bitespeed;
	float biteCooldown;
	float reactiontime;
	Vector2 target;
	Vector2 startpos;
	void Start ()
	{
		flying = GetComponent<FlyingEnemy>();	
		life = GetComponent<LifeShit>();	
		enemy = GetComponent<EnemyBrain>();	
		physics = GetComponent<PhysicsObject>();	
		scon = GetComponentInChildren<SCON>();	
		sfx = GetComponent<SoundEffectsBank>();
		physics.Activate();
		scon.AddAnimation("attack",150,6,true);
		scon.AddAnimation("idle",144,6,true);
		physics.OnHitSurface += HitSurface;
		startpos = transform.position;
		life.OnDeath += OnDeath;
	}
	void Update () 
	{
		physics.setAirRotation = false;

		enemy.isboppable = true;
		if (aggroed) {
			// While aggroed, velocity stays locked to the direction chosen at aggro time.
			// bitespeed starts at 0, so the fly hangs still for the 0.4 s reaction time before
			// Attack ramps it up.
			physics.VELOCITY = target * bitespeed;
			if(reactiontime < 0) {
				Attack();
			} else {
				reactiontime -= Time.deltaTime;
				// Holding biteCooldown at 1 during the reaction means the lunge lasts about 1 s
				// after it starts, unless a surface hit ends it sooner.
				biteCooldown = 1;
			}
			scon.SetRotationTarget(-target, .2f);
			biteCooldown -= Time.deltaTime;
			if (biteCooldown < 0) {
				LoseAggro();
			}
		} else {
			scon.SetRotationTarget(physics.VELOCITY + Vector2.up * 3, .2f);

			flying.Idle();
			// After LoseAggro's 0.75 s cooldown, the fly tumbles with air rotation on and loses 2%
			// of its speed per frame before it looks for the player again.
			if (biteCooldown <= 0) {
				if (!GameControls.player.WRECKED) {
					CheckForPlayer();
				}
			} else {
				physics.setAirRotation = true;
				biteCooldown -= Time.deltaTime;
				physics.VELOCITY *= .98f;
			}
			
			
			// Slowly bends the idle drift toward a vector of length 6 pointing back at startpos,
			// so the fly stays near where it began.
			flying.idleDir = Vector2.Lerp(flying.idleDir,(startpos-physics.POSITION).normalized * 6, .1f* Time.deltaTime);;
			
		}
	}
	void Attack() {
		if (!attacking) {
			sfx.BiteFlyAttack();
			DPrtcls.Spawn(DPrtcls.Type.sweat,transform.position, scon, -target);
		}
		// Eases toward 25 at rate 6 per second. At 60 fps each frame closes 10% of the remaining
		// gap.
		bitespeed = Mathf.Lerp(bitespeed,25, 6*Time.deltaTime);
		
		enemy.isboppable = false;
		attacking = true;
	}
	void HitSurface() {
		LoseAggro();
		// Rebounds along the surface normal with up to 0.25 random jitter, scaled by the current
		// bitespeed, which LoseAggro leaves unchanged, so faster lunges bounce harder.
		physics.VELOCITY = (Vector2) UnityEngine.Random.insideUnitCircle * .25f +  physics.LATESTSURFACE.surfacenormal;
		physics.VELOCITY *= bitespeed;
		
		
	}
	void LoseAggro() {
		attacking = false;
		scon.LoadAnimation("idle",true);
		aggroed = false;
		biteCooldown = .75f;
		
	}
	void CheckForPlayer() {
		Vector2 trgtpos = GameControls.player.POSITION;
		Vector2 mypos = physics.POSITION;
		// Aggro needs the player within 5 units and strictly lower than the fly.
		if ((trgtpos-mypos).magnitude < 5&& trgtpos.y < mypos.y) {
			target = (trgtpos-mypos).normalized;
			aggroed = true;
			bitespeed = 0;
			reactiontime = .4f;
			ParticleBank.SPAWN.ExclamationPoint(scon);
			scon.LoadAnimation("attack",true);
			sfx.BiteFlyAggro();
		}
	}
	void OnDeath(){
		sfx.BiteFlyDeath();

	}
}

public class Cloudling:MonoBehaviour {
	SCON scon;
	EnemyBrain enemy;
	PhysicsObject physics;
	SoundEffectsBank sfx;
	FlyingEnemy flying;
	Vector2 idledir;
	Cooldown idleCD;
	float sine;
	int lookdir;
	Transform orbitTarget;
	RanDir randir;
	float speed = 1;
	void Start ()
	{
		flying = GetComponent<FlyingEnemy>();	
		enemy = GetComponent<EnemyBrain>();	
		physics = GetComponent<PhysicsObject>();	
		scon = GetComponentInChildren<SCON>();	
		sfx = GetComponent<SoundEffectsBank>();	
		randir = gameObject.AddComponent<RanDir>();
		physics.Activate();
		scon.AddAnimation("idle",206,6,true);
		idledir = UnityEngine.Random.insideUnitCircle.normalized;
		idleCD = new Cooldown(1);
		enemy.life.OnDeath += OnDeath;
		// Launches each new cloudling at 10 to 15 units per second in a random direction. The
		// collider stays off for 0.1 s, and ActivateCollider turns it back on.
		enemy.VELOCITY = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(10f,15);
		GetComponent<CircleCollider2D>().enabled = false;
		Invoke("ActivateCollider", .1f);
		lookdir = 1;
		// Facing is a 50/50 pick that is never changed afterwards. It only feeds the scale target
		// below.
		if (UnityEngine.Random.Range(0,100) < 50) {
			lookdir = -1;
		}
		scon.SetScale(lookdir,1);	
		
	}
	void ActivateCollider() {
		GetComponent<CircleCollider2D>().enabled = true;	
	}
	void Update ()
	{
		if (!CutsceneManager.CUTSCENE && CAM.ONSCREEN(transform.position, Vector2.one * 2)) {
			if (enemy.onscreen && !enemy.life.STUNNED)
			{
				
				if (GameControls.player.WRECKED)  {
					
					// While the player is wrecked, cloudlings brake to a stop instead of chasing.
					physics.VELOCITY = Vector2.Lerp(physics.VELOCITY,Vector2.zero, 12*Time.deltaTime);
					
				} else if (orbitTarget != null) {
					// Aims at the target shifted by three times the RanDir direction, with force
					// growing with distance times speed. Without an orbit target the cloudling
					// gets no steering.
					Vector2 pos = orbitTarget.position;
					pos += randir.DIR * 3;
					Vector2 mypos = transform.position;
					Vector2 dir = pos- mypos;
					enemy.Move((dir)*speed, false);
				} 
				
			} else {
				physics.setAirRotation = true;
				physics.shouldcheckground = false;
			}
			
			sine += enemy.VELOCITY.magnitude * Time.deltaTime * 12;
			
			scon.SetScaleTarget(lookdir + Mathf.Cos(sine) * .1f,1 + Mathf.Sin(sine) * .2f);
		}
		
	}
	void OnDeath () 
	{
		sfx.CloudlingDeath();	
		
	}
	/// <summary>
	/// BigCloud calls this right after Instantiate, before this component's Start runs. Start does
	/// not touch orbitTarget or speed, so the values survive.
	/// </summary>
	public void Orbit(Transform t, float speed = 1){
		orbitTarget = t;
		this.speed  = speed;
	}
	
}
