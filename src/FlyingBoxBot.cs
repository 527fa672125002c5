/*
 * Controls a flying enemy that wanders around its spawn point, chases the player while in sight,
 * and may carry a rolling bot below it. Being hurt switches it into falling: it gains weight,
 * drops any carried bot, and returns to flight after a second spent grounded. A distance passed to
 * the sight test grows while chasing, is reset by falling, and eases back to 4 while idling. A
 * looping flight sound plays only when the player is within 10 units, louder when closer and
 * higher pitched with speed.
 */
using UnityEngine;

public class FlyingBoxBot : MonoBehaviour {
	public SCON scon;
	public PhysicsObject phys;


	private LifeShit life;
	private EnemyBrain enemy;
	private PhysicsObject physics;
	private SoundEffectsBank sfx;
	private SFX loopSfx;
	private FlyingEnemy flying;
	private RobotBase robot;

	private bool aggroed = false;
	private bool falling = false;

	private float mindistance = 0f;

	private float groundedTimer = 0f;

	private float sine = 0f;

	private Vector2 idleDir;
	private Vector2 idleDirTarget;
	private Vector2 dirawayfromothers;

	private Vector2 startpos;
	private Cooldown idleCD;
	private Cooldown chasetimer;
	private Cooldown steeringCD;

	private float idleNewDirTimer = 0f;

