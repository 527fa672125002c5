/*
 * Controls a wall-mounted robot turret through a separate head component, which is attached when
 * the torso sprite is created. While the player is in sight, the head turns toward the player, and
 * a timer builds only while SetDirection reports a valid aim. Half a second before delay it shows
 * the charging animation and plays the aggro sound. At delay it fires, and the timer resets. After
 * losing sight for 0.2 seconds, it resets and points back along the wall normal.
 */
using UnityEngine;

public class ShootingTurret : MonoBehaviour {

	SCON scon;
	ShootingTurretHead head;

	ShootingBehaviour shooting;
	WallCrawlingBehaviour crawl;
	EnemyBrain enemy;
	RobotBase rbase;
	public PhysicsObject phys;

	public float timer;
	public float delay;

	public float sighttimer;

	Vector2 aimdir;
	bool charged;
	bool seesPlayer;

	void OnHurt () {
        enemy.sfx.RobotShooterHurt();
	}

	void OnDeath () {
        enemy.sfx.RobotShooterDeath();
	}

	void Awake () {
		rbase = GetComponent<RobotBase>();
		shooting = GetComponent<ShootingBehaviour>();
		crawl = GetComponent<WallCrawlingBehaviour>();
		phys = GetComponent<PhysicsObject>();
		enemy = GetComponent<EnemyBrain>();
		delay = 1f;
		// A random start phase keeps several turrets from firing in sync.
		timer = Random.Range(0f, delay);
	}

	void Start () {
		scon = GetComponentInChildren<SCON>();
		scon.AddAnimation("idle", 108, 6, true);
        scon.SetSpritePositions(new Vector2(0f, -0.32f));

        GetComponent<SeperateSconCreator>().OnCreated += OnTorsoCreation;
		enemy.life.OnDeath += OnDeath;
		enemy.life.OnHurt += OnHurt;
	}

	void OnTorsoCreation (SeperateSconCreator creator) {
		head = creator.gameObject.AddComponent<ShootingTurretHead>();
		head.Setup(this, creator.scon);
	}

	void Update () {
		
		// Nothing happens until OnTorsoCreation has attached the head.
		if (head == null) return;

		rbase.SetExtraExplosion(head.DIRECTION * 1.5f, head.DIRECTION * -0.5f);

		// if PLAYER can be seen
		if (!GameControls.player.WRECKED && shooting.CanSeeObject(GameControls.player.POSITION, head.DIRECTION, 15f)) {
			if (!seesPlayer) {
                ParticleBank.SPAWN.ExclamationPoint(scon);
				seesPlayer = true;
			}
			Vector2 newdir = head.DIRECTION;
			// Once charged, the head keeps its current direction, so the aim locks in place before
			// the shot.
			if (!charged) {
				newdir = shooting.ToPlayer();
			}
			// if aimed at player correctly
			if (head.SetDirection(newdir)) {
				aimdir = shooting.ToPlayer();
				// Refills the grace period each frame the aim holds.
				sighttimer = .2f;
				timer += Time.deltaTime;
				// Example: with delay 1, charging starts once the timer passes 0.5 seconds and the
				// shot fires after 1 second.
				if (timer > delay - .5f) {
					head.scon.LoadAnimation("charging", true);
					if (!charged) {
                        enemy.sfx.RobotTurretAggro();
					}
					charged = true;
				}
				if (timer > delay) {
					Shoot();
				}
			}
		}
		// if no PLAYER to be seen
		else {
			head.scon.LoadAnimation("idle", true);
            charged = false;
			// lose sight of player, slow delay
			if (sighttimer < 0f) {
				if (seesPlayer) {
                    ParticleBank.SPAWN.QuestionMark(scon);
					seesPlayer = false;
				}
				charged = false;
				// Very slow ease (0.01) back to pointing out from the wall.
				head.SetDirection(crawl.currentwallnormal, 0.01f);
				timer = 0f;
			}
			// manage sight loss timer
			else {
				sighttimer -= Time.deltaTime;
			}
		}
		scon.FLICKER.active = (!enemy.life.FLASHING);
		if (enemy.life.FLASHING) {
			scon.FLICKER.active = false;
			scon.SetColors(enemy.life.flashcolor);
		}
	}

	void Shoot () {
		shooting.Shoot(head.DIRECTION, head.DIRECTION * 1f);
		head.Pushback();
		head.scon.LoadAnimation("idle", true);
        enemy.sfx.RobotTurretShoot();
		timer = 0f;
        charged = false;
	}
}
