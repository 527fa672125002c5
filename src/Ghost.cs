/*
 * Drives a ghost enemy that stays hidden, invincible and without collider radius until the player
 * is onscreen, not wrecked and within follow distance, then flies at the player. Leaving that
 * range hides it again, and after 0.75 seconds of idling its colour fades toward the camera
 * background.
 */
using UnityEngine;

public class Ghost : MonoBehaviour {
	private SCON scon;
	private LifeShit life;
	private EnemyBrain enemy;
	private PhysicsObject physics;
	private SoundEffectsBank sfx;
	private FlyingEnemy flying;

	private Vector2 startpos;

	private Color color;

	private bool chasing = false;
	public float followdistance = 10f;
	private float hidetimer = 0f;

	private void OnHurt() {
		sfx.GhostHurt();
	}
	private void OnDeath() {
		sfx.GhostDeath();
	}
	private void Start () {
		flying = GetComponent<FlyingEnemy>();
		life = GetComponent<LifeShit>();
		enemy = GetComponent<EnemyBrain>();
		physics = GetComponent<PhysicsObject>();
		scon = GetComponentInChildren<SCON>();
		sfx = GetComponent<SoundEffectsBank>();
		if (sfx == null) print("sfx is null :o");
		physics.Activate();
		scon.SetupScon("smallenemies", 150, 1, 16, 1, 1);
		scon.AddAnimation("hurt", 60, 4, true);
		scon.AddAnimation("run", 54, 6, true);
		scon.AddAnimation("idle", 48, 6, true);
		CircleCollider2D c = GetComponent<CircleCollider2D>();
		c.isTrigger = true;
		startpos = transform.position;
		color = scon.GetColor(0);
		life.OnHurt += OnHurt;
		life.OnDeath += OnDeath;
		scon.FLICKER.active = false;
		// Starts hidden, without a sound or question mark.
		Disappear(false);
	}
	private void Update () {
		float dist = followdistance;
		// With followdistance 10 it appears within 10 units but hides only beyond 12, so it does
		// not toggle at the boundary.
		if (chasing) dist += 2f;

		bool lastchasing = chasing;
		chasing = (enemy.onscreen && !GameControls.player.WRECKED && enemy.DistanceToPlayer() < dist);

		// Only transitions call Appear or Disappear, so each sound plays once per change.
		if (!chasing && lastchasing) Disappear();
		if (chasing && !lastchasing) Appear();


		Color currentcolor = scon.FLICKER.GenColor(0);

		if (chasing) {
			if (!life.STUNNED) {
				flying.TARGETPOSITION = GameControls.player.POSITION;
				flying.FlyToTarget();
				hidetimer = 0;
			}
		}
		else {
			if (!life.STUNNED) {
				enemy.Move(Vector2.zero, false);
				scon.LoadAnimation("idle", true);
				hidetimer += Time.deltaTime;
				if (hidetimer > 0.75f) currentcolor = Camera.main.backgroundColor;
			}
		}

		// Each channel moves 6 times deltaTime of the way to the target per frame, about 10% at 60
		// fps; alpha stays opaque.
		float l = 6f*Time.deltaTime;
		color.r = Mathf.Lerp(color.r, currentcolor.r, l);
		color.g = Mathf.Lerp(color.g, currentcolor.g, l);
		color.b = Mathf.Lerp(color.b, currentcolor.b, l);
		color.a = 1f;
		scon.SetColors(color);
	}
	private void Appear() {
		ParticleBank.SPAWN.ExclamationPoint(scon, 25f);
		sfx.GhostAppear();
		physics.COLLIDER.radius = 0.4f;
		life.invincible = false;
	}
	private void Disappear(bool playsounds = true) {
		if (playsounds) {
			ParticleBank.SPAWN.QuestionMark(scon, 25f);
			sfx.GhostDisappear();
		}
		// A zero radius plus invincibility make the hidden ghost untouchable; Appear restores
		// radius 0.4.
		physics.COLLIDER.radius = 0f;
		life.invincible = true;
	}
}
