/*
 * Five ground and air enemies, each registering animations on its scon child and hooking its life
 * OnHurt and OnDeath events to play sounds. Bat chases the player while it has line of sight
 * within a range that grows while chasing or when hurt, and decays while idle. Dropper hovers
 * until the player passes beneath it, then falls with extra weight and, after landing on a floor,
 * floats up for as many seconds as it fell in units. Mole runs a small state machine that makes it
 * spiky and invincible when the player approaches in front of it, and raises it again once the
 * player backs off. Goblin and WallSlug only wire up animations and sounds.
 */
using UnityEngine;

public class Bat:MonoBehaviour {
	SCON scon;
	LifeShit life;
	EnemyBrain enemy;
	PhysicsObject physics;
	SoundEffectsBank sfx;
	FlyingEnemy flying;
	bool aggroed;
	float mindistance;
	Vector2 idledir;
	Vector2 dirawayfromothers;
	Cooldown idleCD;
	/// <summary>
	/// chasetimer keeps the bat flying to the last seen position for 0.5 s after sight is lost.
	/// </summary>
	Cooldown chasetimer;
	Cooldown steeringCD;

	void Start () 
	{
		flying = GetComponent<FlyingEnemy>();	
		life = GetComponent<LifeShit>();	
		enemy = GetComponent<EnemyBrain>();	
		physics = GetComponent<PhysicsObject>();	
		scon = GetComponentInChildren<SCON>();	
		sfx = GetComponent<SoundEffectsBank>();	

		physics.Activate();
		scon.AddAnimation("hurt",28,4,true);
		scon.AddAnimation("run",22,6,true);
		scon.AddAnimation("idle",16,6,true);
		idledir = UnityEngine.Random.insideUnitCircle.normalized;
		idleCD = new Cooldown(1);
		chasetimer = new Cooldown(.5f);
		steeringCD = new Cooldown(1);
		steeringCD.Shuffle();
		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;

		physics.OnGrounded += OnGrounded;
	}
	void Update () 
	{
		if (enemy.onscreen && !life.STUNNED) {
			physics.setAirRotation = false;
			physics.shouldcheckground = false;
			// mindistance starts at 0, and the first Idle call raises it to 4. Each second of
			// chasing adds one unit of sight range.
			if (!GameControls.player.WRECKED && GameControls.PositionInSight(physics.POSITION,GameControls.player.POSITION,mindistance)) {
				flying.TARGETPOSITION = GameControls.player.POSITION;
				flying.FlyToTarget();
				idleCD.Reset();
				mindistance += Time.deltaTime;
				chasetimer.Reset();
				if (!aggroed) {
					Aggro();
				}
			} else {
				chasetimer.Count();
				if (!chasetimer.DONE && flying.HASTARGETPOSITION) {
					flying.FlyToTarget();
				} else {
					Idle();
				}
			}
		} else {
			physics.setAirRotation = true;
			physics.shouldcheckground = false;
		}
		
	}
	void Idle(){
		// Range decays at 2 per second down to a floor of 4. For example, a hurt bat at 10 needs 3
		// idle seconds to return to 4.
		if (mindistance > 4) {
			mindistance -= Time.deltaTime*2;
		} else {
			mindistance = 4;
		}
		enemy.VELOCITY *= .95f;
		flying.DecreaseDragging();
		idleCD.Count();
		if (idleCD.DONE) {
			// Moves only if a radius-checked sight line to a point 2 units ahead is clear.
			// Otherwise it picks a new random direction of length 0.5 to 1.5 and restarts the idle
			// cooldown.
			if (GameControls.PositionInSightRadiused(physics.POSITION, physics.radius * .5f, physics.POSITION + idledir * 2, 666)) {
				enemy.Move(idledir, true);
			} else {
				idleCD.Reset();
				idledir = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(.5f,1.5f);
			}
			// The question mark appears only once the idle cooldown has elapsed, not the moment
			// sight is lost.
			if (aggroed) {
				LoseAggro();
			}
		}
		
		
	}
	void LoseAggro(){
		ParticleBank.SPAWN.QuestionMark(scon);
		sfx.BatLoseAggro();
		aggroed = false;
	}
	void Aggro(){
		Vector2 pos =  transform.position;
		// Three sweat particles fan out around the direction to the player, with random spread.
		for (int i = 0; i < 3; i++) {
			Vector2 dir = enemy.DirToPlayer() * 6 + UnityEngine.Random.insideUnitCircle * 3;
			DPrtcls.Spawn(DPrtcls.Type.straightsweat,pos + dir.normalized * .34f, scon, dir);
		}
		sfx.BatAggro();
		
		aggroed = true;
		ParticleBank.SPAWN.ExclamationPoint(scon);
	}
	void OnHurt(){
		// A hurt bat can spot and chase the player from 6 units farther away.
		mindistance += 6;
		sfx.BatHurt();

	}
	void OnDeath(){
		sfx.BatDeath();

	}
	void OnGrounded(){
		life.STUNNED = false;

	}
}
public class Dropper:MonoBehaviour {

