/*
 * Drives a rolling ground enemy that does nothing while carried, wakes when the player comes
 * within 5 units, chases until the player is beyond 8, and otherwise rolls to a stop. Update eases
 * a signed speed toward its target and feeds it into movement, sprite spin and the rolling sound.
 * It jumps when it first spots the player on the ground or when a wall blocks its way. Start
 * relies on the components fetched in Awake to subscribe to hurt and death events.
 */
using UnityEngine;

public class BallerBot : MonoBehaviour {
	public EnemyBrain enemy;
	public PhysicsObject phys;
	public SCON scon;
	private RobotBase robot;

	/// <summary>
	/// While true, Update skips all logic; FlyingBoxBot sets it while holding this bot and clears
	/// it when dropping it.
	/// </summary>
	public bool carried = false;

	private Vector2 startpos;

	private bool chasing = false;

	private float angle = 0f;
	private void Awake () {
		robot = GetComponent<RobotBase>();
		phys = GetComponent<PhysicsObject>();
		enemy = GetComponent<EnemyBrain>();
	}
	private void Start () {
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 114, 6, true);

		angle = Mathf.PI/2f;
		phys.VELOCITY = new Vector2(0, 5f);
		startpos = transform.position;

		enemy.life.OnHurt += OnHurt;
		enemy.life.OnDeath += OnDeath;
	}
	private float movespeed = 0f;
	private float dirToPlayer;
	private void Update () {
		if (!carried) {
			bool jump = false;
			// Waking at 5 units but letting go only beyond 8 keeps aggro from toggling at the edge
			// of the range.
			if (!chasing && GameControls.OnPlayer(transform.position, 5f)) {
				Aggro();
				if (phys.GROUNDED) jump = true;
			}
			if (chasing && !GameControls.OnPlayer(transform.position, 8f)) LoseAggro();
			if (chasing) {
				float maxspeed = 12f;
				dirToPlayer = 1f;
				if (GameControls.player.POSITION.x < phys.POSITION.x) dirToPlayer = -1f;
				// A wrecked player flips the target to a slow retreat: maxspeed 12 becomes -3.6,
				// so the bot rolls away at 30% speed.
				if (GameControls.player.WRECKED) maxspeed = -maxspeed*0.3f;
				movespeed = Mathf.Lerp(movespeed, dirToPlayer*maxspeed, 1f*Time.deltaTime);

				Rolling(movespeed/maxspeed);
				WallHit();
			}
			else {
				movespeed = Mathf.Lerp(movespeed, 0f, 1f*Time.deltaTime);
				// Lerp only approaches zero, so below 1 unit per second the speed snaps to zero
				// and the roll angle resets to pi/2.
				if (Mathf.Abs(movespeed) < 1f) {
					angle = Mathf.PI/2f;
					movespeed = 0f;
				}
			}

			// Spin follows speed: at 12 units per second the angle changes by 24 radians per
			// second.
			angle -= movespeed*Time.deltaTime*2f;

			// On the ground the brain moves it; in the air only a chasing bot steers, easing
			// horizontal velocity while keeping the vertical part.
			if (phys.GROUNDED) enemy.Move(new Vector2(movespeed, 0), false);
			else if (chasing) phys.VELOCITY = Vector2.Lerp(phys.VELOCITY, new Vector2(movespeed, phys.VELOCITY.y), 2f*Time.deltaTime);
			if (jump) Jump(5f);
			
			scon.SetSpritePositions(robot.SPRITEPOS);
			scon.SetRotationFully(angle);
		}
	}
	private void Jump(float height = 5f) {
		phys.VELOCITY = new Vector2(phys.VELOCITY.x*0.5f, height);
		// Lifting by 0.1 and clearing GROUNDED starts the jump clear of the surface.
		phys.POSITION += Vector2.up*0.1f;
		phys.GROUNDED = false;
	}
	private void OnHurt() {
		movespeed = 0f;
		enemy.sfx.BallerBotHurt();
	}
	float rollSfxTimer;
	private void CollideWithOtherBalls() {

	}
	private void WallHit() {
		if (phys.GROUNDED) {
			RaycastHit2D r = Physics2D.Raycast(enemy.BODYCENTER, new Vector2(dirToPlayer, 0f), phys.COLLIDER.radius+0.2f, (int)GameSettings.SETTINGS.wallmask);
			if (r) {
				// The jump height scales with speed in either direction.
				Jump(Mathf.Abs(movespeed)*1.5f);
			}
		}
	}
	private void Aggro() {
		enemy.sfx.BallerBotAggro();
		ParticleBank.SPAWN.ExclamationPoint(scon, 25f);
		chasing = true;
	}
	private void LoseAggro() {
		enemy.sfx.BallerBotLoseAggro();
		ParticleBank.SPAWN.QuestionMark(scon, 25f);
		chasing = false;
	}
	private void OnDeath() {
		enemy.sfx.BallerBotDeath();
	}
	private void Rolling(float mod) {
		if (rollSfxTimer < 0) {
			enemy.sfx.BallerBotRolling();
			// Faster rolling shortens the gap between sounds: at full speed mod is 1 and the gap
			// hits the 0.1 floor, at rest it is 0.2 to 0.3 seconds.
			rollSfxTimer = Mathf.Max(0.1f, Random.Range(0.2f, 0.3f)*(1f - mod));
		}
		else
			rollSfxTimer -= Time.deltaTime;
	}
}