	public BallerBot baller = null;
	public bool spawnBall = true;
	private void Start () {
		phys = GetComponent<PhysicsObject>();
		robot = GetComponent<RobotBase>();
		flying = GetComponent<FlyingEnemy>();
		life = GetComponent<LifeShit>();
		enemy = GetComponent<EnemyBrain>();
		physics = GetComponent<PhysicsObject>();
		scon = GetComponentInChildren<SCON>();
		sfx = GetComponent<SoundEffectsBank>();

		// BotPropeller finds this component through its parent in its own Start, so the child must
		// be parented here.
		GameObject g = new GameObject("propeller");
		g.transform.parent = transform;
		g.AddComponent<BotPropeller>();

		physics.Activate();
		scon.AddAnimation("idle", 120, 6, true);
		idleDir = Random.insideUnitCircle.normalized;

		idleCD = new Cooldown(1f);
		chasetimer = new Cooldown(0.5f);
		steeringCD = new Cooldown(1f);
		steeringCD.Shuffle();
		life.OnDeath += OnDeath;
		life.OnHurt += OnHurt;
		life.OnHeadBopped += OnBopped;

		// Half the time, if a spawner exists, a rolling bot is spawned, parented here with physics
		// off and marked carried so CarryBall can place it.
		if (Random.Range(0, 100) < 50 && spawnBall) {
			DressingSpawner d = FindObjectOfType<DressingSpawner>();
			if (d != null) {
				baller = d.Spawn(d.ballerbot, transform.position, true).GetComponent<BallerBot>();
				baller.carried = true;
				baller.transform.SetParent(transform);
				baller.phys.Deactivate();
			}
		}

		startpos = transform.position;
	}
	private void Update () {
		float loopsfx = 0f;
		float loopsfxpitch = 0.7f;

		// While falling the loop pauses and any carried bot is dropped; groundedTimer only counts
		// down on frames spent on the ground.
		if (falling) {
			if (loopSfx != null) loopSfx.PAUSE();
			DropBall();
			if (groundedTimer > 0) {
				if (physics.GROUNDED) {
					flying.TARGETPOSITION = physics.POSITION + Vector2.up*2f;
					groundedTimer -= Time.deltaTime;
				}
			}
			else StopFalling();
		}
		else {
			


			if (enemy.onscreen) {
				// Volume falls with distance: at 4 units it is 0.5, and at 10 or more it is zero
				// or less, so the loop is not resumed.
				loopsfx = (10f - enemy.DistanceToPlayer())/12f;

				flying.maxmovespeed = Mathf.Lerp(flying.maxmovespeed, 6f, 3f*Time.deltaTime);

				// if player is around
				if (baller == null && !GameControls.player.WRECKED && GameControls.PositionInSight(physics.POSITION, GameControls.player.POSITION, mindistance)) {
					flying.TARGETPOSITION = GameControls.player.POSITION;
					flying.FlyToTarget();
					// Resetting both cooldowns every seen frame means that once sight is lost the
					// chase timer must run out again before idling starts.
					idleCD.Reset(-1f);
					mindistance += Time.deltaTime;
					chasetimer.Reset(-1f);
					if (!aggroed)
						Aggro();
					loopsfxpitch = 0.75f + enemy.VELOCITY.magnitude*0.05f;
				}
				else {
					chasetimer.Count();
					if (!chasetimer.DONE && flying.HASTARGETPOSITION) {
						flying.FlyToTarget();
					}
					else {
						Idle();
					}
				}
				
				sine += Time.deltaTime;

				// Wobbles the sprite by up to 0.025 units at two unrelated frequencies on top of
				// the robot's own shake offset.
				scon.SetSpritePositions(new Vector2(Mathf.Sin(sine*23.4124f), Mathf.Cos(sine*33.44124f))*0.025f + robot.SPRITEPOS);
			}
			else {
				// Offscreen the bot is held still.
				enemy.Move(Vector2.zero, false);
			}

			CarryBall();
		}

		// The loop is created on first need and afterwards only paused and resumed.
		if (loopsfx > 0) {
			if (loopSfx == null) loopSfx = enemy.sfx.BoxBotFlyingLoop();
			loopSfx.SOURCE.pitch = loopsfxpitch;
			loopSfx.SOURCE.volume = loopsfx*GameSettings.SETTINGS.SFX;
			loopSfx.RESUME();
		}
	}
	private void CarryBall() {
		if (baller != null && baller.phys != null) {
			baller.phys.VELOCITY = Vector2.zero;
			float distance = 1.5f;
			// The carried bot hangs 1 unit below the body, or 0.5 above any surface the ray finds
			// within 1.5: a hit at 0.8 puts it 0.3 below.
			RaycastHit2D hit = Physics2D.Raycast(physics.POSITION, Vector2.down, distance, (int)GameSettings.SETTINGS.surfacemask);
			if (hit.collider) {
				distance = hit.distance;
			}
			Debug.DrawRay(physics.POSITION, Vector2.down*distance, Color.cyan);
			distance -= 0.5f;
			baller.transform.position = physics.POSITION + Vector2.down*distance;;
		}
	}
	private void DropBall() {
		if (baller != null) {
			baller.carried = false;
			// Unparenting and reactivating physics before clearing the reference lets the bot fall
			// on its own and stops CarryBall from moving it.
			baller.transform.parent = null;
			baller.phys.Activate();
			baller = null;
		}
	}
	private void Idle() {
		// The sight distance decays at 2 per second down to a floor of 4.
		if (mindistance > 4f) mindistance -= Time.deltaTime*2f;
		else mindistance = 4f;
		enemy.VELOCITY *= 0.95f;
		flying.DecreaseDragging();

		idleCD.Count();
		if (idleCD.DONE) {
			// It wanders along idleDir for up to 3 seconds while the point two target-lengths
			// ahead is in sight; otherwise it picks a new target within 3 units of the start
			// point, with length 0.5 to 3.
			if (idleNewDirTimer < 3f && GameControls.PositionInSightRadiused(physics.POSITION, physics.radius*0.5f, physics.POSITION + idleDirTarget*2f, 666f)) {
				enemy.Move(idleDir, true);
				idleNewDirTimer += Time.deltaTime;
			}
			else {
				idleCD.Reset(-1f);
				idleNewDirTimer = 0f;
				idleDirTarget = (startpos + Random.insideUnitCircle*3f - physics.POSITION).normalized*Random.Range(0.5f, 3f);
			}
			// Aggro is lost only once the idle cooldown has run out.
			if (aggroed) LoseAggro();
		}
		// Easing toward the target turns the wander direction smoothly instead of snapping.
		idleDir = Vector2.Lerp(idleDir, idleDirTarget, 1.5f*Time.deltaTime);
	}
	private void LoseAggro(bool questionmark = true) {
		if (questionmark) ParticleBank.SPAWN.QuestionMark(scon, 25f);
		aggroed = false;
		// No lose-aggro sound plays while stunned.
		if (!life.STUNNED)
			sfx.BoxBotLoseAggro();
	}
	private void Aggro() {
		sfx.BoxBotAggro();
		aggroed = true;
		ParticleBank.SPAWN.ExclamationPoint(scon, 25f);
	}
	private void OnHurt() {
		mindistance += 6f;
		sfx.BoxBotHurt();
		StartFalling();
	}
	private float beforePopY;
	private void OnBopped() {
		// Restores the vertical speed recorded just before the upward pop in StartFalling.
		physics.VELOCITY = new Vector2(physics.VELOCITY.x, beforePopY);
	}
	private void OnDeath() {
		if (loopSfx != null)
			loopSfx.STOP();
		sfx.BoxBotDeath();
	}
	public void StartFalling() {
		// Zero max speed halts flight steering; Update eases it back toward 6 once the bot is
		// flying onscreen again.
		flying.maxmovespeed = 0f;
		mindistance = 0f;
		LoseAggro(false);
		// Seconds of ground contact needed before flight resumes.
		groundedTimer = 1f;
		physics.SetWeight(3f);
		physics.setAirRotation = true;
		physics.shouldcheckground = true;
		// Stored before the 8-unit upward pop so OnBopped can restore it.
		beforePopY = physics.VELOCITY.y;
		physics.VELOCITY = new Vector2(physics.VELOCITY.x, 8f);
		falling = true;
	}
	private void StopFalling() {
		// Weight 0 returns the body to floating flight.
		falling = false;
		physics.SetWeight(0f);
		physics.setAirRotation = false;
		physics.shouldcheckground = false;
	}
}