	SCON scon;
	LifeShit life;
	EnemyBrain enemy;
	SoundEffectsBank sfx;
	PhysicsObject physics;
	bool aggroed;
	float movespeed;
	float timer;
	float dropheight;
	Cooldown droptimer;
	Cooldown recovertimer;

	void Start ()
	{
		life = GetComponent<LifeShit>();	
		enemy = GetComponent<EnemyBrain>();	
		physics = GetComponent<PhysicsObject>();	
		scon = GetComponentInChildren<SCON>();	
		sfx =GetComponent<SoundEffectsBank>();
		scon.AddAnimation("hurt",28,4,true);
		scon.AddAnimation("run",38,6,true);
		scon.AddAnimation("idle",32,6,true);


		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
		physics.OnHitSurface += OnGrounded;
		// A random negative starting phase keeps several droppers from wobbling in sync.
		timer = UnityEngine.Random.Range(-99f,-10f);
		droptimer = new Cooldown(.2f);
		recovertimer = new Cooldown(3);
		recovertimer.Stop();
		physics.Activate();
	}
	void Update ()
	{
		if (!CAM.ONSCREEN(physics.POSITION, Vector2.one * 4)) {
			return;
		}
		if (SceneTransition.GAMEHIDING) {
			return;
		}
		if (!aggroed) {
			if (!recovertimer.DONE) {
				recovertimer.Count();
				physics.VELOCITY = Vector2.Lerp(physics.VELOCITY,Vector2.up, 6*Time.deltaTime);
			} else {
				timer += Time.deltaTime*2;
				// Sine and cosine at a 0.843 frequency ratio give a looping drift whose path
				// rarely repeats.
				Vector2 idlemove = new  Vector2(Mathf.Sin(timer),Mathf.Cos(timer*.843f));
				physics.VELOCITY = Vector2.Lerp(physics.VELOCITY,idlemove , 6*Time.deltaTime);
				scon.SetRotationTarget(Vector2.up + idlemove * .2f, .2f);

				if (!GameControls.player.WRECKED) {
					Vector2 trgtpos = GameControls.player.POSITION;
					Vector2 mypos = enemy.POSITION;
					float dist = mypos.y- trgtpos.y;
					// The player must be below and within 5 units vertically, and horizontally
					// within half that gap. For example, 4 units below allows 2 sideways. If the
					// player is above, dist is negative and the test fails.
					if (dist < 5 && Mathf.Abs(trgtpos.x-mypos.x) < dist * .5f) {
						StartDropping();
					}
				}
			}
		} else {
			// Capturing DONE before Count means SetWeight(10) runs only on the frame the 0.2 s
			// wind-up ends. Until then the dropper is pulled upward.
			bool startedwaiting = droptimer.DONE;
			droptimer.Count();
			if (droptimer.DONE) {
				if (!startedwaiting) {
					physics.SetWeight(10);
				}
				
			} else {
				physics.VELOCITY = Vector2.Lerp(physics.VELOCITY,Vector2.up, 6*Time.deltaTime);
			}
		}
	}
	void StartDropping(){
		aggroed = true;
		scon.LoadAnimation("run",true);
		ParticleBank.SPAWN.ExclamationPoint(scon);
		droptimer.Reset();
		Vector2 pos =  transform.position;
		for (int i = 0; i < 3; i++) {
			Vector2 dir = Vector2.up * 6 + UnityEngine.Random.insideUnitCircle * 3;
			DPrtcls.Spawn(DPrtcls.Type.straightsweat,pos + dir.normalized * .34f, scon, dir);
		}
		dropheight = enemy.POSITION.y;
		scon.SetRotationTarget(Vector2.up, .2f);
		sfx.DropperAggro();
	}
	void OnHurt(){
		sfx.DropperHurt();

		
	}
	void OnDeath(){
		sfx.DropperDeath();
	}
	/// <summary>
	/// Surface hits during the wind-up only clear the stun.
	/// </summary>
	void OnGrounded(){
		life.STUNNED = false;
		if (droptimer.DONE ) {
			aggroed = false;
			physics.SetWeight();
			scon.LoadAnimation("idle",true);
			// Only floor-like surfaces (normal.y above 0.9) set recovery to the fall distance, for
			// example 6 s for a drop from y=10 to y=4. Other surfaces end the drop without a new
			// recovery timer.
			if (physics.LATESTSURFACE.normal.y > .9f) {
				sfx.DropperHitGround();
				scon.SetScale(1.3f,.8f);
				dropheight  -= enemy.POSITION.y;
				recovertimer = new Cooldown(dropheight);
			}
		}
	}
}
public class Goblin:MonoBehaviour {
	SCON scon;
	EnemyBrain enemy;
	PlatformerBrain plat;
	PatrolBehaviour patrol;
	void OnHurt () 
	{
		enemy.sfx.GoblinHurt();
	}
	void OnDeath () 
	{
		enemy.sfx.GoblinDeath();

	}

	/// <summary>
	/// Components are fetched in Awake so they are ready before any Start, while the scon child and
	/// its animations are set up in Start.
	/// </summary>
	void Awake () {
		plat =  GetComponent<PlatformerBrain>();
		enemy = GetComponent<EnemyBrain>();
		patrol = GetComponent<PatrolBehaviour>();
	}
	void Start ()
	{
		scon = GetComponentInChildren<SCON>();	
		scon.AddAnimation("hurt",12,4,true);
		scon.AddAnimation("run",6,6,true);
		scon.AddAnimation("idle",0,6,true);
		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
		
	}
}
public class Mole:MonoBehaviour {

	MoleState molestate;
	SCON scon;
	Cooldown reactiontime;




	Cooldown hidedelay;
	public float hidedist = 5;
	EnemyBrain enemy;
	PlatformerBrain plat;
	PatrolBehaviour patrol;
	SoundEffectsBank sfx;
	public EnemyHitbox runninghitbox;
	public EnemyHitbox spikyhitbox;
	/// <summary>
	/// The normal cycle is whatever (patrolling), then reacting, hiding, hidden, comingback, and
	/// back to whatever.
	/// </summary>
	enum MoleState{
		whatever,
		hiding,
		reacting,
		hidden,
		comingback
		


	}
	void OnHitOnShield () 
	{
		// While invincible, hits push the mole along the impact direction at speed 2.5.
		plat.VELOCITY = enemy.life.IMPACTDIRECTION.normalized * 2.5f;
		sfx.MoleHitOnShield();
	}
	void OnHurt () 
	{
		// Restarting hidedelay while reacting postpones the switch to the hide animation by
		// another 0.25 s.
		hidedelay.Reset();
		sfx.MoleHurt();
		
	}
	void OnDeath () 
	{
		sfx.MoleDeath();

	}

	void Awake () {
		plat =  GetComponent<PlatformerBrain>();
		enemy = GetComponent<EnemyBrain>();
		patrol = GetComponent<PatrolBehaviour>();
		reactiontime =  new Cooldown(.35f);

		hidedelay =  new Cooldown(.25f);
		
		
		
	}
	void Start ()
	{
		sfx = enemy.sfx;
		scon = GetComponentInChildren<SCON>();	
		scon.AddAnimation("hurt",21,4,true);
		scon.AddAnimation("run",15,6,true);
		scon.AddAnimation("hide",25,4,true);
		scon.AddAnimation("spikes",28,4,true);
		scon.AddAnimation("rise",32,4,true);
		scon.AddAnimation("idle",9,6,true);
		scon.SetSpritePositions(new Vector2(0,.58f));
		
		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
		enemy.life.OnHurtButInvincible += OnHitOnShield;
		patrol.SetRunSpeed(.7f);
	}
	void Update ()
	{

		if (molestate == MoleState.reacting  ) {
			hidedelay.Count();
			if (hidedelay.DONE) {
				// The hide animation is loaded non-looping, so the check below waits for its last
				// frame before moving to hidden.
				scon.LoadAnimation("hide",false);
				sfx.MoleSpikes();
				molestate = MoleState.hiding;
			}

		}
		if (molestate == MoleState.hiding && scon.ONLASTFRAME) {
			Hide();

		}
		if (molestate == MoleState.comingback && scon.ONLASTFRAME) {
			Standup();

		}
		if (molestate == MoleState.whatever) {
			Vector2 togoodguy = enemy.ToPlayer();
			if (!GameControls.player.WRECKED && togoodguy.sqrMagnitude < hidedist * hidedist) {
				// A dot product above 0.4 means the player is within about 66 degrees of the way
				// the mole faces.
				if (!enemy.life.STUNNED && Vector2.Dot(togoodguy.normalized,new Vector2(plat.LOOKDIR,0).normalized) > .4f) {
					// Any surface between the mole and the player counts as no sighting, so
					// reactiontime neither advances nor resets.
					RaycastHit2D hit = Physics2D.Raycast(transform.position,togoodguy,hidedist,(int) GameSettings.SETTINGS.surfacemask);

					if (!hit) {
						reactiontime.Count();
						if (reactiontime.DONE) {
							StartHiding();
						}
					} 
				} else {
					// Stunned, or the player beside or behind: the reaction countdown restarts. A
					// player beyond hidedist leaves it unchanged.
					reactiontime.Reset();
				}
			}
		}
		if (molestate == MoleState.hidden) {
			Vector2 togoodguy = enemy.ToPlayer();
			// With hidedist 5, the squared test is 25.5 against the 25 used for hiding, so the
			// player must be about 5.05 units away before the mole rises.
			if (GameControls.player.WRECKED || togoodguy.sqrMagnitude > (hidedist +.1f) * hidedist) {
				ComeBack();
			}
		}

	}

	void Hide(){
		molestate = MoleState.hidden;
		scon.LoadAnimation("spikes",true);
	}
	void Standup(){
		molestate = MoleState.whatever;
		patrol.StartPatroling();
		enemy.handleanimations = true;
	}
	/// <summary>
	/// Patrol, animation control and the running hitbox are handed off here. ComeBack restores the
	/// hitboxes and vulnerability at once, but patrol and animation control return only in Standup
	/// after the rise animation ends.
	/// </summary>
	void StartHiding(){
		reactiontime.Reset();
		hidedelay.Reset();
		enemy.handleanimations = false;
		molestate = MoleState.reacting;
		patrol.Stop();
		plat.VELOCITY = Vector2.zero;
		ParticleBank.SPAWN.ExclamationPoint(scon);
		scon.LoadAnimation("idle",true);
		enemy.isboppable = false;
		enemy.life.invincible = true;
		runninghitbox.isActive = false;
		spikyhitbox.isActive = true;
		sfx.MoleReact();

	}
	void ComeBack(){

		molestate = MoleState.comingback;
		scon.LoadAnimation("rise",false);
		enemy.isboppable = true;
		enemy.life.invincible = false;
		runninghitbox.isActive = true;
		spikyhitbox.isActive = false;
		sfx.MoleSpikesAway();

		
	}


}
public class WallSlug:MonoBehaviour {
	SCON scon;
	EnemyBrain enemy;
	WallCrawlingBehaviour crawling;
	PhysicsObject phys;
	/// <summary>
	/// Components are fetched in Awake so they are ready before any Start.
	/// </summary>
	void Awake () {
		phys = GetComponent<PhysicsObject>();
		enemy = GetComponent<EnemyBrain>();
		crawling = GetComponent<WallCrawlingBehaviour>();
	}
	void Start ()
	{
		scon = GetComponentInChildren<SCON>();	
		scon.AddAnimation("hurt",92,4,true);
		scon.AddAnimation("run",86,6,true);
		scon.AddAnimation("idle",80,6,true);
		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
		
	}

	void OnHurt () 
	{
		enemy.sfx.WallSlugHurt();
	}
	void OnDeath () 
	{
		enemy.sfx.WallSlugDeath();
	}
	
}
